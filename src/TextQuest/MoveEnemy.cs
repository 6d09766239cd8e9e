using System.Collections;
using UnityEngine;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// Moves an enemy at a steady speed between two points: forwards towards the end point,
	/// backwards towards the start point, from wherever it is.
	/// </summary>
	public class MoveEnemy : MonoBehaviour
	{
		#region Variables

		public Transform startPoint;
		public Transform endPoint;
		[Tooltip("Seconds a move over the whole distance takes.")]
		public float duration = 3f;

		private Coroutine moveCoroutine;

		#endregion

		#region Methods

		/// <summary>
		/// A new move replaces one still running.
		/// </summary>
		public void StartMove(bool forward)
		{
			if (moveCoroutine != null)
			{
				StopCoroutine(moveCoroutine);
			}
			moveCoroutine = StartCoroutine(Move(forward ? endPoint : startPoint));
		}

		private IEnumerator Move(Transform target)
		{
			Vector3 from = transform.position;
			float distance = Vector3.Distance(from, target.position);
			float fullDistance = Vector3.Distance(startPoint.position, endPoint.position);
			// The part of the way still to go takes its share of the duration.
			float time = fullDistance > 0f ? duration * distance / fullDistance : 0f;
			float t = 0f;

			while (t < time)
			{
				transform.position = Vector3.Lerp(from, target.position, t / time);
				t += Time.deltaTime;
				yield return null;
			}
			transform.position = target.position;
			moveCoroutine = null;
		}

		#endregion
	}
}
