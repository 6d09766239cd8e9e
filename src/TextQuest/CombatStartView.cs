/*
 * Plays a two-phase screen transition: a full-screen image fades from one colour to another, then
 * two bars slide from start markers to end markers along a curve. StartTransition opens the view,
 * which hides the cursor, and closes the HUD. A coroutine drives both phases frame by frame, and
 * its last step closes the view, which shows the cursor again.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class CombatStartView : GameView
	{
		public Image fillImage;
		public Image topBar;
		public Image bottomBar;
		public RectTransform topStartPos;
		public RectTransform topEndPos;
		public RectTransform bottomStartPos;
		public RectTransform bottomEndPos;
		/// <summary>
		/// Maps normalised time 0..1 to the bars' interpolation progress; the default curve is
		/// linear.
		/// </summary>
		public AnimationCurve openCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

		public override void Open(bool closeOthers)
		{
			base.Open(closeOthers);
			
            UI.HideCursor();
		}

		public override void Close()
		{
			base.Close();
			
            UI.ShowCursor();
		}

		public void StartTransition(float fade, float open)
		{
			StartTransition(fade, open, Color.white, Color.black);
		}

		public void StartTransition(float fade, float open, Color fadeColor, Color openColor)
		{
			Open(false);
			UI.Close<HUDView>();
			
			StartCoroutine(TransitionCoroutine(fade, open, fadeColor, openColor));
		}

		/// <summary>
		/// Each loop advances t by deltaTime divided by the phase duration. With a 0.5 s duration
		/// and 0.02 s frames, t grows by 0.04 per frame and the phase lasts about 25 frames. A zero
		/// duration makes the step infinite and ends the phase after one frame.
		/// </summary>
		IEnumerator TransitionCoroutine(float fadeDuration, float openDuration, Color fadeColor, Color openColor)
		{
			fillImage.enabled = true;
			topBar.enabled = false;
			bottomBar.enabled = false;
			
			topBar.color = openColor;
			bottomBar.color = openColor;

			float t = 0;

			while (t < 1)
			{
				fillImage.color = Color.Lerp(fadeColor, openColor, t);
				t += Time.deltaTime / fadeDuration;
				yield return null;
			}
			
			fillImage.enabled = false;
			topBar.enabled = true;
			bottomBar.enabled = true;

			topBar.rectTransform.position = topStartPos.position;
			bottomBar.rectTransform.position = bottomStartPos.position;

			t = 0;

			while (t < 1)
			{
				topBar.rectTransform.position = Vector3.Lerp(topStartPos.position, topEndPos.position, openCurve.Evaluate(t));
				bottomBar.rectTransform.position = Vector3.Lerp(bottomStartPos.position, bottomEndPos.position, openCurve.Evaluate(t));
				t += Time.deltaTime / openDuration;
				yield return null;
			}

			Close();
		}
	} // class CombatStartView
} // namespace FendaTo.TextQuest
