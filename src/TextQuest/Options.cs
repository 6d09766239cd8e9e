/*
 * Exposes the game's key bindings and font settings as static properties. Each binding getter
 * reads the KeyCode name that GameSettings stores under a SettingsUtility id in the Keys group,
 * supplies a default name when nothing is saved, and parses the text back to a KeyCode. Each
 * setter writes the name, so values round-trip as text. The font filter mode is kept in
 * PlayerPrefs instead. CurrentFont loads the default font from Resources on first use, caches it
 * in a static field and applies the stored filter mode once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FendaTo;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public static class Options
    {
        /// <summary>
        /// These constants match the defaults in the getters below, but the getters pass KeyCode
        /// literals instead of these constants. To change a default, change both places.
        /// </summary>
        public const KeyCode MoveForwardDefault = KeyCode.W;
        public const KeyCode MoveLeftDefault = KeyCode.A;
        public const KeyCode MoveBackwardDefault = KeyCode.S;
        public const KeyCode MoveRightDefault = KeyCode.D;
        public const KeyCode JumpDefault = KeyCode.Space;
        public const KeyCode CrouchDefault = KeyCode.LeftControl;
        public const KeyCode SprintDefault = KeyCode.LeftShift;
        public const KeyCode PauseDefault = KeyCode.Escape;
        public const KeyCode InteractDefault = KeyCode.E;
        public const KeyCode OpenInputMenuDefault = KeyCode.Return;
        public const KeyCode OpenInventoryDefault = KeyCode.I;
        public const KeyCode OpenHelpDefault = KeyCode.H;
        public const KeyCode OpenVerbsDefault = KeyCode.V;

        const string KEY_MOVE_FORWARD = "ControlsMoveForward";
        const string KEY_MOVE_LEFT = "ControlsMoveLeft";
        const string KEY_MOVE_BACKWARD = "ControlsMoveBackward";
        const string KEY_MOVE_RIGHT = "ControlsMoveRight";
        const string KEY_JUMP = "ControlsJump";
        const string KEY_CROUCH = "ControlsCrouch";
        const string KEY_SPRINT = "ControlsSprint";
        const string KEY_PAUSE = "ControlsPause";
        const string KEY_INTERACT = "ControlsInteract";
        const string KEY_OPEN_INPUT_MENU = "ControlsOpenInputMenu";
        const string KEY_OPEN_INVENTORY = "ControlsOpenInventory";
        const string KEY_OPEN_HELP = "ControlsOpenHelp";
        const string KEY_OPEN_VERBS = "ControlsOpenVerbs";

        public static KeyCode MoveForward
        {
            get
            {
                // Falls back to "W" when no binding is saved. Enum.Parse turns the text back into
                // a KeyCode and throws ArgumentException if the stored text is neither a KeyCode
                // name nor a number.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveForward, KeyCode.W.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                // Stores the enum name, so KeyCode.W is saved as "W", the form the getter parses.
                // Any KeyCode is accepted, including one already bound to another action.
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindMoveForward, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode MoveLeft
        {
            get
            {
                // Same read and parse as MoveForward, with "A" as the fallback name.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveLeft, KeyCode.A.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindMoveLeft, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode MoveBackward
        {
            get
            {
                // Falls back to "S" when no binding is stored.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveBackward, KeyCode.S.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindMoveBackward, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode MoveRight
        {
            get
            {
                // Falls back to "D" when no binding is stored.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindMoveRight, KeyCode.D.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindMoveRight, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode Jump
        {
            get
            {
                // Falls back to "Space", the enum member name that KeyCode.Space.ToString()
                // returns.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindJump, KeyCode.Space.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindJump, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode Crouch
        {
            get
            {
                // The fallback is the member name "LeftControl", which Enum.Parse matches
                // case-sensitively.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindCrouch, KeyCode.LeftControl.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindCrouch, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode Sprint
        {
            get
            {
                // Falls back to "LeftShift" when no binding is stored.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindSprint, KeyCode.LeftShift.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindSprint, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode Pause
        {
            get
            {
                // Falls back to "Escape" when no binding is stored.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindPause, KeyCode.Escape.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindPause, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode Interact
        {
            get
            {
                // Falls back to "E" when no binding is stored.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindInteract, KeyCode.E.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindInteract, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode OpenInputMenu
        {
            get
            {
                // The settings id here is KeyBindOpenInput, which does not match the property
                // name. The fallback is "Return".
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindOpenInput, KeyCode.Return.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindOpenInput, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode OpenInventory
        {
            get
            {
                // This binding is stored under KeyBindInventory, with "I" as the fallback.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindInventory, KeyCode.I.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindInventory, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode OpenHelp
        {
            get
            {
                // This binding is stored under KeyBindHelp, with "H" as the fallback.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindHelp, KeyCode.H.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindHelp, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }
        public static KeyCode OpenVerbs
        {
            get
            {
                // This binding is stored under KeyBindVerbs, with "V" as the fallback. The setter
                // below must use the same id, or a saved value would never be read back.
                string value = GameSettings.GetString(SettingsUtility.SettingsId.KeyBindVerbs, KeyCode.V.ToString(), SettingsUtility.SettingsType.Keys);
                return (KeyCode)Enum.Parse(typeof(KeyCode), value);
            }
            set
            {
                GameSettings.SetString(SettingsUtility.SettingsId.KeyBindVerbs, value.ToString(), SettingsUtility.SettingsType.Keys);
            }
        }

        const string KEY_TOGGLE_CROUCH = "ControlsToggleCrouch";
        const string KEY_TOGGLE_SPRINT = "ControlsToggleSprint";
        const string KEY_INVERT_MOUSE_X = "ControlsInvertX";
        const string KEY_INVERT_MOUSE_Y = "ControlsInvertY";
        const string KEY_SENSITIVITY_X = "ControlsSensitivityX";
        const string KEY_SENSITIVITY_Y = "ControlsSensitivityY";
        const string KEY_FIELD_OF_VIEW = "ControlsFOV";

        public const bool ToggleCrouchDefault = true;
        public const bool ToggleSprintDefault = false;
        public const bool InvertMouseXDefault = false;
        public const bool InvertMouseYDefault = false;
        public const float MouseSensitivityXDefault = 50f;
        public const float MouseSensitivityYDefault = 50f;
        public const float FovDefault = 90f;

        /// <summary>
        /// FontNameDefault is also the Resources path that CurrentFont loads. FontRenderingDefault
        /// must be a FilterMode member name, because FontFilterMode parses it with Enum.Parse.
        /// </summary>
        public const string FontNameDefault = "8BitFont";
        public const string FontRenderingDefault = "Point";

        const string KEY_FONT_NAME = "OptionsFontName";
        const string KEY_FONT_FILTER = "OptionsFontRendering";

        /// <summary>
        /// Cache behind CurrentFont. Null means the default font has not been loaded yet, or was
        /// cleared through the setter.
        /// </summary>
        private static Font currentFont;
        public static Font CurrentFont
        {
            get
            {
                if (currentFont == null)
                {
                    // Needs a Font asset with this name under a Resources folder, because the next
                    // line reads its material.
                    currentFont = Resources.Load(FontNameDefault) as Font;
                    // Sets the filter on the font's material texture, so all text drawn with that
                    // material changes. This runs only on the first load, so a later change to
                    // FontFilterMode does not reach a font that is already cached.
                    currentFont.material.mainTexture.filterMode = FontFilterMode;
                }

                return currentFont;
            }
            set
            {
                // A font assigned here is returned as is, without the filter mode applied.
                // Assigning null makes the next get load the default font again.
                currentFont = value;
            }
        }
        public static FilterMode FontFilterMode
        {
            get
            {
                // Unlike the key bindings, this setting lives directly in PlayerPrefs. With
                // nothing saved, "Point" parses to FilterMode.Point. A stored name that is not a
                // FilterMode member makes Enum.Parse throw.
                string value = PlayerPrefs.GetString(KEY_FONT_FILTER, FontRenderingDefault);
                return (FilterMode)Enum.Parse(typeof(FilterMode), value);
            }
            set
            {
                // Saves the member name, such as "Bilinear", which the getter parses back.
                PlayerPrefs.SetString(KEY_FONT_FILTER, value.ToString());
            }
        }
    }
}
