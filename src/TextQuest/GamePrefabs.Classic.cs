/*
 * Sets the inspector values of classic mode's views once their controls exist, matching each view
 * by its runtime type. Every view named in the switch, including those that need nothing else,
 * then gets its buttons' empty labels filled in from the control names. Any other view returns
 * early and is left untouched.
 */
#region Using Statements

using System;
using System.Linq;
using System.Text.RegularExpressions;

using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The inspector values of classic mode's views, the file dialogs, the texture editor and the
    /// colour picker.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        /// <summary>
        /// Several case labels share one break, so those views go straight to LabelButtons with
        /// nothing else changed.
        /// </summary>
        static partial void ConfigureClassicViews(GameView view)
        {
            switch (view)
            {
                case ClassicModeView _:
                case ClassicCreateSelectView _:
                case ClassicPlaySelectView _:
                case ClassicCreateView _:
                case ObjectCreationView _:
                case NewDirectoryView _:
                    break;
                case CustomNewGameDialogueView dialogue:
                    // One option per game type, in the order the save extension is chosen by.
                    dialogue.gameTypeDropdown.options = Enum.GetNames(typeof(CustomGameType)).Select(n => new TMP_Dropdown.OptionData(n)).ToList();
                    // The caption has to point at the child label before RefreshShownValue runs,
                    // because that call writes the selected option's text into the caption.
                    dialogue.gameTypeDropdown.captionText = dialogue.gameTypeDropdown.GetComponentInChildren<TMP_Text>();
                    dialogue.gameTypeDropdown.RefreshShownValue();
                    break;
                case FileExplorerView explorer:
                    explorer.initialPath.path = FilePath.PathOptions.CustomData;
                    break;
                case CustomGameMapView map:
                    map.gameMap.GetComponent<RectTransform>().sizeDelta = new Vector2(3000f, 3000f);
                    break;
                case TextureEditView textures:
                    textures.defaultMesh = new Mesh { name = "Default" };
                    textures.defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default" };
                    textures.properties.Add(Child<MaterialPropertySection>(textures.root.transform, "Main Texture"));
                    // The material area starts hidden.
                    textures.materialArea.SetActive(false);
                    break;
                case ColorPickerView picker:
                    // Only the maximum and whole-number stepping are set here, so each channel
                    // slider moves in integer steps up to 255.
                    foreach (Slider slider in new[] { picker.redSlider, picker.greenSlider, picker.blueSlider })
                    {
                        slider.maxValue = 255f;
                        slider.wholeNumbers = true;
                    }
                    // Missing art: a blank swatch.
                    picker.imageTexture = new Texture2D(8, 8);
                    break;
                default:
                    // Views not named in the switch leave here, so LabelButtons never touches
                    // their labels.
                    return;
            }
            LabelButtons(view);
        }

        /// <summary>
        /// Each button's label says what its field is for: "savePathButton" reads "Save Path".
        /// </summary>
        private static void LabelButtons(GameView view)
        {
            // Passing true includes inactive children, so controls under hidden panels are
            // labelled as well.
            foreach (Selectable control in view.root.GetComponentsInChildren<Selectable>(true))
            {
                Transform label = control.transform.Find("Label");
                // A control that is itself named Label is skipped, so a label is never labelled
                // from its own name.
                if (label != null && control.name != "Label")
                {
                    // This strips the words Button, Dropdown and Toggle anywhere in the name, then
                    // splits it at each lower-to-upper case change. For example, savePathButton
                    // becomes savePath, then save Path.
                    string words = Regex.Replace(Regex.Replace(control.name, "Button|Dropdown|Toggle", string.Empty), "([a-z])([A-Z])", "$1 $2");
                    TMP_Text text = label.GetComponent<TMP_Text>();
                    // Only empty labels are filled, so text already set on a control's label is
                    // kept.
                    if (text.text.Length == 0)
                    {
                        text.text = char.ToUpperInvariant(words[0]) + words.Substring(1);
                    }
                }
            }
        }

        #endregion
    }
}
