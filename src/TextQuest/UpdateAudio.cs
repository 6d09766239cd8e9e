/*
 * Plays or stops a set of audio sources according to the combined session checks, once on Start
 * and again after every successful verb on any check target.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class UpdateAudio : SessionCheckBehaviour
	{ 
		#region Variables

		[Tooltip("Clip to play through the targeted audio sources.\nIf empty, sill simply play the audio source as is.")]
		public AudioClip overrideClip;
		public AudioSource[] sources = new AudioSource[0];

		#endregion

		#region Methods

		protected override void OnDataUpdated (InteractiveObject io, Verb verb)
		{
			UpdateSources (ShouldUpdate);
		}

		private void UpdateSources (bool value)
		{
			foreach (var source in sources) {
				if (value) {
					if (overrideClip) {
						source.clip = overrideClip;
					}
					source.Play ();
				} else {
					source.Stop ();
				}
			}
		}

		protected virtual void Start ()
		{
			foreach (var check in checks) {
				// Keeps each distinct non-null target, so the handler is subscribed once per
				// object even when several checks share it.
				if (check.target != null && !targets.Contains(check.target)) {
					targets.Add (check.target);
				}
			}
			foreach (var target in targets) {
				target.VerbSuccess += OnDataUpdated;
			}

			UpdateSources (ShouldUpdate);
		}

		#endregion
	}
}
