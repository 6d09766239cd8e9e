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
			float speed = duration > 0f ? Vector3.Distance(startPoint.position, endPoint.position) / duration : float.MaxValue;

			while (transform.position != target.position)
			{
				transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
				yield return null;
			}
			moveCoroutine = null;
		}

		#endregion
	}
}
