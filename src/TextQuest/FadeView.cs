/*
 * Full-screen color fade driven by coroutines on a background Image. FadeOut ramps the image alpha
 * from 0 to 1 and leaves the view shown. FadeIn sets the alpha to 1, ramps it down to 0, then
 * hides the root. Each call stops any running fade first, and IsFading reports whether a ramp is
 * in progress.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class FadeView : GameView
    {
        public Image fadeBackground;
        public float fadeTime = 2.0f;

        // Flag for if we are fading or not
        private bool isFading;
        public bool IsFading
        {
            get { return isFading; }
        }

        public void FadeIn(float duration = 2.0f)
        {
            FadeIn(Color.black, duration);
        }

        public void FadeIn(Color fadeColor, float duration = 2.0f)
        {
            StopAllCoroutines();
            // The color sets the hue only; opacity is driven separately through the canvas
            // renderer alpha.
            fadeBackground.color = fadeColor;
            StartCoroutine(FadeFrom(duration));
        }

        public void FadeOut(float fadeDuration = 2.0f)
        {
           FadeOut(Color.black, fadeDuration);
        }

        public void FadeOut(Color fadeColor, float fadeDuration)
        {
            StopAllCoroutines();
            fadeBackground.color = fadeColor;
            StartCoroutine(FadeTo(fadeDuration));
        }

        private IEnumerator FadeTo(float duration)
        {
            isFading = true;

            fadeBackground.canvasRenderer.SetAlpha(0);
            root.SetActive(true);

            // A zero or negative duration skips the ramp, so the final alpha is set before
            // StartCoroutine returns.
            if (duration > 0.0f)
            {
                var bgAlpha = 0f;
                while (bgAlpha < 1.0f)
                {
                    // With duration 2 at 60 fps, alpha rises by about 0.0083 per frame and reaches
                    // 1 after roughly 120 frames.
                    bgAlpha += (Time.deltaTime / duration);
                    fadeBackground.canvasRenderer.SetAlpha(bgAlpha);
                    yield return null;
                }
            }
            
            // Snap to final values
            fadeBackground.canvasRenderer.SetAlpha(1.0f);
            isFading = false;
        }

        private IEnumerator FadeFrom(float duration)
        {                        
            isFading = true;
            fadeBackground.canvasRenderer.SetAlpha(1.0f);
            root.SetActive(true);

            if (duration > 0.0f)
            {
                var bgAlpha = 1.0f;
                while (bgAlpha > 0.0f)
                {
                    bgAlpha -= (Time.deltaTime / duration);
                    fadeBackground.canvasRenderer.SetAlpha(bgAlpha);
                    yield return null;
                }
            }
            
            // Snap to final values
            fadeBackground.canvasRenderer.SetAlpha(0);
            // Only the fade away from solid color hides the root; after FadeTo the solid overlay
            // stays visible.
            root.SetActive(false);
            isFading = false;
        }
    }
}
