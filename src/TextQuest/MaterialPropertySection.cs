using System.Collections.Generic;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Texture editor section for one texture property of the target material: its button picks an
    /// image file, which is loaded into that property.
    /// </summary>
    public class MaterialPropertySection : MonoBehaviour
    {
        [Tooltip("Texture property of the material this section sets, e.g. _MainTex or _BumpMap.")]
        public string propertyName = "_MainTex";
        public Button selectButton;
        public TextMeshProUGUI pathLabel;

        private Material material;
        private Texture defaultTexture;
        private Dictionary<string, string> parameters = new Dictionary<string, string>();

        /// <summary>
        /// The chosen image path keyed by the property name; empty until an image is loaded.
        /// </summary>
        public Dictionary<string, string> Parameters
        {
            get { return parameters; }
        }

        /// <summary>
        /// Binds the section to a material; the texture it has now is what Reset restores.
        /// </summary>
        public void Initialize(Material targetMaterial)
        {
            material = targetMaterial;
            defaultTexture = material.GetTexture(propertyName);
            parameters.Clear();
        }

        public void Reset()
        {
            material.SetTexture(propertyName, defaultTexture);
            parameters.Clear();
            if (pathLabel)
            {
                pathLabel.text = string.Empty;
            }
        }

        /// <summary>
        /// Loads the image saved under this section's property name, if there is one.
        /// </summary>
        public void FromJson(JsonObject json)
        {
            if (json.IsString(propertyName))
            {
                LoadTexture(json.GetStringValue(propertyName));
            }
        }

        private void LoadTexture(string path)
        {
            // LoadImage resizes the texture to the image's size.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(FileManager.ReadFileBytes(path));
            material.SetTexture(propertyName, texture);
            parameters[propertyName] = path;
            if (pathLabel)
            {
                pathLabel.text = FileManager.GetFileName(path);
            }
        }

        private void OnSelectClicked()
        {
            var explorer = UI.Get<FileExplorerView>();
            explorer.Open(FileExplorerUtility.imageExtentions, false);
            explorer.OnFileSelected += OnFileSelected;
            explorer.OnClose += OnExplorerClosed;
        }

        private void OnFileSelected(string path)
        {
            OnExplorerClosed();
            LoadTexture(path);
        }

        private void OnExplorerClosed()
        {
            var explorer = UI.Get<FileExplorerView>();
            explorer.OnFileSelected -= OnFileSelected;
            explorer.OnClose -= OnExplorerClosed;
        }

        private void Awake()
        {
            selectButton.onClick.AddListener(OnSelectClicked);
        }
    }
}
