using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Texture editor button for one material, showing its name and main texture.
    /// </summary>
    public class MaterialSelectionButton : Button
    {
        public TextMeshProUGUI label;
        public RawImage preview;

        public void InitializeButton(string materialName, Material material)
        {
            label.text = materialName;
            if (preview)
            {
                preview.texture = material.mainTexture;
            }
        }
    }
}
