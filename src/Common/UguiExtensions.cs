namespace FendaTo.Common
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// Contains Extensions for Unity's built-in UI components.
    /// </summary>
    public static class UguiExtensions
    {
        /// <summary>
        /// Sets the colors of the color block. This will set the normal, highlighted and pressed states based on the tint provided. Default fade duration is 0.2f.
        /// </summary>
        /// <returns>The colors.</returns>
        /// <param name="block">Block.</param>
        /// <param name="baseColor">The base color of all the states.</param>
        public static ColorBlock SetColors(this ColorBlock block, Color baseColor)
        {
            // Tints derive from baseColor: normal is 75%, pressed 50% and disabled 25% of it, and
            // highlighted is the full colour.
            return SetColors(block, baseColor, 1, 0.2f);
        }

        /// <summary>
        /// Sets the colors of the color block. This will set the normal, highlighted and pressed states based on the base tint provided, and the color multiplier. Default fade duration is 0.2f.
        /// </summary>
        /// <returns>The colors.</returns>
        /// <param name="block">Block.</param>
        /// <param name="baseColor">The base color of all the states.</param>
        /// <param name="colorMultiplyer">The color multiplier.</param>
        public static ColorBlock SetColors(this ColorBlock block, Color baseColor, float colorMultiplyer, float fadeDuration)
        {
            // The incoming block is discarded and every field is replaced.
            block = new ColorBlock()
            {
                normalColor = baseColor * new Color(.75f, .75f, .75f),
                highlightedColor = baseColor,
                pressedColor = baseColor * new Color(.5f, .5f, .5f),
                disabledColor = baseColor * new Color(.25f, .25f, .25f),
                colorMultiplier = colorMultiplyer,
                fadeDuration = fadeDuration,
            };

            return block;
        }

        /// <summary>
        /// Sets the colors of the color block. Different base tint and highlighted tint. Pressed and disabled states are based on base tint. Default fade duration is 0.2f.
        /// </summary>
        /// <returns>The colors.</returns>
        /// <param name="block">Block.</param>
        /// <param name="baseColor">The base color of all the states.</param>
        /// <param name="highlightColor">The highlight color.</param>
        public static ColorBlock SetColors(this ColorBlock block, Color baseColor, Color highlightColor)
        {
            return SetColors(block, baseColor, highlightColor, 1, 0.2f);
        }

        /// <summary>
        /// Sets the colors of the color block. Different base tint and highlighted tint. Pressed and disabled states are based on base tint.
        /// </summary>
        /// <returns>The colors.</returns>
        /// <param name="block">Block.</param>
        /// <param name="baseColor">The base color of all the states.</param>
        /// <param name="highlightColor">The highlight color.</param>
        /// <param name="colorMultiplyer">The color multiplier.</param>
        public static ColorBlock SetColors(this ColorBlock block, Color baseColor, Color highlightColor, float colorMultiplyer, float fadeDuration)
        {
            // Normal uses baseColor as is; only pressed and disabled are darkened.
            block = new ColorBlock()
            {
                normalColor = baseColor,
                highlightedColor = highlightColor,
                pressedColor = baseColor * new Color(.5f, .5f, .5f),
                disabledColor = baseColor * new Color(.25f, .25f, .25f), 
                colorMultiplier = colorMultiplyer,
                fadeDuration = fadeDuration,
            };

            return block;
        }

        /// <summary>
        /// Gets the text value of the Text label.
        /// </summary>
        /// <returns>The text value.</returns>
        /// <param name="label">The Text Label.</param>
        public static string GetTextValue(this Text label, bool stripRichText)
        {
            // Null or empty text gives an empty string.
            if (string.IsNullOrEmpty(label.text))
                return string.Empty;

            if (stripRichText)
            {
                string old = label.text;
                string str = string.Empty;

                // Walks backward, skipping each '>'...'<' span, then reverses the collected
                // characters at the end.
                for (int j = old.Length - 1; j >= 0; j--)
                {
                    char letter = old[j];
                    
                    if (letter == '>')
                    {
                        int k = j;

                        for (k = j; k >= 0; k--)
                        {
                            if (old[k] == '<')
                            {
                                break;
                            }
                            else
                            {
                                // A '>' with no matching '<' before it is kept as an ordinary
                                // character.
                                if (k == 0)
                                {
                                    k = j;
                                    break;
                                }
                            }
                        }

                        j = k;

                        // The '<' itself is skipped, so the whole tag is left out.
                        if (old[j] == '<') continue;
                    }

                    str += old[j];
                }

                string output = string.Empty;
                // Characters were collected in reverse order, so this restores their original
                // order.
                for (int i = 0; i < str.Length; i++)
                {
                    output += str[str.Length - 1 - i];
                }

                return output;
            }
            else
                return label.text;
        }

        /// <summary>
        /// Gets the text value of the input field.
        /// </summary>
        /// <returns>The text value.</returns>
        /// <param name="inputField">Input field.</param>
        public static string GetTextValue(this InputField inputField, bool stripRichText)
        {
            // Uses the forward scan in StringExtensions, which logs on every call, unlike the
            // backward scan used for labels.
            if (stripRichText)
                return inputField.text.StripRichText();
            else
                return inputField.text;
        }

        /// <summary>
        /// Selects the input field.
        /// </summary>
        /// <param name="inputField">Input field.</param>
        public static void SelectField(this InputField inputField)
        {
            // Selects the field, sends a synthetic click and activates it, so the caret shows and
            // typing starts at once. Throws when no EventSystem exists.
            EventSystem.current.SetSelectedGameObject(inputField.gameObject, null);
            inputField.OnPointerClick(new PointerEventData(EventSystem.current));
            inputField.ActivateInputField();
        }
    }
}
