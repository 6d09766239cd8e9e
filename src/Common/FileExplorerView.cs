/*
 * A folder browser that starts at initialPath and tracks how deep the user has gone as a list of
 * folder names. CurrentPath is that root plus the names. Refresh rebuilds a pooled button for each
 * item FileManager returns there, filtered by the accepted extensions. Clicking a folder button
 * pushes its name and refreshes. Clicking a file button raises OnFileSelected, then closes. Open
 * and Close both reset the navigation, so every opening starts at the root.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common
{
    public class FileExplorerView : GameView
    {
        #region Events

        public delegate void FileViewEvent();
        /// <summary>
        /// Starting each event with an empty delegate lets it be invoked without a null check when
        /// nobody has subscribed.
        /// </summary>
        public event FileViewEvent OnClose = delegate { };

        public delegate void FileSelected(string path);
        public event FileSelected OnFileSelected = delegate { };

        #endregion

        #region Fields

        public RectTransform selectionArea;
        public Text pathLabel;
        public Button backButton;
        public Button refreshButton;
        public Button closeButton;
        public FileExplorerButton buttonPrefab;

        /// <summary>
        /// CurrentPath appends LocalPath straight onto this Path with no separator inserted between
        /// them.
        /// </summary>
        public FilePath initialPath = new FilePath();
        /// <summary>
        /// Holds the extensions passed to the listing, each with a leading dot. ResetInfo sets it
        /// back to an empty array.
        /// </summary>
        private string[] acceptedExtentions = new string[0];

        /// <summary>
        /// Each name ends with the separator, e.g. ["a","b"] gives "a/b/" when the separator is '/'.
        /// </summary>
        protected string LocalPath
        {
            get
            {
                var local = string.Empty;
                for (int i = 0; i < localPaths.Count; i++)
                {
                    local += localPaths[i];
                    local += FileManager.SeparatorChar;
                }
                return local;
            }
        }
        /// <summary>
        /// For example, a Path of "X" and localPaths ["a","b"] with '/' as the separator gives
        /// "Xa/b/".
        /// </summary>
        protected string CurrentPath { get { return initialPath.Path + LocalPath; } }
        /// <summary>
        /// The names of the folders entered below the root, in order. Back removes the last one,
        /// and ResetInfo empties the list.
        /// </summary>
        private System.Collections.Generic.List<string> localPaths = new System.Collections.Generic.List<string>();
        /// <summary>
        /// The pooled buttons now on screen; ClearButtons hands them back to the pool.
        /// </summary>
        private System.Collections.Generic.List<FileExplorerButton> buttons = new System.Collections.Generic.List<FileExplorerButton>();

        #endregion

        #region Methods

        public void Open(string[] fileExtensions, bool closeOthers = true)
        {
            // The filter is set after Open, which clears it, and the listing refreshed with it.
            Open(closeOthers);
            SetAcceptedExtensions(fileExtensions);
            Refresh();
        }
        /// <summary>
        /// Does nothing if the view is already open, so the current folder and filter survive a
        /// repeated Open. Otherwise the earlier state is wiped before the first listing.
        /// </summary>
        public override void Open(bool closeOthers = true)
        {
            if (!IsOpen)
            {
                base.Open(closeOthers);
                ResetInfo();
                Refresh();
            }
        }
        public override void Close()
        {
            if (IsOpen)
            {
                // The state is reset while the view is still open; the cursor is shown after the
                // base close.
                ResetInfo();
                base.Close();
                UI.ShowCursor();
            }
        }

        public void Refresh()
        {
            GenerateButtons();
            // The label always starts with "Custom/" whatever initialPath is; for example,
            // localPaths ["a"] shows "Custom/a/".
            pathLabel.text = "Custom/" + LocalPath;
            // This is a plain string comparison, so it matches only when the root plus LocalPath
            // equals FileManager.CustomPath character for character.
            if (CurrentPath == FileManager.CustomPath)
            {
                backButton.interactable = false;
            }
            else
            {
                backButton.interactable = true;
            }
        }
        private void SetAcceptedExtensions(string[] extensions)
        {
            // A null array throws here on extensions.Length.
            acceptedExtentions = new string[extensions.Length];
            for (int e = 0; e < extensions.Length; e++)
            {
                // For example, "obj" becomes ".obj", while ".png" is kept as it is.
                acceptedExtentions[e] = extensions[e].StartsWith(".") ? extensions[e] : "." + extensions[e];
            }
        }
        private void ResetInfo()
        {
            ClearButtons();
            localPaths.Clear();
            acceptedExtentions = new string[0];
        }

        protected virtual void GenerateButtons()
        {
            // Clearing first keeps buttons from piling up across refreshes.
            ClearButtons();
            var items = FileManager.GetItems(CurrentPath, acceptedExtentions);
            for (int i = 0; i < items.Length; i++)
            {
                var newButton = PoolManager.Request<FileExplorerButton>(buttonPrefab, selectionArea);
                newButton.SetInfo(items[i]);
                // newButton is declared inside the loop body, so each lambda captures its own
                // button rather than the last one.
                newButton.onClick.AddListener(() => OnFileButtonClicked(newButton));
                buttons.Add(newButton);
            }
        }
        private void ClearButtons()
        {
            // Walking backwards lets RemoveAt run without skipping entries. Listeners are removed
            // before recycling so a reused pooled button doesn't still call this view.
            for (int i = buttons.Count - 1; i >= 0; i--)
            {
                var button = buttons[i];
                button.onClick.RemoveAllListeners();
                PoolManager.Recycle(button.gameObject);
                buttons.RemoveAt(i);
            }
            buttons.Clear();
        }
        #endregion

        #region Private Methods

        private void OnFileButtonClicked(FileExplorerButton button)
        {
            // Whether the item is a folder is checked on disk at click time, not taken from the
            // button's icon.
            if (FileManager.DirectoryAtPath(button.filePath))
            {
                // This pushes the displayed name, not the full path; CurrentPath is rebuilt from
                // these names.
                localPaths.Add(button.label.text);
                Refresh();
            }
            else
            {
                // Subscribers get the path while the view is still open. Close then resets the
                // navigation. OnClose is not raised on this path.
                OnFileSelected(button.filePath);
                Close();
            }
        }
        void OnBackClicked()
        {
            // The guard keeps Back from failing at the root, where the list is empty.
            if (localPaths.Count > 0)
            {
                localPaths.RemoveAt(localPaths.Count - 1);
                Refresh();
            }
        }
        void OnRefreshClicked()
        {
            Refresh();
        }
        void OnCloseClicked()
        {
            // The view is closed before OnClose fires, so subscribers see it closed.
            Close();
            OnClose();
        }

        #endregion

        #region Messages

        /// <summary>
        /// The buttons are wired once, here. The method is virtual so subclasses can add their own
        /// wiring after calling the base.
        /// </summary>
        protected virtual void Awake()
        {
            backButton.onClick.AddListener(OnBackClicked);
            refreshButton.onClick.AddListener(OnRefreshClicked);
            closeButton.onClick.AddListener(OnCloseClicked);
        }
        void Start()
        {
            Refresh();
        }

        #endregion

    }
}
