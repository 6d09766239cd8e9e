/*
 * Abstract base for views driven by a typed command line. Open clears the input and output, takes
 * control from the player, recolors the cursor and focuses the field. It also starts a coroutine
 * that calls the subclass's OnSubmit whenever Return is pressed while the view is open. Close
 * stops those coroutines and hands control back, so subclasses supply only OnSubmit.
 */
using System.Collections;
using TMPro;
using TMProExtension;
using UnityEngine;
using UnityEngine.Events;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public abstract class TextQuestView : GameView
    {
        public TextMeshProUGUI outputLabel;
        public TextMeshProUGUI placeholderLabel;
        public TMP_InputField input;
        
        protected string OutputText 
        {
            set
            {
                // Wraps the text in the default color tag, so subclasses can pass plain text.
                outputLabel.text = $"{GlobalVariables.ColorCheck(TextColors.Default)}{value}</color>";
            }
        }
        
        public override void Open()
        {
            Open(true);
        }

        public override void Open(bool closeOthers)
        {
            // Reopening an open view does nothing, so a second call cannot start a second submit
            // listener.
            if (IsOpen) { return; }
            
            base.Open(closeOthers);
            input.text = string.Empty;

            if (outputLabel)
            {
                outputLabel.text = string.Empty;
            }
            
            Global.SetPlayerControl(false);
            UI.Get<CursorOverlay>().UpdateCursor(GlobalVariables.TextColorDefault.HexToColor());
            
            SelectInput();            
            StartCoroutine(ListenForSubmit());
        }

        public override void Close()
        {
            if (IsOpen)
            {
                // Ends the submit listener and any pending focus attempt before control is handed
                // back.
                StopAllCoroutines();
                input.text = string.Empty;
                Global.SetPlayerControl(true);
                input.DeactivateInputField();
                base.Close();
            }
        }

        public abstract void OnSubmit();

        public virtual void SelectInput(bool clearText = true)
        {
            StartCoroutine(SelectDelay(clearText));
        }

        private void CheckPlaceholder(string value)
        {           
            // Don't use if the label isn't set
            if (!placeholderLabel) { return; }
            
            // Show, because we got no input yet
            if (!StringExtensions.IsNullOrEmpty(value) == false && placeholderLabel.enabled == false) 
            {
                placeholderLabel.enabled = true;
            }
            // Hide, because we got input
            else if (!StringExtensions.IsNullOrEmpty(value) && placeholderLabel.enabled)
            {
                placeholderLabel.enabled = false;
            }
        }

        protected virtual IEnumerator SelectDelay(bool clearText = true)
        {
            if (clearText)
            {
                input.text = string.Empty;
            }
            // Retries SelectField once per frame until the field reports focus or the view closes.
            while (!input.isFocused && IsOpen)
            {
                yield return null;
                input.SelectField();
            }
        }

        protected virtual IEnumerator ListenForSubmit()
        {
            // Skipping one frame keeps a Return press made in the frame the view opened from
            // reaching OnSubmit.
            yield return null;
            while (IsOpen)
            {
                if (Input.GetKeyDown(KeyCode.Return))
                {
                    OnSubmit();
                }
                yield return null;
            }
        }
        
        protected virtual void Awake()
        {
            // Input fields
            input.onValueChanged.AddListener(CheckPlaceholder);
        }
    }
}
