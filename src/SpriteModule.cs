/*
 * Finds and caches the SpriteRenderer on the model object, which is this GameObject, and reads or
 * swaps its sprite through Sprite.
 */
using UnityEngine;

namespace FendaTo {
	namespace Common {

//========================================
		public class SpriteModule : ModelModule {
		//--------------------------------
			//members
			private SpriteRenderer modelSprite;
		//--------------------------------
			//accessors
			public SpriteRenderer ModelSprite{
				get{
					if(modelSprite){
						return modelSprite;
					}
					else {
						modelSprite = Model.GetComponent<SpriteRenderer>();
						return modelSprite;
					}
				}
			}
		//--------------------------------
			public Sprite Sprite{
				// Needs a SpriteRenderer on the model; without one, ModelSprite is null and this
				// access throws.
				get{
					return ModelSprite.sprite;
				}
				set{
					ModelSprite.sprite = value;
				}
			}
		//--------------------------------
		}

	}

}
