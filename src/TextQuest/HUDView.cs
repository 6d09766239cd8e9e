using System.Collections;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// UI for the game HUD.
    /// </summary>
    public class HUDView : GameView
    {
        public Color inDarkVitality = Color.magenta;
        [Range(0f, 1f)] public float crouchAlpha = 0.5f;
        [Range(0f, 1f)] public float distanceAlpha = 0.6f;
        
        public string crouchText = "Crouched";
        public string distanceText = "(Not close enough)";
        
        public TextMeshProUGUI infoLabel;
        public TextMeshProUGUI crouchLabel;
        public TextMeshProUGUI distanceLabel;
        public Image reticle;
        public Image effectOvelay;
        public Image effectBackground;
        
        private Coroutine infoCoroutine;
        private Coroutine infoDisplayCoroutine;
        private Coroutine distanceCoroutine;
        

        /// <summary>
        /// Opening only activates the root; unlike Close, it resets none of the labels or overlays
        /// and ignores closeOthers.
        /// </summary>
        public override void Open(bool closeOthers = false)
        {
            root.SetActive(true);
        }

        public override void Close()
        {
            root.SetActive(false);
            // A zero fade duration makes FadeCoroutine divide by zero, so t jumps to infinity and
            // the info label hides on the next frame.
            HideInfoText(0f);
            HideCrouchIndicator();
            HideDarknessIcon();
            HideEffectOverlay();
            HideDistanceIndicator();
        }

        /// <summary>
        /// Set infoLabel's text. If timed is true, fade it out after a duration.
        /// </summary>
        public void SetInfoText(string info, bool timed = true, float duration = 5f, float fadeIn = 0.5f, float fadeOut = 1f)
        {
            // Both the outer display and its inner fade are stopped, so an older message cannot
            // fade out or clear the label while the new one is showing.
            if (infoCoroutine != null)
            {
                StopCoroutine(infoCoroutine);
            }

            if (infoDisplayCoroutine != null)
            {
                StopCoroutine(infoDisplayCoroutine);
            }
            
            infoLabel.text = GlobalVariables.ColorCheck(TextColors.Default) + info + "</color>";
            infoLabel.gameObject.SetActive(true);
            
            if (timed)
            {
                infoCoroutine = StartCoroutine(DisplayText(infoLabel, info, duration, fadeIn, fadeOut));
            }
            else
            {
                // An untimed message fades in and stays, because no fade-out is ever scheduled for
                // it.
                StartCoroutine(FadeCoroutine(infoLabel, info, true, fadeIn));
            }
        }

        /// <summary>
        /// Fade away infoLabel.
        /// </summary>
        public void HideInfoText(float fadeDuration = 1f)
        {
            if (infoCoroutine != null)
            {
                StopCoroutine(infoCoroutine);
            }
            
            if (infoDisplayCoroutine != null)
            {
                StopCoroutine(infoDisplayCoroutine);
            }

            infoCoroutine = StartCoroutine(DisplayText(infoLabel, string.Empty, 0f, 0f, fadeDuration));
        }

        /// <summary>
        /// Set the color of the reticle to the inDarkVitality color.
        /// </summary>
        public void ShowDarknessIcon()
        {
            // The alpha is forced to 1, so the reticle stays fully visible even when
            // inDarkVitality has a low alpha.
            var vitColor = new Color(inDarkVitality.r, inDarkVitality.g, inDarkVitality.b, 1f);
            reticle.color = vitColor;
            infoLabel.color = vitColor; 
        }

        /// <summary>
        /// Set the color of reticle to the default text color and 40% alpha.
        /// </summary>
        public void HideDarknessIcon()
        {
            var textColor = GlobalVariables.TextColorDefault.HexToColor();
            reticle.color = new Color(textColor.r, textColor.g, textColor.b, 0.4f);
            infoLabel.color = textColor;
        }

        /// <summary>
        /// Show "Crouched" under the reticle
        /// </summary>
        public void ShowCrouchIndicator()
        {
            crouchLabel.gameObject.SetActive(true);
            StartCoroutine(FadeCoroutine(crouchLabel, crouchText, true, 0.5f, 0f, crouchAlpha));
        }
        
        /// <summary>
        /// Hide "Crouched" under the reticle
        /// </summary>
        public void HideCrouchIndicator()
        {
            StartCoroutine(FadeCoroutine(crouchLabel, string.Empty, false, 0.5f, 0f, crouchAlpha));
        }

        /// <summary>
        /// Show "(Not Close Enough)" under the reticle
        /// </summary>
        public void ShowDistanceIndicator()
        {
            if (distanceCoroutine != null)
            {
                StopCoroutine(distanceCoroutine);
            }
            
            distanceLabel.gameObject.SetActive(true);
            distanceCoroutine = StartCoroutine(DisplayText(distanceLabel, distanceText, 2f, 0.1f, 0.5f, 0f, distanceAlpha));
        }

        /// <summary>
        /// Hides "(Not Close Enough)" under the reticle
        /// </summary>
        public void HideDistanceIndicator()
        {
            // A label already at zero alpha is left alone, so a repeated hide does not restart the
            // fade-out.
            if (distanceLabel.alpha == 0f)
            {
                return;
            }
            
            if (distanceCoroutine != null)
            {
                StopCoroutine(distanceCoroutine);
            }
            
            distanceLabel.gameObject.SetActive(true);
            // The hold time is zero and there is no fade-in, so the indicator fades out from
            // distanceAlpha over 0.25 seconds and is then deactivated.
            distanceCoroutine = StartCoroutine(DisplayText(distanceLabel, distanceText, 0f, 0f, 0.25f, 0f, distanceAlpha));
        }
        
        /// <summary>
        /// Show the Effect Overlay image, meant to be used for sanity effects.
        /// </summary>
        public void ShowEffectOverlay(Sprite spriteOverlay)
        {
            // Both the overlay and the background default to black at 25% alpha.
            ShowEffectOverlay(spriteOverlay, new Color(0f, 0f, 0f, 0.25f), new Color(0f, 0f, 0f, 0.25f));
        }
        
        /// <summary>
        /// Show the effect overlay image, specifying the overlay and an optional background color and sprite.
        /// </summary>
        public void ShowEffectOverlay(Sprite spriteOverlay, Color effectColor, Color effectBackgroundColor)
        {
            effectOvelay.sprite = spriteOverlay;
            effectOvelay.enabled = true;
            effectBackground.enabled = true;
            effectOvelay.color = effectColor;
            effectBackground.color = effectBackgroundColor;
        }
        
        /// <summary>
        /// Hide the Effect Overlay image.
        /// </summary>
        public void HideEffectOverlay()
        {
            effectOvelay.enabled = false;
            effectBackground.enabled = false;
            effectOvelay.sprite = null;
        }

        /// <summary>
        /// Fade from or to a certain alpha of a TMP label, setting the text only if specified.
        /// </summary>
        private IEnumerator FadeCoroutine(TMP_Text label, string text, bool fadeIn, float duration, float minAlpha = 0f, float maxAlpha = 1f)
        {
            float t = 0f;

            // A null or empty text leaves the current text in place, so a fade-out keeps its words
            // showing until the label is cleared.
            if (!text.IsNullOrEmpty())
            {
                label.text = text;
            }
            
            while (t < 1f)
            {
                label.alpha = Mathf.Lerp(fadeIn ? minAlpha : maxAlpha, fadeIn ? maxAlpha : minAlpha, t);
                // t moves from 0 to 1 over duration seconds. For example, at 60 fps with a 0.5 s
                // duration, each frame adds about 0.033.
                t += (Time.deltaTime / duration);
                yield return null;
            }
            
            // The final alpha is set exactly, because the loop can stop before t reaches 1.
            label.alpha = fadeIn ? maxAlpha : minAlpha;
        }

        /// <summary>
        /// Display a text label, with optional fade ins and outs over a duration, a minimum and maximum alpha.
        /// </summary>
        private IEnumerator DisplayText(TMP_Text label, string text, float duration, float fadeIn = 0f, float fadeOut = 0f, float minAlpha = 0f, float maxAlpha = 1f)
        {
            // Every display starts hidden, so when there is no fade-in the label jumps straight to
            // maxAlpha.
            label.alpha = 0f;
            label.gameObject.SetActive(true);
            
            if (fadeIn > 0f)
            {
                // The inner fade is stored in infoDisplayCoroutine even for the distance label, so
                // SetInfoText and HideInfoText can also stop a distance fade.
                infoDisplayCoroutine = StartCoroutine(FadeCoroutine(label, text, true, fadeIn, minAlpha: minAlpha, maxAlpha: maxAlpha));
                yield return infoDisplayCoroutine;
            }

            label.alpha = maxAlpha;

            yield return new WaitForSeconds(duration);
            
            infoDisplayCoroutine = StartCoroutine(FadeCoroutine(label, text, false, fadeOut, minAlpha: minAlpha, maxAlpha: maxAlpha));
                
            yield return infoDisplayCoroutine;
            // After the fade-out the label is emptied and deactivated, so the next display has to
            // reactivate it.
            label.text = string.Empty;
            label.gameObject.SetActive(false);
        }

        private void Awake()
        {
            effectOvelay.enabled = false;
        }
    }
}
