/*
 * Moves the platform from startPoint to endPoint over duration seconds along the easing curve,
 * setting the animator's IsClosing bool and playing audio during the move. The move begins on
 * Start when moveOnStart is set.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest
{
	public class MagmaPlatform : MonoBehaviour
	{
		public Animator targetAnimator;
		public AudioSource targetAudio;
		public Transform startPoint, endPoint;
		public bool moveOnStart;

		public float duration = 10;
		public AnimationCurve easing = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

		public void Move()
		{
			targetAnimator.SetBool("IsClosing", true);
			StartCoroutine(MoveCoroutine());
		}

		IEnumerator MoveCoroutine()
		{
			if (targetAudio)
				targetAudio.Play();

			float t = 0;
			while (t < 1)
			{
				transform.position = Vector3.Lerp(startPoint.position, endPoint.position, easing.Evaluate(t));
				// t advances by elapsed time divided by duration; with 10 seconds it reaches 1
				// after about 10 seconds, and the position then snaps to endPoint.
				t += Time.deltaTime/duration;
				yield return null;
			}
			transform.position = endPoint.position;

			if (targetAudio)
				targetAudio.Stop();

		}

		void Start()
		{
			if (moveOnStart)
			{
				Move();
			}
		}
	}
}
