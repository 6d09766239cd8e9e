// Plain stand-in for the Unity engine: Application, PlayerPrefs and Resources. The data folder comes
// from the GAME_DATA_DIR environment variable (default ~/.local/share/game-data); Resources is a
// registry that the game's own prefab code fills.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum RuntimePlatform { WindowsPlayer = 2, OSXPlayer = 1, LinuxPlayer = 13 }

	public static class Application
	{
		static string Root
		{
			get
			{
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-data");
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static string persistentDataPath { get { return Root; } }
		public static string dataPath { get { string d = Path.Combine(Root, "Data"); Directory.CreateDirectory(d); return d; } }
		/// <summary>
		/// Fixed values here, where Unity reads the product name, company name and version from the
		/// player settings.
		/// </summary>
		public static string productName { get { return "Game"; } }
		public static string companyName { get { return string.Empty; } }
		public static string version { get { return "1.0"; } }
		/// <summary>
		/// Always true and false here, where Unity reports whether the game is running and whether
		/// it runs in the editor.
		/// </summary>
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		/// <summary>Stand-in only: set once Quit has been called; the host ends its loop on it.</summary>
		public static bool isQuitting { get; internal set; }

		public static void Quit()
		{
			if (isQuitting) return;
			isQuitting = true;
			EngineHost.SendToAll("OnApplicationQuit");
		}

		/// <summary>
		/// Only logs the address, where Unity opens it with the system's default handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
	}

	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int tab = line.IndexOf('\t');
						if (tab > 0) values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static string GetString(string key) { return GetString(key, string.Empty); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
		/// <summary>
		/// Every set or delete rewrites the whole file at once, where Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetString(string key, string value) { Values[key] = value; Save(); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out string v) && float.TryParse(v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float f) ? f : defaultValue; }
		public static void SetFloat(string key, float value) { SetString(key, value.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
		public static void DeleteKey(string key) { Values.Remove(key); Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }

		public static void Save()
		{
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
		}

		internal static void Forget() { values = null; }
	}

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		/// <summary>Stand-in only: objects made inside this scope are assets (prefabs): in no scene, sent no messages.</summary>
		public static IDisposable AssetScope() { return EngineHost.AssetScope(); }

		/// <summary>Stand-in only: what the engine would find under a Resources folder at this path.</summary>
		public static void Register(string path, Object asset) { assets[path] = asset; }

		public static Object Load(string path) { return assets.TryGetValue(path, out Object o) ? o : null; }
		public static Object Load(string path, Type systemTypeInstance) { return Convert(Load(path), systemTypeInstance); }
		public static T Load<T>(string path) where T : Object { return (T)Convert(Load(path), typeof(T)); }
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string prefix = path.TrimEnd('/');
			return assets.Where(p => prefix.Length == 0 || p.Key.StartsWith(prefix + "/", StringComparison.OrdinalIgnoreCase))
				.Select(p => Convert(p.Value, typeof(T))).OfType<T>().ToArray();
		}

		static Object Convert(Object o, Type type)
		{
			if (o == null || type.IsInstanceOfType(o)) return o;
			if (o is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		/// <summary>
		/// Frees nothing and comes back already done.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }
	}
}
