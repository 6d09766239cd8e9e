/*
 * Drives the loading screen. StartLoad opens the view and fades the loading canvas group in, then
 * picks a random minigame and starts it. SetLoadAmount reports progress while loading runs.
 * FinishLoad ends the loading state and asks the player to type the loaded word, which fades the
 * canvas out and closes the view. While the view is open, player control is off and submitted text
 * goes to the running minigame, whose success and failure events restart it for the current level.
 */
using System.Collections;
using System.Collections.Generic;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// UI for the loading screen. Provides a cheap way to hide loading times by playing simple minigames that require
    /// playtime over several seconds.
    /// </summary>
    public class LoadingView : TextQuestView
    {
        public TextMeshProUGUI progressLabel;
        public TextMeshProUGUI contentLabel;     
        public Slider loadingBar;
        public List<LoadingMinigame> minigames = new List<LoadingMinigame>();

        /// <summary>
        /// With the defaults, LoadedText reads "Type 'Start' to continue."; OnSubmit compares the
        /// typed word without regard to case.
        /// </summary>
        public string loadedWord = "Start";
        public string loadedText = "Type '{0}' to continue.";
        
        private LoadingMinigame currentMinigame;
        
        /// <summary>
        /// True from StartLoad until FinishLoad; while it is set, the loaded word goes to the
        /// minigame like any other input.
        /// </summary>
        private bool isLoading;

        private float loadAmount;
        private float fadeInDuration = 2f;
        private float fadeOutDuration = 2f;
        
        private string LoadedText
        {
            get { return string.Format(loadedText, loadedWord); }
        }

        public override void Open(bool closeOthers)
        {
            if (!IsOpen)
            {
                base.Open(closeOthers);

                input.text = string.Empty;
                if (outputLabel)
                {
                    outputLabel.text = string.Empty;
                }

                Global.SetPlayerControl(false);

                UI.Get<CursorOverlay>().UpdateCursor(GlobalVariables.TextColorDefault.HexToColor());
                // The input field is focused only after every key has been released.
                StartCoroutine(WaitForNoInput());
            }
        }

        public override void Close()
        {
            base.Close();
            CleanupMinigame();
        }

        public override void OnSubmit()
        {
            // Submissions are ignored until FadeInCoroutine has chosen and shown a minigame.
            if (currentMinigame == null || !currentMinigame.gameObject.activeSelf)
            {
                return;
            }
            
            var value = input.text;
            if (!isLoading && value.ToLower() == loadedWord.ToLower())
            {
                FadeOut(fadeOutDuration);
            }
            else
            {
                currentMinigame.Check(value);
                SelectInput();
            }
        }
        
        /// <summary>
        /// Fade in the view and play a randomly selected minigame.
        /// </summary>
        public void FadeIn(float duration = 2f)
        {
            // Open does nothing when the view is already open, so a fade can be started on an open
            // view.
            Open(false);
            fadeInDuration = duration; 
            StartCoroutine(FadeInCoroutine());
        }
        
        /// <summary>
        /// Fade out the view and stop the running minigame.
        /// </summary>
        public void FadeOut(float duration = 2f)
        {
            Open(false);
            UI.HideCursor();
            // Player control returns as the fade starts, not when it ends.
            Global.SetPlayerControl(true);
            fadeOutDuration = duration; 
            StartCoroutine(FadeOutCoroutine());
        }

        /// <summary>
        /// Start loading. This keeps the view open until FinishLoad is called.
        /// </summary>
        public void StartLoad(float duration = 2f)
        {
            isLoading = true;
            FadeIn(duration);
        }

        /// <summary>
        /// Finish loading and set the fade out duration. The user can then stop the minigame themselves
        /// by typing the loaded word.
        /// </summary>
        public void FinishLoad(float duration = 2f)
        {
            Global.SetPlayerControl(false);
            isLoading = false;
            fadeOutDuration = duration;
            // Both the placeholder and the output show the prompt, and from now on OnSubmit
            // accepts the loaded word.
            placeholderLabel.text = LoadedText;
            outputLabel.text = LoadedText;
        }

        /// <summary>
        /// Set the progress value of the loading screen.
        /// </summary>
        public void SetLoadAmount(float value, string message = "")
        {
            loadAmount = value;
            loadingBar.normalizedValue = loadAmount;
            // value is a 0..1 fraction; for example, 0.456 is shown as "46%".
            progressLabel.text = string.Format("{0}%", (value * 100f).ToString("0"));
            contentLabel.text = message;
        }
        
        private void SelectMinigame()
        {
            if (currentMinigame != null)
            {
                // The old minigame's handlers are removed first, so a minigame picked again is not
                // subscribed twice.
                currentMinigame.OnSuccess -= OnMinigameSuccess;
                currentMinigame.OnFailure -= OnMinigameFailure;
            }
            
            // Random.Range with int bounds excludes the upper bound, so every list index can come
            // out; the list needs at least one minigame.
            currentMinigame = minigames[UnityEngine.Random.Range(0, minigames.Count)];
            placeholderLabel.text = currentMinigame.placeholderText;

            // Only the chosen minigame's object stays active.
            foreach (var minigame in minigames)
            {
                if (minigame == currentMinigame)
                {
                    minigame.gameObject.SetActive(true);
                }
                else
                {
                    minigame.gameObject.SetActive(false);
                }
            }
            
            currentMinigame.OnSuccess += OnMinigameSuccess;
            currentMinigame.OnFailure += OnMinigameFailure;
        }

        private void CleanupMinigame()
        {
            // Also stops the fade and input-wait coroutines.
            StopAllCoroutines();
            
            if (currentMinigame != null)
            {
                currentMinigame.CleanupMinigame();
                currentMinigame.gameObject.SetActive(false);
            }
        }
        
        private void OnMinigameSuccess(string message)
        {
            outputLabel.text = message;
            // On success the minigame's message is shown and a new round starts for the current
            // level; failure restarts without changing the output.
            currentMinigame.StartMinigame(TextQuestSceneLoader.CurrentLevel);
        }

        private void OnMinigameFailure()
        {
            currentMinigame.StartMinigame(TextQuestSceneLoader.CurrentLevel);
        }
        
        private IEnumerator WaitForNoInput()
        {
            while (Input.anyKey)
            {
                yield return null;
            }
            
            SelectInput();
        }

        private IEnumerator FadeInCoroutine()
        {
            float t = 0f;
            
            if (currentMinigame != null)
            {
                currentMinigame.gameObject.SetActive(false);
            }
            
            UI.LoadingCanvasGroup.alpha = 0f;
            while (t < 1f)
            {
                UI.LoadingCanvasGroup.alpha = t;
                // t rises by frame time divided by the duration. With a 2 second fade at 60 frames
                // a second, each step adds about 0.0083, so the fade takes roughly 120 frames.
                t += (Time.deltaTime / fadeInDuration);
                yield return null;
            }

            UI.LoadingCanvasGroup.alpha = 1f;
            
            // The minigame is chosen only once the canvas is fully visible.
            SelectMinigame();
            currentMinigame.StartMinigame(TextQuestSceneLoader.CurrentLevel);
        }

        private IEnumerator FadeOutCoroutine()
        {
            float t = 1f;
            
            UI.LoadingCanvasGroup.alpha = 1f;
            // The loop runs while t is at least 0, and alpha is forced to 0 afterwards; Close then
            // cleans up the minigame.
            while (t >= 0f)
            {
                UI.LoadingCanvasGroup.alpha = t;
                t -= (Time.deltaTime / fadeOutDuration);
                yield return null;
            }
            
            UI.LoadingCanvasGroup.alpha = 0f;
            
            Close();
        }
    }
}
