/*
 * Game-over screen with a death message, optional music and typed commands to continue, load or
 * quit. Open resets the quit confirmation and always closes other views, and Close clears the
 * input and the death text. OnSubmit trims the entry and matches it case-insensitively. Quitting
 * takes two steps: 'q' shows a Y/N prompt, then a second 'q' or 'y' loads the main menu, while 'n'
 * or anything else cancels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class GameOverView : TextQuestView
    {
        public TextMeshProUGUI deathText;      
        public TextMeshProUGUI optionsLabel;
        public TextMeshProUGUI checkText;
        
        /// <summary>
        /// Set by the first quit command; while it is true, 'yes' or a second quit leaves for the
        /// main menu.
        /// </summary>
        private bool isQuitting;

        private string DeathText
        {
            set
            {
                deathText.text = $"{GlobalVariables.ColorCheck(TextColors.Default)}{value}</color>";
            }
        }

        private string CheckText
        {
            set
            {
                checkText.text = $"{GlobalVariables.ColorCheck(TextColors.Default)}{value}</color>";
            }
        }
        
        public void OpenWithAudio(AudioClip _audio)
        {
            OpenWithText(string.Empty, _audio);
        }
                
        /// <summary>
        /// The text is set after Open so it shows on the opened view; a null clip skips the music.
        /// </summary>
        public void OpenWithText(string _text, AudioClip _audio = null)
        {
            Open();
            DeathText = _text;

            if (_audio)
            {
                MusicManager.Play(_audio);
            }
        }
        
        public override void Open(bool closeOthers = true)
        {
            if (IsOpen) { return; }
            
            isQuitting = false;
            CheckText = string.Empty;
            StartCoroutine(SelectDelay());
            // The closeOthers argument is ignored and true is passed, so this screen always
            // replaces other views.
            base.Open(true);
        }

        public override void Close()
        {
            if (!IsOpen) { return; }
            
            isQuitting = false;
            input.text = string.Empty;
            DeathText = string.Empty;
            base.Close();
        }
        
        public override void OnSubmit()
        {
            var value = input.text;
            
            if (string.IsNullOrEmpty(value))
            {
                StartCoroutine(SelectDelay());
                return;
            }
            
            value = value.TrimEnd();
            value = value.TrimStart();
            
            switch (value.ToLower())
            {
                // Load a previous state
                case "c":
                case "continue":
                    // Restores the continue save first, so Session.Level and Session.Spawn name
                    // the scene and spawn point to load.
                    Session.LoadSession(SessionUtility.ContinueSaveFile);
                    TextQuestSceneLoader.LoadScene(Session.Level, Session.Spawn, false, true);
                    Close();				
                    break;
                case "l":
                case "load":
                    // Opened without closing others, so this screen stays open underneath.
                    UI.Get<LoadGameView>().Open(false);
                    break;
                case "q":
                case "quit":
                    if (isQuitting) 
                    {
                        TextQuestSceneLoader.LoadScene(LevelId.MainMenu, SpawnPointId.None, false, false);
                        // Returns early, skipping the refocus at the end.
                        return;
                    }
                    CheckText = $"{GlobalVariables.ColorCheck(TextColors.Red)}Are you sure? Y/N</color>";
                    isQuitting = true;
                    break;
                // Other checks, we must be isQuitting == true
                case "y":
                case "yes":
                    if (isQuitting) 
                    {
                        TextQuestSceneLoader.LoadScene(LevelId.MainMenu, SpawnPointId.None, false, false);
                    }
                    break;                                                        
                case "n":
                case "no":
                    if (isQuitting) 
                    {
                        isQuitting = false;
                        CheckText = string.Empty;
                    }
                    break;
                // Input didn't parse
                default:
                    // Any unrecognised entry while the prompt is shown cancels it, the same as
                    // 'n'.
                    if (isQuitting) 
                    {
                        isQuitting = false;
                        CheckText = string.Empty;
                    }
                    break;        
            }
            
            StartCoroutine(SelectDelay());            
        }        
    }
}
