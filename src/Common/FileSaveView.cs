/*
 * Extends the folder browser into a save dialog with a filename field and a default extension. The
 * save path is CurrentPath plus the typed name plus that extension. Save raises OnSave with it and
 * closes. The new-folder button opens the shared NewDirectoryView and subscribes to its confirm
 * and cancel events. OnFolderCanceled removes both subscriptions and also runs after a folder is
 * created. FileExplorerUtility holds shared extension lists.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common
{
    public class FileSaveView : FileExplorerView
    {
        #region Events

        public event FileSelected OnSave = delegate { };

        #endregion

        #region Fields

        public Text extensionLabel;
        public InputField filenameField;
        public Button newDirectoryButton;
        public Button saveButton;

        private string defaultExtension = string.Empty;

        /// <summary>
        /// The extension is appended as given; for example, "root/a/" + "scene" + ".obj" gives
        /// "root/a/scene.obj".
        /// </summary>
        private string SavePath { get { return CurrentPath + filenameField.text + defaultExtension; } }

        #endregion

        #region Methods

        /// <summary>
        /// The order matters. The base Open calls the overridden Open(bool) below, which blanks
        /// defaultExtension, so the extension can only be set afterwards. closeOthers defaults to
        /// false here but to true in the base class.
        /// </summary>
        public void Open(string extension, string[] extensions, bool closeOthers = false)
        {
            Open(extensions, closeOthers);
            filenameField.text = string.Empty;

            defaultExtension = extension;
            extensionLabel.text = defaultExtension;
        }
        public override void Open(bool closeOthers = false)
        {
            // The field and the extension are cleared even if the base Open returned early because
            // the view was already open.
            base.Open(closeOthers);
            filenameField.text = string.Empty;
            defaultExtension = string.Empty;
        }
        public override void Close()
        {
            if (IsOpen)
            {
                base.Close();
                UI.ShowCursor();
            }
        }

        #endregion

        #region Private Methods

        private void OnFilenameChanged(string value)
        {
            // Save stays disabled while the typed name is empty.
            if (filenameField.text.IsNullOrEmpty()) { saveButton.interactable = false; }
            else { saveButton.interactable = true; }
        }
        void OnNewFolderClicked()
        {
            // Get returns the same shared dialog each time. The handlers are added per click and
            // removed in OnFolderCanceled.
            UI.Get<NewDirectoryView>().ConfirmPressed += OnFolderCreated;
            UI.Get<NewDirectoryView>().CancelPressed += OnFolderCanceled;
            UI.Open<NewDirectoryView>(false);
        }
        void OnSaveClicked()
        {
            OnSave(SavePath);
            Close();
        }
        void OnFolderCreated(string path)
        {
            // The typed name is appended straight onto CurrentPath, which ends with a separator
            // once any folder has been entered.
            FileManager.CreateDirectory(CurrentPath + path);
            Refresh();
            // The cancel handler is reused to remove both subscriptions, so the next new-folder
            // click doesn't attach the handlers a second time.
            OnFolderCanceled(string.Empty);
        }
        void OnFolderCanceled(string path)
        {
            UI.Get<NewDirectoryView>().ConfirmPressed -= OnFolderCreated;
            UI.Get<NewDirectoryView>().CancelPressed -= OnFolderCanceled;
        }

        #endregion

        #region Messages

        protected override void Awake()
        {
            // The base wiring of the back, refresh and close buttons must run as well.
            base.Awake();
            filenameField.onValueChanged.AddListener(OnFilenameChanged);
            newDirectoryButton.onClick.AddListener(OnNewFolderClicked);
            saveButton.onClick.AddListener(OnSaveClicked);
        }

        #endregion

    }

    /// <summary>
    /// Shared extension lists, already dot-prefixed, ready to pass to FileExplorerView.Open.
    /// </summary>
    public static class FileExplorerUtility
    {
        public static string[] modelExtentions = { ".obj", ".fbx" };
        public static string[] imageExtentions = { ".png", ".jpg", ".jpeg", ".tga", ".tif", ".tiff" };
    }
}
