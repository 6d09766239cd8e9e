/*
 * Drives the attached Light's intensity from a repeating animation curve. Start launches it when
 * flickerOnAwake is set, and a coroutine keeps replaying the curve while isFlickering is true.
 * StopFlicker only clears that flag, so the light stops changing only after the current pass of
 * the curve ends.
 */
namespace FendaTo.Common
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Randomly flickers the attached light.
    /// </summary>
    [RequireComponent(typeof(Light))]
    public class LightFlicker : MonoBehaviour
    {
        #region Fields

        public AnimationCurve flickerCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(.25f, 1f), new Keyframe(.5f, 0.25f), new Keyframe(.75f, .75f), new Keyframe(1, 0));
        public float intensityMin = .25f;
        public float intensityMax = 3;
        public float flickerFrequency = 1;
        public bool flickerOnAwake = true;

        private Light cachedLight;
        private bool isFlickering = false;

        #endregion

        #region Properties

        private Light CachedLight
        {
            get
            {
                return cachedLight ? cachedLight : cachedLight = GetComponent<Light>();
            }
        }

        #endregion

        #region Methods

        public void StartFlicker()
        {
            isFlickering = true;
            // Each call starts another coroutine, so two calls leave two loops writing the
            // intensity every frame.
            StartCoroutine(FlickerCoroutine());
        }

        public void StopFlicker()
        {
            isFlickering = false;
        }

        private System.Collections.IEnumerator FlickerCoroutine()
        {
            while (isFlickering)
            {
                var t = 0.0f;

                while (t < 1.0f)
                {
                    // Example with the defaults: at t = 0.5 the curve gives 0.25, so the intensity
                    // is 0.25 + (3 - 0.25) * 0.25 = 0.9375.
                    CachedLight.intensity = Mathf.Lerp(intensityMin, intensityMax, flickerCurve.Evaluate(t));
                    // One pass takes 1 / flickerFrequency seconds, so a frequency of 2 gives half
                    // a second. A frequency of zero never advances t, which holds the light at the
                    // start of the curve.
                    t += Time.deltaTime * flickerFrequency;
                    yield return null;
                }
            }
        }

        private void Start()
        {
            if (flickerOnAwake)
            {
                StartFlicker();
            }
        }

        #endregion
    }
}
