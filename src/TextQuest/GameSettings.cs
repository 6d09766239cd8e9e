/*
 * Holds the game's audio, display and graphics options in one scene component reached through the
 * static Instance, plus a JSON tree of further settings keyed by SettingsUtility ids. On Start it
 * reads the save file, clamps values into the typed fields, lays the file over the defaults in the
 * JSON tree, applies everything to Unity's screen, quality and mixer, then writes the file back.
 * Each static property setter stores its value and at once reapplies its whole group, then raises
 * that group's event for listeners. The generic Get/Set methods work on the JSON tree, and Save
 * merges that tree with the display and graphics fields.
 */
using FendaTo.Common;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Experimental.Rendering;
using UnityEngine.Internal;
using UnityEngine.Rendering;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Loading happens only through Start, so anything read before this component's first frame
    /// sees the field initializers below, not the saved values.
    /// </summary>
    public class GameSettings : MonoBehaviour
    {
        // Settings Update Event.
        public delegate void SettingsEvent();
		/// <summary>
		/// Each event starts with an empty delegate, so the Refresh methods can invoke it with no
		/// null check even when nothing has subscribed.
		/// </summary>
		public static event SettingsEvent OnAudioUpdate = delegate { };
		public static event SettingsEvent OnDisplayUpdate = delegate { };
		public static event SettingsEvent OnGraphicsUpdate = delegate { };

        /// <summary>
        /// Set in the inspector; the four name fields below must match parameters exposed on this
        /// mixer, since RefreshAudioSettings addresses them by these strings.
        /// </summary>
        public AudioMixer mixer = null;
        public string masterVolumeParam = "MasterVolume";
        public string ambienceVolumeParam = "AmbienceVolume";
        public string musicVolumeParam = "MusicVolume";
        public string sfxVolumeParam = "SfxVolume";

		/// <summary>
		/// These initializers hold only until Load runs; Load replaces every one of these fields
		/// with a file value or its own default, which can differ (aniso-level falls back to 16
		/// there, not 0).
		/// </summary>
		private int vsync = 0;
		private float audioMaster = 1f;
		private float audioAmbience = 1f;
		private float audioMusic = 1f;
		private float audioSfx = 1f;

		private int frameRate = 60;
        private bool fullscreen = true;
        private int displayResWidth = 1920;
        private int displayResHeight = 1080;
        private int displayRefresh = 60;

		private AntiAliasingType antiAliasingType = AntiAliasingType.None;
        private float antiAliasingAmount = 1f;
        private float shadowDistance = 50f;

        private FilterMode textureFiltering = FilterMode.Bilinear;
        private int anisoFiltering = 0;

        private SubstanceTextureSize textureResolution = SubstanceTextureSize.Medium_1024;

		/// <summary>
		/// The generic JSON store that the Get and Set methods use; it is separate from the typed
		/// fields above, so setting a typed property does not change it.
		/// </summary>
		private JsonObject settingsInfo = null;

		private static GameSettings instance = null;
		public static GameSettings Instance {
			get {
				// Unity's overloaded bool check treats a destroyed component as missing, so once
				// the cached one is destroyed the next access looks it up again instead of
				// returning the dead object.
				if (!instance) {
					// Search GameObject.
                    instance = FindObjectOfType<GameSettings>();
					// If there is not, create GameObject.
					if (!instance) {
						// Global.Get is the fallback when FindObjectOfType finds no GameSettings,
						// and its result is cached in instance like a found one.
						instance = Global.Get<GameSettings>();
					}
				}
				return instance;
			}
		}

		/// <summary>
		/// This lazily falls back to SettingsUtility.DefaultSettings. Load lays the file's sections
		/// over the defaults here, and Save writes it beside the display and graphics fields.
		/// </summary>
		private static JsonObject SettingsInfo {
			get {
				// Every static accessor goes through Instance, so the first touch of SettingsInfo
				// may also locate or create the component.
				if (Instance.settingsInfo == null) {
					Instance.settingsInfo = SettingsUtility.DefaultSettings;
				}
				return Instance.settingsInfo;
			}
			set {
				Instance.settingsInfo = value;
			}
		}

        #region ===== Getter / Setter =====
        /// <summary>
        /// Every audio setter reapplies all four volumes, because RefreshAudioSettings pushes the
        /// whole group to the mixer; values are not clamped here as in Load, so 1.5 becomes about
        /// +3.5 dB.
        /// </summary>
        public static float AudioMaster {
            get { return Instance.audioMaster; }
            set {
                Instance.audioMaster = value;
                RefreshAudioSettings();
            }
        }

        public static float AudioAmbience {
            get { return Instance.audioAmbience; }
            set {
                Instance.audioAmbience = value;
                RefreshAudioSettings();
            }
        }

        public static float AudioMusic {
            get { return Instance.audioMusic; }
            set {
                Instance.audioMusic = value;
                RefreshAudioSettings();
            }
        }

        public static float AudioSFX {
            get { return Instance.audioSfx; }
            set {
                Instance.audioSfx = value;
                RefreshAudioSettings();
            }
        }

        /// <summary>
        /// The 30 floor in Load applies only to values read from the file; a value set here,
        /// including -1, goes straight to Application.targetFrameRate.
        /// </summary>
        public static int FrameRate {
            get { return Instance.frameRate; }
            set {
                Instance.frameRate = value;
                RefreshDisplaySettings();
            }
        }

        /// <summary>
        /// Passed to QualitySettings.vSyncCount unchanged; only Load clamps it to 0..2.
        /// </summary>
        public static int Vsync {
            get { return Instance.vsync; }
            set {
                Instance.vsync = value;
                RefreshDisplaySettings();
            }
        }

        public static bool Fullscreen {
            get { return Instance.fullscreen; }
            set {
                Instance.fullscreen = value;
                RefreshDisplaySettings();
            }
        }

        /// <summary>
        /// Each display setter calls Screen.SetResolution, so with 1920x1080 current, setting width
        /// to 1280 first applies 1280x1080, and only setting height afterwards reaches 1280x720.
        /// </summary>
        public static int DisplayResolutionWidth {
            get { return Instance.displayResWidth; }
            set {
                Instance.displayResWidth = value;
                RefreshDisplaySettings();
            }
        }

        public static int DisplayResolutionHeight {
            get { return Instance.displayResHeight; }
            set {
                Instance.displayResHeight = value;
                RefreshDisplaySettings();
            }
        }

        public static int DisplayRefresh {
            get { return Instance.displayRefresh; }
            set {
                Instance.displayRefresh = value;
                RefreshDisplaySettings();
            }
        }

        /// <summary>
        /// Graphics setters rerun RefreshGraphicsSettings, which also resets shadow distance,
        /// anisotropic limits and the Substance texture size, then raises OnGraphicsUpdate.
        /// </summary>
        public static AntiAliasingType AntiAliasingType {
            get { return Instance.antiAliasingType; }
            set {
                Instance.antiAliasingType = value;
                RefreshGraphicsSettings();
            }
        }

        public static float AntiAliasingAmount {
            get { return Instance.antiAliasingAmount; }
            set {
                Instance.antiAliasingAmount = value;
                RefreshGraphicsSettings();
            }
        }

        public static float ShadowDistance {
            get { return Instance.shadowDistance; }
            set {
                Instance.shadowDistance = value;
                RefreshGraphicsSettings();
            }
        }

        public static FilterMode TextureFiltering {
            get { return Instance.textureFiltering; }
            set {
                Instance.textureFiltering = value;
                RefreshGraphicsSettings();
            }
        }

        public static int AnisoFiltering {
            get { return Instance.anisoFiltering; }
            set {
                Instance.anisoFiltering = value;
                RefreshGraphicsSettings();
            }
        }

        /// <summary>
        /// Stored as the enum and handed on as its byte value in RefreshGraphicsSettings; Load
        /// builds it from an int clamped to 9..12, and Save writes it back as that int.
        /// </summary>
        public static SubstanceTextureSize TextureResolution {
            get { return Instance.textureResolution; }
            set {
                Instance.textureResolution = value;
                RefreshGraphicsSettings();
            }
        }
        #endregion


        // 汎用的な設定の取得と格納.

        public static int GetInt(
            SettingsUtility.SettingsId  id,
            int                         defaultValue    = 0,
            SettingsUtility.SettingsType    type        = default(SettingsUtility.SettingsType))
        {
            // The default SettingsType means the key lives at the top level of SettingsInfo; any
            // other type selects a nested object named by SettingsUtility.GetType.
            if (type == default(SettingsUtility.SettingsType)) {
                return SettingsInfo.GetIntValue(SettingsUtility.GetKey(id), defaultValue);
            }

            // When that section is missing, the empty fallback object lacks the key too, so
            // defaultValue is returned; the four Get methods share this shape and differ only in
            // the typed read.
            return SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject()).GetIntValue(
                SettingsUtility.GetKey(id), defaultValue);
        }

		public static float GetFloat(
            SettingsUtility.SettingsId id,
            float                      defaultValue = 0f,
			SettingsUtility.SettingsType   type     = default(SettingsUtility.SettingsType))
		{
            if (type == default(SettingsUtility.SettingsType)) {
                return SettingsInfo.GetFloatValue(SettingsUtility.GetKey(id), defaultValue);
            }

            return SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject()).GetFloatValue(
                SettingsUtility.GetKey(id), defaultValue);
		}

        public static bool GetBool(
            SettingsUtility.SettingsId  id,
            bool                        defaultValue    = false,
            SettingsUtility.SettingsType    type        = default(SettingsUtility.SettingsType))
        {
            if (type == default(SettingsUtility.SettingsType)) {
                return SettingsInfo.GetBoolValue(SettingsUtility.GetKey(id), defaultValue);
            }

            return SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject()).GetBoolValue(
                SettingsUtility.GetKey(id), defaultValue);
        }

        public static string GetString(
            SettingsUtility.SettingsId    id,
            string                        defaultValue  = "",
            SettingsUtility.SettingsType  type          = default(SettingsUtility.SettingsType))
        {
            if (type == default(SettingsUtility.SettingsType)) {
                return SettingsInfo.GetStringValue(SettingsUtility.GetKey(id), defaultValue);
            }

            return SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject()).GetStringValue(
                SettingsUtility.GetKey(id), defaultValue);
        }

        public static void SetInt(
            SettingsUtility.SettingsId      id,
            int                             value,
            SettingsUtility.SettingsType    type    = default(SettingsUtility.SettingsType))
        {
            // Ints go through SetFloat and are stored as a JsonNumber, the same as floats, and
            // GetInt reads them back from that number.
            SetFloat(id, value.ToFloat(), type);
        }

        public static void SetFloat(
            SettingsUtility.SettingsId  id,
            float                       value,
            SettingsUtility.SettingsType    type    = default(SettingsUtility.SettingsType))
        {
            if (type == default(SettingsUtility.SettingsType)) {
                SettingsInfo.SetValue(SettingsUtility.GetKey(id), new JsonNumber(value));
            } else {
                // The nested object is fetched (a missing one is added), changed and then written
                // back under its type key.
                JsonObject typeInfo = SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject());
                typeInfo.SetValue(SettingsUtility.GetKey(id), new JsonNumber(value));
                SettingsInfo.SetValue(SettingsUtility.GetType(type), typeInfo);
            }
        }

        public static void SetBool(
            SettingsUtility.SettingsId      id,
            bool                            value,
            SettingsUtility.SettingsType    type    = default(SettingsUtility.SettingsType))
        {
            if (type == default(SettingsUtility.SettingsType)) {
                SettingsInfo.SetValue(SettingsUtility.GetKey(id), new JsonBool(value));
            } else {
                JsonObject typeInfo = SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject());
                typeInfo.SetValue(SettingsUtility.GetKey(id), new JsonBool(value));
                SettingsInfo.SetValue(SettingsUtility.GetType(type), typeInfo);
            }
        }

        public static void SetString(
            SettingsUtility.SettingsId      id,
            string                          value,
            SettingsUtility.SettingsType    type    = default(SettingsUtility.SettingsType))
        {
            if (type == default(SettingsUtility.SettingsType)) {
                SettingsInfo.SetValue(SettingsUtility.GetKey(id), new JsonString(value));
            } else {
                JsonObject typeInfo = SettingsInfo.GetObject(SettingsUtility.GetType(type), new JsonObject());
                typeInfo.SetValue(SettingsUtility.GetKey(id), new JsonString(value));
                SettingsInfo.SetValue(SettingsUtility.GetType(type), typeInfo);
            }
        }


        /// <summary>
        /// Display is applied first, then graphics, then audio; each step raises its own event, so
        /// a display listener runs before graphics and audio have been reapplied.
        /// </summary>
        public static void RefreshSettings() {
            RefreshDisplaySettings();
            RefreshGraphicsSettings();
            RefreshAudioSettings();
        }

        public static void RefreshDisplaySettings() {
            Screen.SetResolution(DisplayResolutionWidth, DisplayResolutionHeight, Fullscreen);
            Application.targetFrameRate = FrameRate;

            QualitySettings.vSyncCount = Vsync;
            // Runs after the resolution, frame-rate and vsync changes, and OnDisplayUpdate fires
            // only once all of them are done.
            FendaTo.Common.UI.SetReferenceResolution(ScreenExtensions.ScreenAspectRatio);

			OnDisplayUpdate();
		}

        public static void RefreshGraphicsSettings() {
            QualitySettings.shadowDistance = ShadowDistance;
            // Giving the same value as minimum and maximum pins the global anisotropic level to
            // it; Load keeps that value within 0..16.
            Texture.SetGlobalAnisotropicFilteringLimits(AnisoFiltering, AnisoFiltering);

            switch (AntiAliasingType) {
                case AntiAliasingType.FXAA:
                    break;
                case AntiAliasingType.MSAA:
                    break;
                case AntiAliasingType.SSAA:
                    break;
                case AntiAliasingType.TAA:
                    break;
            }

            // SubstanceManager is reached through Global.Get, and the enum is narrowed to a byte
            // for TextureSizeValue.
            Global.Get<SubstanceManager>().TextureSizeValue = (byte)TextureResolution;

			OnGraphicsUpdate();
		}

        public static void RefreshAudioSettings() {
            // A mixer must be assigned before any audio refresh or audio setter runs. The 0..1
            // volume is passed in decibels: 1 is 0 dB and 0 is -80 dB.
            Instance.mixer.SetFloat(Instance.masterVolumeParam, Mathf.Log10(Mathf.Max(AudioMaster, 0.0001f)) * 20f);
            // Each channel uses the same conversion as the master line: 0.5 becomes 20 ×
            // log10(0.5), about -6 dB, and the 0.0001 floor keeps Log10 off zero, where it would
            // give negative infinity.
            Instance.mixer.SetFloat(Instance.ambienceVolumeParam, Mathf.Log10(Mathf.Max(AudioAmbience, 0.0001f)) * 20f);
            Instance.mixer.SetFloat(Instance.musicVolumeParam, Mathf.Log10(Mathf.Max(AudioMusic, 0.0001f)) * 20f);
            Instance.mixer.SetFloat(Instance.sfxVolumeParam, Mathf.Log10(Mathf.Max(AudioSFX, 0.0001f)) * 20f);

			OnAudioUpdate();
		}
        /// <summary>
        /// Public entry to Save; writes the current fields and SettingsInfo to disk but applies
        /// nothing to Unity.
        /// </summary>
        public static void SaveSettings() {
            Instance.Save();
        }

        /// <summary>
        /// The JSON store is rebuilt first, then the typed fields are read from the same parsed
        /// file, and RefreshSettings applies them at the end, so the mixer must already be assigned
        /// when Start runs.
        /// </summary>
        private void Load() {
			JsonObject loadedInfo = new JsonObject();

			// With no file, loadedInfo stays empty, so every read below takes its default and the
			// overlay loop adds nothing.
			if (FileManager.FileExists(SettingsUtility.SettingsSaveFilePath))
			{
                var settingsText = FileManager.ReadFile(SettingsUtility.SettingsSaveFilePath);
                loadedInfo = JsonParser.Parse(settingsText);
			}

            // Every section of the file is laid over the defaults, before the reads below add
            // their own defaults to loadedInfo.
            JsonObject settings = SettingsUtility.DefaultSettings;
            foreach (string section in loadedInfo.Names) {
                foreach (KeyValuePair<JsonString, JsonValue> pair in loadedInfo.GetObject(section).NameValuePairs) {
                    settings.GetObject(section, new JsonObject()).SetValue(pair.Key.Value, pair.Value);
                }
            }
            settingsInfo = settings;

            // For Audio.
            var audioInfo = loadedInfo.GetObject("audio", new JsonObject());
            // Volumes are clamped to 0..1, so a saved 1.5 loads as 1 and a negative value loads as
            // 0. These same values reach the mixer, in decibels, in RefreshAudioSettings.
            audioMaster = Mathf.Clamp01(audioInfo.GetFloatValue("volume-master", 1f));
            audioAmbience = Mathf.Clamp01(audioInfo.GetFloatValue("volume-ambience", 1f));
            audioMusic = Mathf.Clamp01(audioInfo.GetFloatValue("volume-music", 1f));
            audioSfx = Mathf.Clamp01(audioInfo.GetFloatValue("volume-sfx", 1f));

            // For Display.
            var displayInfo = loadedInfo.GetObject("display", new JsonObject());
            // Frame rate has only a floor of 30 and no upper bound. A saved 20 loads as 30, a saved
            // 144 stays 144, and -1 (unlimited) stays -1.
            frameRate = displayInfo.GetIntValue("fps", 60) == -1 ? -1 : Mathf.Max(displayInfo.GetIntValue("fps", 60), 30);
            // A saved 4 loads as 2 and a saved -1 as 0.
            vsync = Mathf.Clamp(displayInfo.GetIntValue("vsync", 0), 0, 2);
            fullscreen = displayInfo.GetBoolValue("full-screen", true);
            // Width and height have no clamp, so whatever the file holds goes on to
            // Screen.SetResolution through RefreshSettings.
            displayResWidth = displayInfo.GetIntValue("resolution-width", ScreenExtensions.HighDefinitionResolution.width);
            displayResHeight = displayInfo.GetIntValue("resolution-height", ScreenExtensions.HighDefinitionResolution.height);
            displayRefresh = displayInfo.GetIntValue("refresh-rate", ScreenExtensions.HighestResolution.refreshRate);

            // For Graphics.
            var graphicsInfo = loadedInfo.GetObject("graphics", new JsonObject());
			// Enum fields are saved by name with ToString and read back with ToEnum, so Save and
			// Load must use the same form for these keys.
			antiAliasingType = graphicsInfo.GetStringValue("anti-aliasing-type", AntiAliasingType.None.ToString()).ToEnum<AntiAliasingType>();
            antiAliasingAmount = graphicsInfo.GetFloatValue("anti-aliasing-amount", 1f);
            // Only a floor applies: a saved 5 loads as 10, while 200 stays 200.
            shadowDistance = Mathf.Max(graphicsInfo.GetFloatValue("shadow-distance", 50f), 10f);
            textureFiltering = graphicsInfo.GetStringValue("texture-filtering", FilterMode.Bilinear.ToString()).ToEnum<FilterMode>();
            // A saved 32 loads as 16, and a missing key gives 16.
            anisoFiltering = Mathf.Clamp(graphicsInfo.GetIntValue("aniso-level", 16), 0, 16);
            // Clamped before the cast, so a saved 8 loads as 9, a saved 15 as 12, and a missing
            // key gives 10.
            textureResolution = (SubstanceTextureSize)(byte)Mathf.Clamp(graphicsInfo.GetIntValue("texture-resolution", 10), 9, 12);
            RefreshSettings();
        }

		private void Save()
		{
			// Built fresh on each save: display and graphics come from the typed fields, then each
			// section of SettingsInfo is copied key by key with Add into the section of the same
			// name.
			JsonObject saveObject  = new JsonObject();
            JsonObject displayInfo = new JsonObject();
            JsonObject graphicsInfo = new JsonObject();

            displayInfo.Add("fps", frameRate);
            displayInfo.Add("vsync", vsync);
            displayInfo.Add("full-screen", fullscreen);
            displayInfo.Add("resolution-width", displayResWidth);
            displayInfo.Add("resolution-height", displayResHeight);
            displayInfo.Add("refresh-rate", displayRefresh);

            graphicsInfo.Add("anti-aliasing-type", antiAliasingType.ToString());
			graphicsInfo.Add("anti-aliasing-amount", antiAliasingAmount);
			graphicsInfo.Add("shadow-distance", shadowDistance);
			graphicsInfo.Add("texture-filtering", textureFiltering.ToString());
            graphicsInfo.Add("aniso-level", anisoFiltering);
			graphicsInfo.Add("texture-resolution", (int)textureResolution);

            saveObject.Add("display", displayInfo);
            saveObject.Add("graphics", graphicsInfo);
            // The rest comes from SettingsInfo: the audio volumes the audio view sets (0..100), the
            // game, controls and unlocks sections, and keys the fields above do not hold.
            foreach (string section in SettingsInfo.Names) {
                foreach (KeyValuePair<JsonString, JsonValue> pair in SettingsInfo.GetObject(section).NameValuePairs) {
                    saveObject.GetObject(section, new JsonObject()).Add(pair.Key.Value, pair.Value);
                }
            }

            // The directory is made first, since WriteFile is given only the file path.
            if (!FileManager.DirectoryExists(SettingsUtility.SettingsDirectoryPath)) {
                FileManager.CreateDirectory(SettingsUtility.SettingsDirectoryPath);
            }

            FileManager.WriteFile(saveObject.ToFormattedString(), SettingsUtility.SettingsSaveFilePath);
		}

        /// <summary>
        /// Load runs before Save, so when no file exists yet, this first Save writes one built
        /// entirely from the defaults.
        /// </summary>
        private void Start() {
            Load();
            Save();
        }
    }
}
