/*
 * Plays or stops spline audio sources from the combined session checks; Start subscribes to the
 * check targets, then waits until the audio system is initialized before applying the first state.
 */
using System.Collections;
using UnityEngine;

namespace FendaTo.TextQuest
{
public class UpdateAudioSpline : SessionCheckBehaviour {
	public SECTR_SplineSource[] splines = new SECTR_SplineSource[0];

	protected override void OnDataUpdated (InteractiveObject io, Verb verb) {
		UpdateSplines (ShouldUpdate);
	}
	private void UpdateSplines (bool value) {
		foreach (var spline in splines) {
			if (value) {
				spline.Play ();
			} else {
				spline.Stop (false);
			}
		}
	}

	protected IEnumerator Start () {
		foreach (var check in checks) {
			if (check.target != null && !targets.Contains(check.target)) {
				targets.Add (check.target);
			}
		}
		foreach (var target in targets) {
			target.VerbSuccess += OnDataUpdated;
		}
		// Verb events that arrive during this wait still call UpdateSplines straight away.
		while (!SECTR_AudioSystem.Initialized) {
			yield return null;
		}
		// Update our sources.
		UpdateSplines(ShouldUpdate);
	}
}
}
