/*
 * Moves the camera's local position each physics step along two sine waves around the rest point
 * captured in Awake. The vertical offset is Sin(2t) and the sideways offset is Sin(t), so the
 * camera bobs up and down twice for each side-to-side sway. Both offsets are scaled by the current
 * amount. The parent FPSController's walking, running or idle state picks the phase speed and
 * amount, and the offset applies only while the controller is grounded. The transform then eases
 * toward that target instead of jumping to it.
 */
using FendaTo.Common;
using FendaTo.Common.DependencyInjection;
using UnityEngine;

namespace FendaTo.TextQuest
{
	[AddComponentMenu("Text Quest/Player/Movement/Camera Bob")]
	public class FPSCameraBob : MonoBehaviour
	{
		private FPSController cachedMotor;

		private float timer = 0;
		public float defaultSpeed = .1f;
		public float runBobbingSpeed = 0.25f;
		public float idleBobbingSpeed = .005f;
		public float bobbingAmount = .1f;
		public float smooth = 10f;
		private float bobbingSpeed;
		private float currentBobbingAmount;

		private Vector3 startPoint = Vector3.zero;

		private FPSController CachedMotor
		{
			// Looked up in this object or its parents on first use, and looked up again if the
			// cached controller is destroyed.
			get { return cachedMotor ? cachedMotor : cachedMotor = GetComponentInParent<FPSController>(); }
		}



		// Use this for initialization
		void Awake()
		{
			startPoint = transform.localPosition;
		}


		// Update is called once per frame
		void FixedUpdate()
		{
			float waveSlice1 = 0f;
			float waveSlice2 = 0f;
			Vector3 pos = startPoint;

			waveSlice1 = Mathf.Sin(timer * 2f);

			waveSlice2 = Mathf.Sin(timer);

			timer += bobbingSpeed;
			// Subtracting one full period keeps the timer small without changing either wave,
			// because 2π is a period of both Sin(t) and Sin(2t).
			if (timer > Mathf.PI * 2)
			{
				timer -= Mathf.PI * 2;
			}
			if (waveSlice1 != 0)
			{
				var t_Amount = waveSlice1 * currentBobbingAmount;
				var t_Amount2 = waveSlice2 * currentBobbingAmount;

				float fallAmount = Mathf.Clamp(1f, 0f, 1f);

				float translateChange = fallAmount * t_Amount;
				float translateChange2 = fallAmount * t_Amount2;

				// In the air pos stays at startPoint, so the camera settles at its rest point.
				if (CachedMotor.IsGrounded)
				{

					pos.y = startPoint.y + translateChange;
					pos.x = startPoint.x + translateChange2;
				}
			}
			else
			{
				pos = startPoint;
			}

			// Speed and amount are set only after the target is built, so a state change shows one
			// step later; on the first step both are still zero and the camera stays at rest.
			if(CachedMotor.IsWalking && !CachedMotor.IsRunning)
			{
				bobbingSpeed = defaultSpeed;
				currentBobbingAmount = bobbingAmount;
			}
			else if (CachedMotor.IsRunning)
			{
				bobbingSpeed = runBobbingSpeed;
				currentBobbingAmount = bobbingAmount;
			}

			if (!CachedMotor.IsRunning && !CachedMotor.IsWalking)
			{
				bobbingSpeed = idleBobbingSpeed;
				currentBobbingAmount = bobbingAmount * 0.3f;
			}

			// Inside FixedUpdate, Time.deltaTime returns the fixed step, so with 0.02 and smooth
			// 10 the camera closes 20% of the remaining gap each step.
			transform.localPosition = Vector3.Lerp(transform.localPosition, pos, Time.deltaTime * smooth);
		}
	}
}
