/*
 * Holds shared constants and static state for the text game, and turns placeholder tokens into
 * display text. HelpText and VerbText build help screens on each read. HelpText fills its
 * uppercase tokens from the GameSettings key bindings. CheckBindings fills KEY-suffixed tokens
 * from Options and colors the player-name token using Session. ColorCheck maps a TextColors value
 * to a hex code, optionally wrapped as a rich-text color tag, while HexToColor goes the other way,
 * from a hex string to a Unity Color.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public static class GlobalVariables
    {
		#region Layer

		public const int LayerInteractive = 9;
		public const int LayerEquipped = 10;

		#endregion

		#region Savables

		/// <summary>
		/// Mutable statics visible to every caller. TextColorDefault is what ColorCheck emits for
		/// TextColors.Default and for any value it has no case for, so changing it at runtime
		/// recolors all such text produced afterwards.
		/// </summary>
		public static bool UnlockedFont;
        public static bool UnlockedFontColor;
        public static bool Unlocked1979Mode = true;

        public static string TextColorDefault = TextColorWhite;

		#endregion

		#region Keys

        /// <summary>
        /// Placeholder tokens that CheckBindings swaps for the current Options bindings. No token
        /// is a substring of another, so the order of the Replace calls can't let one token consume
        /// part of the next.
        /// </summary>
        private const string KEY_MOVE_FORWARD = "MOVEFORWARDKEY";
        private const string KEY_MOVE_LEFT = "MOVELEFTKEY";
        private const string KEY_MOVE_BACKWARD = "MOVEBACKKEY";
        private const string KEY_MOVE_RIGHT = "MOVERIGHTKEY";
        private const string KEY_JUMP = "JUMPKEY";
        private const string KEY_CROUCH = "CROUCHKEY";
        private const string KEY_SPRINT = "SPRINTKEY";
        private const string KEY_PAUSE = "PAUSEKEY";
        private const string KEY_INTERACT = "INTERACTKEY";
        private const string KEY_OPEN_INPUT_MENU = "INPUTMENUKEY";
        private const string KEY_OPEN_INVENTORY = "INVENTORYKEY";
        private const string KEY_OPEN_HELP = "HELPKEY";
        private const string KEY_OPEN_VERBS = "VERBKEY";

        /// <summary>
        /// Token replaced by the player's name wrapped in their favorite color.
        /// </summary>
        private const string PLAYER_NAME = "PLAYERNAME";

        /// <summary>
        /// Rebuilt from the template on every get, so it shows the bindings GameSettings holds at
        /// that moment. Replace is ordinal and case-sensitive, so only the uppercase tokens on the
        /// right change and the mixed-case labels on the left stay. MOVE becomes the four movement
        /// bindings joined with ", ".
        /// </summary>
        public static string HelpText
        {
            get
            {
                string helpText = "Move            - MOVE\nSprint          - SPRINT\nJump            - JUMP\nCrouch          - CROUCH\nInteract        - INTERACT\nInventory       - INVENTORY\nHelp            - HELP\nOpen Input Menu - INPUT\nPause           - PAUSE\n\nTo view a list of verbs, type V";
                helpText = helpText.Replace("MOVE", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveForward, string.Empty, SettingsUtility.SettingsType.Keys) + ", " + GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveLeft, string.Empty, SettingsUtility.SettingsType.Keys) +
                    ", " + GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveBackward, string.Empty, SettingsUtility.SettingsType.Keys) + ", " + GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveRight, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("SPRINT", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindSprint, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("JUMP", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindJump, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("CROUCH", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindCrouch, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("INTERACT", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindInteract, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("INVENTORY", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindInventory, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("HELP", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindHelp, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("INPUT", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindOpenInput, string.Empty, SettingsUtility.SettingsType.Keys));
                helpText = helpText.Replace("PAUSE", GameSettings.GetString(SettingsUtility.SettingsId.KeyBindPause, string.Empty, SettingsUtility.SettingsType.Keys));
                return helpText;
            }
        }

        /// <summary>
        /// Lists every VerbType name in two columns and is built anew on each get. The loop takes
        /// names in pairs: the left name is followed by six spaces plus padding up to the longest
        /// name, so every right-hand name starts in the same column. The loop then advances past
        /// the name it just used.
        /// </summary>
        public static string VerbText
        {
            get
            {
                string[] verbTypes = System.Enum.GetNames(typeof(VerbType));
                // A first pass over all names finds the width used for padding.
                int longestVerbLength = 0;

                string verbText = ">There are " + verbTypes.Length + " accepted verb types:";
                foreach (string type in verbTypes)
                {
                    if (type.Length > longestVerbLength)
                        longestVerbLength = type.Length;
                }
                for (int i = 0; i < verbTypes.Length; i++)
                {
                    verbText += "\n   " + verbTypes[i] + "      ";
                    // Example: names of lengths 4, 2 and 5 give a longest length of 5. The first
                    // row is the 4-letter name, six spaces, one pad space, then the 2-letter name,
                    // and i moves to 2. There the 5-letter name is last, so it sits alone on its
                    // row with no padding.
                    if (i < (verbTypes.Length - 1))
                    {
                        for (int l = longestVerbLength - verbTypes[i].Length; l > 0; l--)
                        {
                            verbText += " ";
                        }
                        verbText += verbTypes[i + 1];
                        i++;
                    }
                }
                return verbText;
            }
        }

        /// <summary>
        /// Replaces every occurrence of each token in text with that binding's ToString from
        /// Options. PLAYERNAME becomes Session.Name, wrapped in the opening tag for
        /// Session.FavoriteColor and closed by TextColorEnd. Text with no tokens comes back
        /// unchanged.
        /// </summary>
        public static string CheckBindings(string text)
        {
            string newText = text;
            newText = newText.Replace(KEY_MOVE_FORWARD, Options.MoveForward.ToString());
            newText = newText.Replace(KEY_MOVE_LEFT, Options.MoveLeft.ToString());
            newText = newText.Replace(KEY_MOVE_BACKWARD, Options.MoveBackward.ToString());
            newText = newText.Replace(KEY_MOVE_RIGHT, Options.MoveRight.ToString());
            newText = newText.Replace(KEY_JUMP, Options.Jump.ToString());
            newText = newText.Replace(KEY_CROUCH, Options.Crouch.ToString());
            newText = newText.Replace(KEY_SPRINT, Options.Sprint.ToString());
            newText = newText.Replace(KEY_PAUSE, Options.Pause.ToString());
            newText = newText.Replace(KEY_INTERACT, Options.Interact.ToString());
            newText = newText.Replace(KEY_OPEN_INPUT_MENU, Options.OpenInputMenu.ToString());
            newText = newText.Replace(KEY_OPEN_INVENTORY, Options.OpenInventory.ToString());
            newText = newText.Replace(KEY_OPEN_HELP, Options.OpenHelp.ToString());
            newText = newText.Replace(KEY_OPEN_VERBS, Options.OpenVerbs.ToString());
            // Example: a favorite color of Red turns the token into "<color=#FF0000>" followed by
            // the name and "</color>".
            newText = newText.Replace(PLAYER_NAME, ColorCheck(Session.FavoriteColor) + Session.Name + TextColorEnd);
            return newText;
        }

		#endregion

		#region Text Color

		/// <summary>
		/// Closes a tag opened by ColorCheck with richText true; callers append it after the
		/// colored text.
		/// </summary>
		public const string TextColorEnd = "</color>";
        /// <summary>
        /// Six-digit RRGGBB codes without '#'. ColorCheck adds "#" itself when it builds a tag, and
        /// HexToColor can read these directly.
        /// </summary>
        public const string TextColorWhite = "FFFFFF";
        public const string TextColorRed = "FF0000";
        public const string TextColorOrange = "FF7800";
        public const string TextColorYellow = "FFEE00";
        public const string TextColorGreen = "00C90D";
        public const string TextColorBlue = "1533AE";
        public const string TextColorAzure = "39AECF";
        public const string TextColorPurple = "5C0DAD";
        public const string TextColorPink = "E439A1";
        public const string TextColorMagenta = "C7007D";
        public const string TextColorGold = "FFD700";
        public const string TextColorSilver = "999999";
        public const string TextColorBrown = "A65F00";
        public const string TextColorLightBrown = "BF8230";
        public const string TextColorTan = "FFCA73";
        public const string TextColorDarkRed = "A60C00";
        public const string TextColorDarkOrange = "FF5900";
        public const string TextColorDarkYellow = "DD9C1A";
        public const string TextColorDarkGreen = "138900";
        public const string TextColorDarkBlue = "06266F";
        public const string TextColorDarkPurple = "330570";
        public const string TextColorGrayRed = "573736";
        public const string TextColorGrayOrange = "905629";
        public const string TextColorGrayYellow = "BA9E32";
        public const string TextColorGrayGreen = "2F472C";
        public const string TextColorGrayBlue = "2B354D";
        public const string TextColorGrayAzure = "223335";
        public const string TextColorGrayPurple = "2D283C";
        public const string TextColorGrayPink = "472C3A";

        /// <summary>
        /// Extension on TextColors that appends the mapped hex code to either "&lt;color=#" or an
        /// empty string. With richText true, Red gives "&lt;color=#FF0000&gt;"; with false it gives
        /// just "FF0000". Violet maps to the purple code, and Default or any value without a case
        /// yields the current TextColorDefault.
        /// </summary>
        public static string ColorCheck(this TextColors textColor, bool richText = true)
        {
            string color = richText ? "<color=#" : string.Empty;
            switch (textColor)
            {
                case TextColors.Default:
                    color += TextColorDefault;
                    break;
                case TextColors.White:
                    color += TextColorWhite;
                    break;
                case TextColors.Red:
                    color += TextColorRed;
                    break;
                case TextColors.Orange:
                    color += TextColorOrange;
                    break;
                case TextColors.Yellow:
                    color += TextColorYellow;
                    break;
                case TextColors.Green:
                    color += TextColorGreen;
                    break;
                case TextColors.Blue:
                    color += TextColorBlue;
                    break;
                case TextColors.Azure:
                    color += TextColorAzure;
                    break;
                case TextColors.Violet:
                    color += TextColorPurple;
                    break;
                case TextColors.Pink:
                    color += TextColorPink;
                    break;
                case TextColors.Magenta:
                    color += TextColorMagenta;
                    break;
                case TextColors.Gold:
                    color += TextColorGold;
                    break;
                case TextColors.Silver:
                    color += TextColorSilver;
                    break;
                case TextColors.Brown:
                    color += TextColorBrown;
                    break;
                case TextColors.Light_Brown:
                    color += TextColorLightBrown;
                    break;
                case TextColors.Tan:
                    color += TextColorTan;
                    break;
                case TextColors.DarkRed:
                    color += TextColorDarkRed;
                    break;
                case TextColors.DarkOrange:
                    color += TextColorDarkOrange;
                    break;
                case TextColors.DarkYellow:
                    color += TextColorDarkYellow;
                    break;
                case TextColors.DarkGreen:
                    color += TextColorDarkGreen;
                    break;
                case TextColors.DarkBlue:
                    color += TextColorDarkBlue;
                    break;
                case TextColors.DarkPurple:
                    color += TextColorDarkPurple;
                    break;
                case TextColors.GrayRed:
                    color += TextColorGrayRed;
                    break;
                case TextColors.GrayOrange:
                    color += TextColorGrayOrange;
                    break;
                case TextColors.GrayYellow:
                    color += TextColorGrayYellow;
                    break;
                case TextColors.GrayGreen:
                    color += TextColorGrayGreen;
                    break;
                case TextColors.GrayAzure:
                    color += TextColorGrayAzure;
                    break;
                case TextColors.GrayBlue:
                    color += TextColorGrayBlue;
                    break;
                case TextColors.GrayPurple:
                    color += TextColorGrayPurple;
                    break;
                case TextColors.GrayPink:
                    color += TextColorGrayPink;
                    break;
                default:
                    color += TextColorDefault;
                    break;
            }
            // The closing bracket is added only in rich-text mode, so the plain result is a bare
            // hex code.
            if (richText)
                color += ">";
            return color;
        }

		#endregion

		#region Colors

        /// <summary>
        /// Parses RRGGBB or RGB hex after dropping any '#', '[' and ']'. In the three-digit form
        /// each digit is doubled, so "F80" reads as FF, 88, 00, that is 255, 136, 0, giving about
        /// (1, 0.533, 0). Any other length leaves all channels at 0 and returns black; the
        /// three-argument Color constructor sets alpha to 1.
        /// </summary>
        public static Color HexToColor(string hexColor)
        {
            if (hexColor.IndexOf('#') != -1)
            {
                hexColor = hexColor.Replace("#", string.Empty);
            }
            hexColor = hexColor.Replace("[", string.Empty).Replace("]", string.Empty);
            hexColor = hexColor.Strip('#', '[', ']');
            // Non-hex characters make int.Parse throw a FormatException, and a null input throws
            // at the first IndexOf call.
            int r = 0;
            int g = 0;
            int b = 0;
            if (hexColor.Length == 6)
            {
                r = int.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                g = int.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
                b = int.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            else if (hexColor.Length == 3)
            {
                r = int.Parse(hexColor[0].ToString() + hexColor[0].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                g = int.Parse(hexColor[1].ToString() + hexColor[1].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
                b = int.Parse(hexColor[2].ToString() + hexColor[2].ToString(), System.Globalization.NumberStyles.AllowHexSpecifier);
            }
            // Each channel is scaled from 0–255 to Unity's 0–1 range.
            return new Color(r / 255f, g / 255f, b / 255f);
        }

		#endregion
	}
}
