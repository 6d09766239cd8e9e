/*
 * Gives access to an AudioSource: the assigned one, or else the one on this GameObject, cached on
 * first lookup.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class AudioModule : ActorModule {
		//--------------------------------
			//members
			public AudioSource moduleSource;
		//--------------------------------
			//accessors
			public AudioSource ModuleSource{
				get{
					if (moduleSource){
						return moduleSource;
					}
					else {
						// If this GameObject has no AudioSource, the field stays null and the
						// lookup repeats on each access.
						moduleSource = GetComponent<AudioSource>();
						return moduleSource;
					}
				}
			}
		//--------------------------------
			
		
		}

	}

}
