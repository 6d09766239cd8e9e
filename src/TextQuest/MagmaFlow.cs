/*
 * Moves the object up and down in world y forever, between startY+minY and startY+maxY. Each leg
 * takes about duration seconds, is shaped by the interpolation curve, and the first leg goes down.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest
{
	public class MagmaFlow : MonoBehaviour
	{
		public AnimationCurve interpolation = new AnimationCurve(new Keyframe(0f,0f), new Keyframe(1f,1f));
		public float minY;
		float startY;
		public float maxY = 1f;
		public float duration = 5f;

		IEnumerator Start ()
		{
			startY = transform.position.y;
			// The clamps keep maxY ≥ 0 and minY ≤ 0, so the range always contains the starting
			// height.
			maxY = Mathf.Max(0f,maxY);
			minY = Mathf.Min(0f,minY);

			bool rising = false;

			while(true)
			{
				float t = 0f;
				while(t < 1f)
				{
					if(rising)
					{
						float y = Mathf.Lerp(startY + minY, startY + maxY, interpolation.Evaluate(t));
						transform.position = new Vector3(transform.position.x,y,transform.position.z);
					}		
					else
					{
						// get point on lerp:
						float y = Mathf.Lerp(startY + maxY, startY + minY, interpolation.Evaluate(t));

						transform.position = new Vector3(transform.position.x,y,transform.position.z);
					}

					// t runs from 0 to 1 over duration seconds. With duration 5 at 60 fps it grows
					// by about 0.0033 per frame.
					t += Time.deltaTime / duration;

					yield return null;
				}

				rising = !rising;
			}

		}

	}
}
