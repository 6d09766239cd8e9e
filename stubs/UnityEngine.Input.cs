// Plain stand-in for the Unity engine: Input and KeyCode. The host (or a test) sets keys, axes and
// typed text for the next frame; the game's code reads them as it would from the keyboard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a fake keyboard and mouse state that advances in frames. PressKey, ReleaseKey, TapKey
	/// and TypeText queue changes, and BeginFrame moves them into held, down, up and inputString.
	/// EndFrame then clears the one-frame sets and turns taps into releases for the next
	/// BeginFrame. Mouse buttons are read as KeyCode.Mouse0 plus the button index.
	/// </summary>
	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Clear = 12,
		Return = 13,
		Pause = 19,
		Escape = 27,
		Space = 32,
		Exclaim = 33,
		DoubleQuote = 34,
		Hash = 35,
		Dollar = 36,
		Percent = 37,
		Ampersand = 38,
		Quote = 39,
		LeftParen = 40,
		RightParen = 41,
		Asterisk = 42,
		Plus = 43,
		Comma = 44,
		Minus = 45,
		Period = 46,
		Slash = 47,
		Alpha0 = 48,
		Alpha1 = 49,
		Alpha2 = 50,
		Alpha3 = 51,
		Alpha4 = 52,
		Alpha5 = 53,
		Alpha6 = 54,
		Alpha7 = 55,
		Alpha8 = 56,
		Alpha9 = 57,
		Colon = 58,
		Semicolon = 59,
		Less = 60,
		Equals = 61,
		Greater = 62,
		Question = 63,
		At = 64,
		LeftBracket = 91,
		Backslash = 92,
		RightBracket = 93,
		Caret = 94,
		Underscore = 95,
		BackQuote = 96,
		A = 97,
		B = 98,
		C = 99,
		D = 100,
		E = 101,
		F = 102,
		G = 103,
		H = 104,
		I = 105,
		J = 106,
		K = 107,
		L = 108,
		M = 109,
		N = 110,
		O = 111,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		V = 118,
		W = 119,
		X = 120,
		Y = 121,
		Z = 122,
		LeftCurlyBracket = 123,
		Pipe = 124,
		RightCurlyBracket = 125,
		Tilde = 126,
		Delete = 127,
		Keypad0 = 256,
		Keypad1 = 257,
		Keypad2 = 258,
		Keypad3 = 259,
		Keypad4 = 260,
		Keypad5 = 261,
		Keypad6 = 262,
		Keypad7 = 263,
		Keypad8 = 264,
		Keypad9 = 265,
		KeypadPeriod = 266,
		KeypadDivide = 267,
		KeypadMultiply = 268,
		KeypadMinus = 269,
		KeypadPlus = 270,
		KeypadEnter = 271,
		KeypadEquals = 272,
		UpArrow = 273,
		DownArrow = 274,
		RightArrow = 275,
		LeftArrow = 276,
		Insert = 277,
		Home = 278,
		End = 279,
		PageUp = 280,
		PageDown = 281,
		F1 = 282,
		F2 = 283,
		F3 = 284,
		F4 = 285,
		F5 = 286,
		F6 = 287,
		F7 = 288,
		F8 = 289,
		F9 = 290,
		F10 = 291,
		F11 = 292,
		F12 = 293,
		F13 = 294,
		F14 = 295,
		F15 = 296,
		Numlock = 300,
		CapsLock = 301,
		ScrollLock = 302,
		RightShift = 303,
		LeftShift = 304,
		RightControl = 305,
		LeftControl = 306,
		RightAlt = 307,
		LeftAlt = 308,
		LeftCommand = 310,
		LeftWindows = 311,
		RightWindows = 312,
		AltGr = 313,
		Help = 315,
		Print = 316,
		SysReq = 317,
		Break = 318,
		Menu = 319,
		Mouse0 = 323,
		Mouse1 = 324,
		Mouse2 = 325,
		Mouse3 = 326,
		Mouse4 = 327,
		Mouse5 = 328,
		Mouse6 = 329
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> pendingPress = new HashSet<KeyCode>(), pendingRelease = new HashSet<KeyCode>(), tapped = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static string pendingText = string.Empty;

		public static string inputString { get; private set; } = string.Empty;
		public static Vector3 mousePosition { get; private set; }
		public static bool anyKey { get { return held.Count > 0; } }
		public static bool anyKeyDown { get { return down.Count > 0 || inputString.Length > 0; } }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetKey(string name) { return GetKey(KeyFromName(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(KeyFromName(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(KeyFromName(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

		/// <summary>The engine's default input axes: Horizontal and Vertical from WASD and the arrows.</summary>
		public static float GetAxisRaw(string axisName)
		{
			// An axis name that is neither set nor Horizontal or Vertical gives 0 here, where
			// Unity throws an ArgumentException for an axis not set up.
			if (axes.TryGetValue(axisName, out float value)) return value;
			switch (axisName)
			{
				case "Horizontal": return (GetKey(KeyCode.D) || GetKey(KeyCode.RightArrow) ? 1f : 0f) - (GetKey(KeyCode.A) || GetKey(KeyCode.LeftArrow) ? 1f : 0f);
				case "Vertical": return (GetKey(KeyCode.W) || GetKey(KeyCode.UpArrow) ? 1f : 0f) - (GetKey(KeyCode.S) || GetKey(KeyCode.DownArrow) ? 1f : 0f);
				default: return 0f;
			}
		}
		/// <summary>
		/// Returns the raw value with no smoothing, unlike Unity's GetAxis for keyboard axes.
		/// </summary>
		public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

		static readonly Dictionary<string, KeyCode[]> buttons = new Dictionary<string, KeyCode[]>
		{
			{ "Jump", new[] { KeyCode.Space } }, { "Submit", new[] { KeyCode.Return, KeyCode.KeypadEnter } }, { "Cancel", new[] { KeyCode.Escape } },
			{ "Fire1", new[] { KeyCode.LeftControl, KeyCode.Mouse0 } }, { "Fire2", new[] { KeyCode.LeftAlt, KeyCode.Mouse1 } }, { "Fire3", new[] { KeyCode.LeftShift, KeyCode.Mouse2 } },
		};
		/// <summary>
		/// An unknown button name gives false here, where Unity throws an ArgumentException.
		/// </summary>
		public static bool GetButton(string buttonName) { return buttons.TryGetValue(buttonName, out KeyCode[] k) && k.Any(GetKey); }
		public static bool GetButtonDown(string buttonName) { return buttons.TryGetValue(buttonName, out KeyCode[] k) && k.Any(GetKeyDown); }
		public static bool GetButtonUp(string buttonName) { return buttons.TryGetValue(buttonName, out KeyCode[] k) && k.Any(GetKeyUp); }

		static KeyCode KeyFromName(string name)
		{
			switch (name.ToLowerInvariant())
			{
				case "space": return KeyCode.Space;
				case "return": case "enter": return KeyCode.Return;
				case "escape": return KeyCode.Escape;
				case "up": return KeyCode.UpArrow;
				case "down": return KeyCode.DownArrow;
				case "left": return KeyCode.LeftArrow;
				case "right": return KeyCode.RightArrow;
				case "left shift": return KeyCode.LeftShift;
				case "left ctrl": return KeyCode.LeftControl;
				case "backspace": return KeyCode.Backspace;
				case "tab": return KeyCode.Tab;
			}
			// An unknown key name gives KeyCode.None here, where Unity throws an
			// ArgumentException.
			return System.Enum.TryParse(name, true, out KeyCode key) ? key : KeyCode.None;
		}

		/// <summary>Stand-in only: the key goes down next frame and stays held until released.</summary>
		public static void PressKey(KeyCode key) { pendingPress.Add(key); }
		/// <summary>Stand-in only: the key comes up next frame.</summary>
		public static void ReleaseKey(KeyCode key) { pendingRelease.Add(key); }
		/// <summary>Stand-in only: the key is down for exactly the next frame.</summary>
		public static void TapKey(KeyCode key) { pendingPress.Add(key); tapped.Add(key); }
		/// <summary>Stand-in only: the text becomes inputString for the next frame.</summary>
		public static void TypeText(string text) { pendingText += text; }
		/// <summary>Stand-in only: an axis value (e.g. "Mouse X") that stays until set again.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void SetMousePosition(Vector3 position) { mousePosition = position; }

		internal static void BeginFrame()
		{
			foreach (KeyCode k in pendingPress) if (held.Add(k)) down.Add(k);
			foreach (KeyCode k in pendingRelease) if (held.Remove(k)) up.Add(k);
			pendingPress.Clear();
			pendingRelease.Clear();
			inputString = pendingText;
			pendingText = string.Empty;
		}

		internal static void EndFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode k in tapped) pendingRelease.Add(k);
			tapped.Clear();
			inputString = string.Empty;
		}

		internal static void Reset()
		{
			held.Clear(); down.Clear(); up.Clear(); pendingPress.Clear(); pendingRelease.Clear(); tapped.Clear(); axes.Clear();
			pendingText = inputString = string.Empty;
		}
	}
}
