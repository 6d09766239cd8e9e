/*
 * A small dialog that asks for a folder name. Confirm is enabled only while the field is not
 * empty, and each Open clears the field. Confirm closes the dialog and raises ConfirmPressed with
 * the typed name. Cancel closes it and raises CancelPressed with an empty string.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common
{
    public class NewDirectoryView : GameView
    {

        #region Events

        public delegate void ModalEvent(string path);
        /// <summary>
        /// Both events start as empty delegates so they can be raised without a null check.
        /// </summary>
        public event ModalEvent ConfirmPressed = delegate { };
        public event ModalEvent CancelPressed = delegate { };

        #endregion

        #region Fields

        public InputField nameField;
        public Button confirmButton;
        public Button cancelButton;

        #endregion

        #region Methods

        public override void Open(bool closeOthers)
        {
            base.Open(closeOthers);
            nameField.text = string.Empty;
            RefreshConfirmButton();
        }
        public override void Close()
        {
            // Cursor visibility is read before the base close runs. The cursor is re-shown
            // afterwards only if it was visible, so closing doesn't reveal a cursor that was
            // hidden.
            var cursorVisible = Cursor.visible;
            base.Close();
            if (cursorVisible)
            {
                UI.ShowCursor();
            }
        }

        void RefreshConfirmButton()
        {
            // Called both on Open and on every edit, so the button state always follows the
            // current text.
            if (nameField.text.IsNullOrEmpty()) { confirmButton.interactable = false; }
            else { confirmButton.interactable = true; }
        }

        #endregion

        #region Private Methods

        private void OnInputChanged(string value)
        {
            RefreshConfirmButton();
        }
        void OnConfirmClicked()
        {
            // The dialog is closed before the event fires. The field keeps its text until the next
            // Open, so the name passed on is the one the user typed.
            Close();
            ConfirmPressed(nameField.text);
        }
        void OnCancelClicked()
        {
            Close();
            // Cancel always passes an empty string, never the typed text.
            CancelPressed(string.Empty);
        }

        #endregion

        #region Messages

        void Awake()
        {
            nameField.onValueChanged.AddListener(OnInputChanged);
            confirmButton.onClick.AddListener(OnConfirmClicked);
            cancelButton.onClick.AddListener(OnCancelClicked);
        }

        #endregion
    }
}
