/*
 * End-of-demo screen that shows a personalised message and the session's word, sentence and
 * treasure counts, then fades them in. Open fills the labels, hides the message and stat graphics,
 * and starts a three-phase fade. Input listening is held back until the fade finishes. After that,
 * any non-empty submission clears the session and loads the main menu.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class DemoEndScreen : TextQuestView
    {
        public TextMeshProUGUI wordLabel;
        public TextMeshProUGUI sentenceLabel;
        public TextMeshProUGUI treasureLabel;
        
        public string wordMessage = "Words typed: {0}";
        public string sentenceMessage = "Sentences used: {0}";
        public string treasureMessage = "Treasures found: {0} of {1}";

        public List<Graphic> fadeGraphics = new List<Graphic>();
        
        public void Open(string message, float fadeDuration = 2.0f, float duration = 5.0f)
        {
            base.Open();
            // base.Open starts a submit listener and input selection; stopping every coroutine
            // here keeps Return from being handled until FadeCoroutine restarts both at its end.
            StopAllCoroutines();

            // PLAYERNAME is replaced by the session name, wrapped in a color tag for the favorite
            // color.
            outputLabel.text = message.Replace("PLAYERNAME", GlobalVariables.ColorCheck(Session.FavoriteColor) + Session.Name + "</color>");
            wordLabel.text = string.Format(wordMessage, Session.WordsTyped);
            sentenceLabel.text = string.Format(sentenceMessage, Session.SentencesTyped);
            // The total is fixed at 2; with one treasure the label reads 'Treasures found: 1 of 2'
            // and no congratulation is added.
            treasureLabel.text = string.Format(treasureMessage, Global.Get<Inventory>().TreasureCount, 2);
            
            if (Global.Get<Inventory>().TreasureCount >= 2)
            {
                treasureLabel.text += "\n\n<color=yellow>Congratulations!</color>";
            }
            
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
            // By default just go back to the Main Menu.
            if (!StringExtensions.IsNullOrEmpty(input.text))
            {
                Session.ClearSession();
                TextQuestSceneLoader.LoadScene(LevelId.MainMenu, SpawnPointId.None, true, false, 0f, 1f);
            }
        }

        private IEnumerator FadeCoroutine(float fadeDuration = 2.0f, float duration = 5.0f)
        {
            // Fade in message
            var t = 0.0f;
            while (t < 1.0f)
            {
                // anyKeyDown stays true for the whole frame, so one key press breaks this loop and
                // also the next two in the same frame, jumping straight to full alpha.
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
            
            // Only now is the field focused and Return polled, so submitting becomes possible once
            // the fade has run or been skipped.
            StartCoroutine(SelectDelay());
            StartCoroutine(ListenForSubmit());
        }
    }
}
