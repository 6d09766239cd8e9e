/*
 * Defines the settings schema: enums that name the setting sections and individual settings, the
 * JSON key string for each, and helpers that turn enum values into keys. DefaultSettings builds a
 * fresh nested JSON object of default values, with the sections as top-level keys and the settings
 * inside them. The save path and the list of refresh rates are worked out on demand, and the
 * refresh rates are cached after the first non-empty result.
 */
using UnityEngine;
using FendaTo.Common;
using System.Collections.Generic;
using System;

namespace FendaTo.TextQuest {

	/// <summary>
	/// Groups settings by section. GetType maps each type except None to its section key; the key
	/// bindings (Keys) live in SETTINGS_CONTROLS beside the mouse settings.
	/// </summary>
	public static class SettingsUtility {
		/// <summary>
		/// Byte-backed section ids spaced with gaps between them; GetType turns each one into its
		/// JSON section key.
		/// </summary>
		public enum SettingsType : byte {
			None = 0,
			Audio = 10,
			Display = 20,
			Graphics = 25,
			Game = 30,
			Keys = 40,
			Unlocks = 50
		}


		/// <summary>
		/// Byte-backed setting ids grouped by range: audio in the tens, display 20–25, graphics
		/// 30–35, game 40–43, controls 50–55, key bindings 60–72 and unlocks from 100. The byte
		/// type caps values at 255.
		/// </summary>
		public enum SettingsId : byte {
			None = 0,
			AudioVolumeMaster = 10,
			AudioVolumeMusic = 12,
			AudioVolumeAmbience = 14,
			AudioVolumeSfx = 16,
			DisplayFrameRate = 20,
			DisplayRefresh = 21,
			DisplayResWidth = 22,
			DisplayResHeight = 23,
			DisplayFullScreen = 24,
			DisplayVSync = 25,
			GraphicsAaType = 30,
			GraphicsAaAmount = 31,
			GraphicsShadowDist = 32,
			GraphicsTexQuality = 33,
			GraphicsTexRes = 34,
			GraphicsAniso = 35,
			GameToggleRun = 40,
			GameToggleCrouch = 41, 
			GameShowWordHints = 42,
			GameFOV = 43,
			ControlsMouseXSense = 50, 
			ControlsMouseYSense = 51, 
			ControlsToggleCrouch = 52, 
			ControlsInvertMouseX = 53, 
			ControlsInvertMouseY = 54, 
			ControlsFov = 55,
			KeyBindMoveForward = 60,
			KeyBindMoveBackward = 61,
			KeyBindMoveLeft = 62,
			KeyBindMoveRight = 63,
			KeyBindSprint = 64,
			KeyBindJump = 65,
			KeyBindCrouch = 66,
			KeyBindInteract = 67,
			KeyBindOpenInput = 68,
			KeyBindPause = 69,
			KeyBindInventory = 70,
			KeyBindHelp = 71,
			KeyBindVerbs = 72,
			UnlocksFont = 100,
			UnlocksClassicMode = 101,
		}

		/* Setting Types */
		public const string SETTINGS_AUDIO = "audio";
		/// <summary>
		/// Together with SETTINGS_AUDIO above, these are the top-level section keys of the settings
		/// JSON; DefaultSettings fills only audio, display, graphics, game and controls.
		/// </summary>
		public const string SETTINGS_DISPLAY = "display";
		public const string SETTINGS_GRAPHICS = "graphics";
		public const string SETTINGS_GAME = "game";
		public const string SETTINGS_CONTROLS = "controls";
		public const string SETTINGS_KEYS = "key-bindings";
		public const string SETTINGS_UNLOCKS = "unlocks";
				
		/* Audio */
		public const string AUDIO_VOLUME_MASTER = "volume-master";
		/// <summary>
		/// Keys inside the audio section, each mapped from one AudioVolume id by GetKey.
		/// </summary>
		public const string AUDIO_VOLUME_MUSIC = "volume-music";
		public const string AUDIO_VOLUME_AMBIENCE = "volume-ambience";
		public const string AUDIO_VOLUME_SFX = "volume-sfx";

		/* Audio Group Names */
		public const string AUDIO_GROUP_MASTER = "Master";
		/// <summary>
		/// Audio group names, which are separate from the volume keys; neither DefaultSettings nor
		/// the key helpers in this class return them.
		/// </summary>
		public const string AUDIO_GROUP_AMBIENCE = "Ambience";
		public const string AUDIO_GROUP_MUSIC = "Muisc";
		public const string AUDIO_GROUP_SFX = "SFX";

		/* Video */
		public const string VIDEO_FRAME_RATE = "fps";
		/// <summary>
		/// Keys inside the display section; DefaultSettings fills refresh rate, width and height
		/// from the highest screen resolution.
		/// </summary>
		public const string VIDEO_REFRESH_RATE = "refresh-rate";
		public const string VIDEO_RESOLUTION_WIDTH = "resolution-width";
		public const string VIDEO_RESOLUTION_HEIGHT = "resolution-height";
		public const string VIDEO_FULL_SCREEN = "full-screen";
		public const string VIDEO_V_SYNC = "vsync";

		/* Graphics */
		public const string GRAPHICS_ANTI_ALIASING_TYPE = "anti-aliasing-type";
		/// <summary>
		/// Keys inside the graphics section; DefaultSettings sets shadow distance to 50 and the
		/// anisotropic level to 16.
		/// </summary>
		public const string GRAPHICS_ANTI_ALIASING_AMOUNT = "anti-aliasing-amount";
		public const string GRAPHICS_TEX_QUALITY = "texture-quality";
		public const string GRAPHICS_TEX_FILTERING = "texture-filtering";
		public const string GRAPHICS_TEX_RES = "texture-resolution";
		public const string GRAPHICS_ANISO = "aniso-level";
		public const string GRAPHICS_SHADOW_DISTANCE = "shadow-distance";

		/* Controls */
		public const string CONTROLS_MOUSE_X_SENS = "mouse-x-sensetivity"; 
		/// <summary>
		/// The mouse keys sit in the controls section next to the key bindings in DefaultSettings.
		/// </summary>
		public const string CONTROLS_MOUSE_Y_SENS = "mouse-y-sensetivity";
		public const string CONTROLS_INVERT_MOUSE_X = "invert-mouse-x";
		public const string CONTROLS_INVERT_MOUSE_Y = "invert-mouse-y";
		/* Game Data */
		public const string GAME_TOGGLE_RUN = "toggle-run";
		/// <summary>
		/// Keys inside the game section; the two toggles and word hints default to bools and FOV
		/// defaults to the number 90.
		/// </summary>
		public const string GAME_TOGGLE_CROUCH = "toggle-crouch";
		public const string GAME_SHOW_WORD_HINTS = "show-word-hints";
		public const string GAME_FOV = "fov";
		/* Key Bindings */
		public const string KEY_BIND_MOVE_FORWARD = "move-forward";
		/// <summary>
		/// Key-binding keys, which DefaultSettings writes under the controls section as KeyCode
		/// names such as "W" or "LeftShift".
		/// </summary>
		public const string KEY_BIND_MOVE_BACKWARD = "move-backward";
		public const string KEY_BIND_MOVE_LEFT = "move-left";
		public const string KEY_BIND_MOVE_RIGHT = "move-right";
		public const string KEY_BIND_SPRINT = "sprint";
		public const string KEY_BIND_JUMP = "jump";
		public const string KEY_BIND_CROUCH = "crouch";
		public const string KEY_BIND_INTERACT = "interact";
		public const string KEY_BIND_OPEN_INPUT = "open-input";
		public const string KEY_BIND_PAUSE = "pause";
		public const string KEY_BIND_INVENTORY = "inventory";
		public const string KEY_BIND_HELP = "help";
		public const string KEY_BIND_VERB = "verbs";
		/* Unlcoks */
		public const string UNLOCKS_FONT = "font-unlocked";
		/// <summary>
		/// These strings differ from the unlocks-file keys in GameUnlocksUtility: UNLOCKS_FONT is
		/// "font-unlocked" here and "font-unlocks" there.
		/// </summary>
		public const string UNLOCKS_1979_MODE = "1979-mode-unlocked";

		/* Other */
		private const string SettingsDirectoryName = "Settings";
		/// <summary>
		/// SettingsSaveFilePath joins this file name to SettingsDirectoryPath with SeparatorChar.
		/// </summary>
		private const string SettingsFileName = "text_quest_settings.txt";

		/// <summary>
		/// Gets the settings directory path.
		/// </summary>
		/// <value>The settings directory path.</value>
		public static string SettingsDirectoryPath { get { return FileManager.PersistentDataPath + SettingsDirectoryName; } }


		/// <summary>
		/// Gets the settings save file path.
		/// </summary>
		/// <value>The settings save file path.</value>
		public static string SettingsSaveFilePath {
			// Reading the path creates the directory if it is absent, so callers can write at
			// once; the directory part is PersistentDataPath plus "Settings", with no separator
			// added between them.
			get {

				if (!FileManager.DirectoryExists(SettingsDirectoryPath))
					FileManager.CreateDirectory(SettingsDirectoryPath);

				return SettingsDirectoryPath + FileManager.SeparatorChar + SettingsFileName;
			}
		}

		/// <summary>
		/// Gets the default settings.
		/// </summary>
		/// <value>The default settings.</value>
		public static JsonObject DefaultSettings {
			// A new object is built on each call, so a caller may change it without affecting
			// later defaults. Layout: { "audio": { "volume-master": 100, ... }, "display": {...},
			// "graphics": {...}, "game": {...}, "controls": {...} }; no unlocks section is
			// written.
			get {

				JsonObject settingsJsonObject = new JsonObject();
				JsonObject audioJsonObject = new JsonObject();
				JsonObject displayJsonObject = new JsonObject();
				JsonObject graphicsJsonObject = new JsonObject();
				JsonObject gameJsonObject = new JsonObject();
				JsonObject controlsJsonObject = new JsonObject();

				// Read once so that the refresh rate, width and height all come from the same
				// resolution.
				Resolution highestRes = ScreenExtensions.HighestResolution;

				/* Build audio settings */
				audioJsonObject.Add(AUDIO_VOLUME_MASTER, new JsonNumber(100f));
				// Each of the four volume keys starts at 100.
				audioJsonObject.Add(AUDIO_VOLUME_AMBIENCE, new JsonNumber(100f));
				audioJsonObject.Add(AUDIO_VOLUME_MUSIC, new JsonNumber(100f));
				audioJsonObject.Add(AUDIO_VOLUME_SFX, new JsonNumber(100f));

				/* Build display setttings */
				displayJsonObject.Add(VIDEO_FRAME_RATE, new JsonNumber(60));
				displayJsonObject.Add(VIDEO_REFRESH_RATE, new JsonNumber(highestRes.refreshRate));
				displayJsonObject.Add(VIDEO_RESOLUTION_WIDTH, new JsonNumber(highestRes.width));
				displayJsonObject.Add(VIDEO_RESOLUTION_HEIGHT, new JsonNumber(highestRes.height));
				displayJsonObject.Add(VIDEO_FULL_SCREEN, new JsonBool(true));
				// V-sync is stored as the number 0, while full-screen is stored as a bool.
				displayJsonObject.Add(VIDEO_V_SYNC, new JsonNumber(0));

				/* Build graphics settings */
				graphicsJsonObject.Add(GRAPHICS_ANTI_ALIASING_TYPE, new JsonString("None"));
				// The anti-aliasing type is a string, "None" by default, while its amount is
				// numeric.
				graphicsJsonObject.Add(GRAPHICS_ANTI_ALIASING_AMOUNT, new JsonNumber(0));
				graphicsJsonObject.Add(GRAPHICS_SHADOW_DISTANCE, new JsonNumber(50));
				graphicsJsonObject.Add(GRAPHICS_TEX_QUALITY, new JsonNumber(0));
				graphicsJsonObject.Add(GRAPHICS_TEX_RES, new JsonNumber(10));
				graphicsJsonObject.Add(GRAPHICS_ANISO, new JsonNumber(16));

				/* Build gameplay settings */
				gameJsonObject.Add(GAME_TOGGLE_RUN, new JsonBool(false));
				gameJsonObject.Add(GAME_TOGGLE_CROUCH, new JsonBool(true));
				gameJsonObject.Add(GAME_SHOW_WORD_HINTS, new JsonBool(true));
				gameJsonObject.Add(GAME_FOV, new JsonNumber(90f));

				/* Build controls save data */
				controlsJsonObject.Add(CONTROLS_MOUSE_X_SENS, new JsonNumber(1.0f));
				controlsJsonObject.Add(CONTROLS_MOUSE_Y_SENS, new JsonNumber(1.0f));
				controlsJsonObject.Add(CONTROLS_INVERT_MOUSE_X, new JsonBool(false));
				controlsJsonObject.Add(CONTROLS_INVERT_MOUSE_Y, new JsonBool(false));
				// Bindings are stored as KeyCode enum names, so KeyCode.W becomes "W" and
				// KeyCode.Return becomes "Return".
				controlsJsonObject.Add(KEY_BIND_MOVE_FORWARD, new JsonString(KeyCode.W.ToString()));
				controlsJsonObject.Add(KEY_BIND_MOVE_BACKWARD, new JsonString(KeyCode.S.ToString()));
				controlsJsonObject.Add(KEY_BIND_MOVE_LEFT, new JsonString(KeyCode.A.ToString()));
				controlsJsonObject.Add(KEY_BIND_MOVE_RIGHT, new JsonString(KeyCode.D.ToString()));
				controlsJsonObject.Add(KEY_BIND_SPRINT, new JsonString(KeyCode.LeftShift.ToString()));
				controlsJsonObject.Add(KEY_BIND_JUMP, new JsonString(KeyCode.Space.ToString()));
				controlsJsonObject.Add(KEY_BIND_CROUCH, new JsonString(KeyCode.LeftControl.ToString()));
				controlsJsonObject.Add(KEY_BIND_INTERACT, new JsonString(KeyCode.E.ToString()));
				controlsJsonObject.Add(KEY_BIND_INVENTORY, new JsonString(KeyCode.I.ToString()));
				controlsJsonObject.Add(KEY_BIND_HELP, new JsonString(KeyCode.H.ToString()));
				controlsJsonObject.Add(KEY_BIND_VERB, new JsonString(KeyCode.V.ToString()));
				controlsJsonObject.Add(KEY_BIND_OPEN_INPUT, new JsonString(KeyCode.Return.ToString()));
				controlsJsonObject.Add(KEY_BIND_PAUSE, new JsonString(KeyCode.Escape.ToString()));

				/* Build root settings file */
				settingsJsonObject.Add(SETTINGS_AUDIO, audioJsonObject);
				// Each section is added as a nested object keyed by its SETTINGS_ constant.
				settingsJsonObject.Add(SETTINGS_DISPLAY, displayJsonObject);
				settingsJsonObject.Add(SETTINGS_GRAPHICS, graphicsJsonObject);
				settingsJsonObject.Add(SETTINGS_GAME, gameJsonObject);
				settingsJsonObject.Add(SETTINGS_CONTROLS, controlsJsonObject);

				return settingsJsonObject;
			}
		}

		/// <summary>
		/// The refresh rates seen in the supported resolutions.
		/// </summary>
		private static int[] refreshRates = new int[0];

		/// <summary>
		/// Gets the supported refresh rates.
		/// </summary>
		/// <value>The supported refresh rates.</value>
		public static int[] SupportedRefreshRates
		{
			get {
				// An empty array marks the cache as unfilled, so if Screen.resolutions is empty
				// the scan repeats on every read.
				if (refreshRates.Length == 0) {

					List<int> rates = new List<int>();
					Resolution[] supportedResolutions = Screen.resolutions;

					for (int i = 0; i < supportedResolutions.Length; i++) {
						// Keeps the first occurrence of each rate in resolution order; for
						// example, rates 60, 60, 144 give [60, 144].
						if (!rates.Contains(supportedResolutions[i].refreshRate))
							rates.Add(supportedResolutions[i].refreshRate);
					}

					// The cached array itself is returned, so a caller that writes into it changes
					// what later reads see.
					refreshRates = rates.ToArray();
				}

				return refreshRates;
			}
		}


		/// <summary>
		/// Gets the corresponding key for the given setting type.
		/// </summary>
		/// <returns>The type.</returns>
		/// <param name="type">Type.</param>
		public static string GetType(SettingsType type) {

			// None, and any byte value without a case, leave the key as string.Empty.
			string key = string.Empty;

			switch (type) {
			case SettingsType.Audio:
				key = SETTINGS_AUDIO;
				break;
			case SettingsType.Display:
				key = SETTINGS_DISPLAY;
				break;
			case SettingsType.Graphics:
				key = SETTINGS_GRAPHICS;
				break;
			case SettingsType.Game:
				key = SETTINGS_GAME;
				break;
			case SettingsType.Unlocks:
				key = SETTINGS_UNLOCKS;
				break;
			case SettingsType.Keys:
				key = SETTINGS_CONTROLS;
				break;
			}

			return key;
		}

		/// <summary>
		/// Gets the corresponding key for the given setting.
		/// </summary>
		/// <returns>The key.</returns>
		/// <param name="id">Identifier.</param>
		public static string GetKey(SettingsId id) {

			// Returns only the key within a section, with no section prefix, and None or an
			// unlisted value gives string.Empty. Example: GraphicsAniso gives "aniso-level".
			string key = string.Empty;

			switch (id) {
			case SettingsId.AudioVolumeMaster:
				key = AUDIO_VOLUME_MASTER;
				break;
			case SettingsId.AudioVolumeMusic:
				key = AUDIO_VOLUME_MUSIC;
				break;
			case SettingsId.AudioVolumeAmbience:
				key = AUDIO_VOLUME_AMBIENCE;
				break;
			case SettingsId.AudioVolumeSfx:
				key = AUDIO_VOLUME_SFX;
				break;
			case SettingsId.DisplayFrameRate:
				key = VIDEO_FRAME_RATE;
				break;
			case SettingsId.DisplayFullScreen:
				key = VIDEO_FULL_SCREEN;
				break;
			case SettingsId.DisplayRefresh:
				key = VIDEO_REFRESH_RATE;
				break;
			case SettingsId.DisplayResHeight:
				key = VIDEO_RESOLUTION_HEIGHT;
				break;
			case SettingsId.DisplayResWidth:
				key = VIDEO_RESOLUTION_WIDTH;
				break;
			case SettingsId.DisplayVSync:
				key = VIDEO_V_SYNC;
				break;
			case SettingsId.GraphicsAaType:
				key = GRAPHICS_ANTI_ALIASING_TYPE;
				break;
			case SettingsId.GraphicsAaAmount:
				key = GRAPHICS_ANTI_ALIASING_AMOUNT;
				break;
			case SettingsId.GraphicsAniso:
				key = GRAPHICS_ANISO;
				break;
			case SettingsId.GraphicsShadowDist:
				key = GRAPHICS_SHADOW_DISTANCE;
				break;
			case SettingsId.GraphicsTexQuality:
				key = GRAPHICS_TEX_QUALITY;
				break;
			case SettingsId.GraphicsTexRes:
				key = GRAPHICS_TEX_RES;
				break;
			case SettingsId.GameToggleRun:
				key = GAME_TOGGLE_RUN;
				break;
			case SettingsId.GameToggleCrouch:
				key = GAME_TOGGLE_CROUCH;
				break;
			case SettingsId.GameShowWordHints:
				key = GAME_SHOW_WORD_HINTS;
				break;
			case SettingsId.GameFOV:
				key = GAME_FOV;
				break;
			case SettingsId.ControlsMouseXSense:
				key = CONTROLS_MOUSE_X_SENS;
				break;
			case SettingsId.ControlsMouseYSense:
				key = CONTROLS_MOUSE_Y_SENS;
				break;
			// This id and GameToggleCrouch give the same key, so both name one stored value.
			case SettingsId.ControlsToggleCrouch:
				key = GAME_TOGGLE_CROUCH;
				break;
			case SettingsId.ControlsInvertMouseX:
				key = CONTROLS_INVERT_MOUSE_X;
				break;
			case SettingsId.ControlsInvertMouseY:
				key = CONTROLS_INVERT_MOUSE_Y;
				break;
			// Like ControlsToggleCrouch, this id shares its key with a game setting, here GameFOV.
			case SettingsId.ControlsFov:
				key = GAME_FOV;
				break;
			case SettingsId.KeyBindMoveForward:
				key = KEY_BIND_MOVE_FORWARD;
				break;
			case SettingsId.KeyBindMoveBackward:
				key = KEY_BIND_MOVE_BACKWARD;
				break;
			case SettingsId.KeyBindMoveLeft:
				key = KEY_BIND_MOVE_LEFT;
				break;
			case SettingsId.KeyBindMoveRight:
				key = KEY_BIND_MOVE_RIGHT;
				break;
			case SettingsId.KeyBindSprint:
				key = KEY_BIND_SPRINT;
				break;
			case SettingsId.KeyBindJump:
				key = KEY_BIND_JUMP;
				break;
			case SettingsId.KeyBindCrouch:
				key = KEY_BIND_CROUCH;
				break;
			case SettingsId.KeyBindInteract:
				key = KEY_BIND_INTERACT;
				break;
			case SettingsId.KeyBindOpenInput:
				key = KEY_BIND_OPEN_INPUT;
				break;
			case SettingsId.KeyBindPause:
				key = KEY_BIND_PAUSE;
				break;
			case SettingsId.KeyBindInventory:
				key = KEY_BIND_INVENTORY;
				break;
			case SettingsId.KeyBindHelp:
				key = KEY_BIND_HELP;
				break;
			case SettingsId.KeyBindVerbs:
				key = KEY_BIND_VERB;
				break;
			// The unlock ids map to this class's unlock keys, which DefaultSettings does not
			// write.
			case SettingsId.UnlocksFont:
				key = UNLOCKS_FONT;
				break;
			case SettingsId.UnlocksClassicMode:
				key = UNLOCKS_1979_MODE;
				break;
			}
			
			return key;
		}
	}
}
