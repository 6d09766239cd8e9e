/*
 * Alternate game-over screen that fades in a message and then a set of graphics before it accepts
 * input. Open puts the plain session name in place of PLAYERNAME, hides everything and starts a
 * three-phase fade that a key press can skip. When the fade ends, the field is focused and Return
 * is polled. Typed 'load' opens the load view on top, 'quit' clears the session and returns to the
 * main menu, and anything else is cleared for another try.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class NonStandardGameOverView : TextQuestView 
    {
        public List<Graphic> fadeGraphics = new List<Graphic>();
        
        public void Open(string message, float fadeDuration = 2.0f, float duration = 5.0f)
        {
            base.Open();
            // Stops the submit listener that base.Open started, so Return does nothing until the
            // fade finishes.
            StopAllCoroutines();

            outputLabel.text = message.Replace("PLAYERNAME", Session.Name);
            
            input.DeactivateInputField();
            outputLabel.canvasRenderer.SetAlpha(0);
            foreach (var g in fadeGraphics)
            {
                g.canvasRenderer.SetAlpha(0);
            }
            
            StartCoroutine(FadeCoroutine(fadeDuration, duration));
        }

        public override void OnSubmit()
        {
            if (!StringExtensions.IsNullOrEmpty(input.text))
            {
                switch (input.text.ToLower())
                {
                    case "l":
                    case "load":
                        // Opened with closeOthers false, so this view remains open beneath the
                        // load view.
                        UI.Get<LoadGameView>().Open(false, true);
                        break;
                    case "q":
                    case "quit":
                        Session.ClearSession();
                        TextQuestSceneLoader.LoadScene(LevelId.MainMenu, SpawnPointId.None, false, false, 0f, 1f);
                        break;
                    default:
                        // Unknown commands clear the field and refocus it; empty input is ignored
                        // entirely.
                        SelectInput();
                        break;
                }
            }
        }

        private IEnumerator FadeCoroutine(float fadeDuration = 2.0f, float duration = 5.0f)
        {
            // Fade in message
            var t = 0.0f;
            while (t < 1.0f)
            {
                if (Input.anyKeyDown) { break; }
                
                t += Time.deltaTime / fadeDuration;
                outputLabel.canvasRenderer.SetAlpha(Mathf.Lerp(0, 1.0f, t));
                yield return null;
            }
            outputLabel.canvasRenderer.SetAlpha(1.0f);

            // Wait a few seconds
            t = 0;
            while (t < 1.0f)
            {
                // A key pressed during the message fade also ends this wait in the same frame,
                // because anyKeyDown holds for that whole frame.
                if (Input.anyKeyDown) { break; }

                t += Time.deltaTime / duration;
                yield return null;
            }
            
            // Fade in the rest of the stats
            t = 0;
            while (t < 1.0f)
            {
                if (Input.anyKeyDown) { break; }

                t += Time.deltaTime / fadeDuration;
                foreach (var g in fadeGraphics)
                {
                    g.canvasRenderer.SetAlpha(Mathf.Lerp(0, 1.0f, t));                    
                }
                yield return null;
            }
            
            foreach (var g in fadeGraphics)
            {
                g.canvasRenderer.SetAlpha(1.0f);                
            }
            
            StartCoroutine(SelectDelay());
            StartCoroutine(ListenForSubmit());
        }
    }
}
