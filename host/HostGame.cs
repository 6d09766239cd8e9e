using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using FendaTo.Common;
using FendaTo.TextQuest;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FendaTo.Host
{
	/// <summary>
	/// What the engine does for the game: loads the prefabs into Resources, builds each scene's
	/// content when it loads (<see cref="SceneContent"/>), runs frames and passes keys and text.
	/// </summary>
	public partial class HostGame
	{
		public const float FrameTime = 1f / 30f;
		public const string FirstScene = "Boot";

		readonly Dictionary<Component, string> shown = new Dictionary<Component, string>();
		readonly StringBuilder newText = new StringBuilder();
		string lastSnapshot = string.Empty;
		/// <summary>The last text typed: input fields holding it are not printed again.</summary>
		string typed;

		/// <summary>Starts the game from the first scene and runs it until the splash is up.</summary>
		public void Boot()
		{
			EngineHost.Reset();
			GamePrefabs.Register();
			EngineHost.SceneBuilder = SceneContent.Build;
			SceneManager.LoadScene(FirstScene);
			Settle();
		}

		/// <summary>
		/// Types a line into the focused field and presses Return; or "/Key [seconds]" presses a
		/// key ("/W+LeftShift 2" holds both); "/type text" types without Return; "/click name"
		/// clicks the control of that name in the open views; "/set name value" moves a slider;
		/// "/look dx dy" moves the mouse for one frame.
		/// </summary>
		public void Enter(string line)
		{
			string[] words = line.Split(' ');
			if (words[0] == "/set" && words.Length > 2)
			{
				if (Control(string.Join(" ", words.Skip(1).Take(words.Length - 2))) is Slider slider) slider.value = float.Parse(words[words.Length - 1], System.Globalization.CultureInfo.InvariantCulture);
				else Console.Error.WriteLine("No slider named " + line.Substring(5));
			}
			else if (words[0] == "/click" && words.Length > 1)
			{
				string name = line.Substring(words[0].Length + 1);
				if (Control(name) is IPointerClickHandler clickable) clickable.OnPointerClick(new PointerEventData(EventSystem.current));
				else if (!Point("click", name)) Console.Error.WriteLine("No control named " + name);
			}
			else if (words[0] == "/look" && words.Length > 2)
			{
				// The mouse moved by dx, dy for one frame.
				Input.SetAxis("Mouse X", float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
				Input.SetAxis("Mouse Y", float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
				Frame();
				Input.SetAxis("Mouse X", 0f);
				Input.SetAxis("Mouse Y", 0f);
			}
			else if (words[0] == "/type")
			{
				Input.TypeText(typed = line.Substring(words[0].Length).TrimStart());
			}
			else if (line.StartsWith("/") && line.Length > 1)
			{
				string[] parts = line.Substring(1).Split(' ');
				KeyCode[] keys = parts[0].Split('+').Select(k => Enum.TryParse(k, true, out KeyCode key) ? key : KeyCode.None).ToArray();
				if (!keys.Contains(KeyCode.None))
				{
					if (parts.Length > 1 && float.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
					{
						foreach (KeyCode key in keys) Input.PressKey(key);
						RunFor(seconds);
						foreach (KeyCode key in keys) Input.ReleaseKey(key);
					}
					else foreach (KeyCode key in keys) Input.TapKey(key);
				}
				else Point(parts[0], line.Substring(parts[0].Length + 1).Trim());
			}
			else
			{
				Input.TypeText(typed = line);
				Frame();
				// Return is held about as long as a player's key press.
				Input.PressKey(KeyCode.Return);
				RunFor(0.1f);
				Input.ReleaseKey(KeyCode.Return);
			}
			Settle();
		}

		/// <summary>
		/// Runs frames until the game waits for the player (a field takes typing, or no menu is
		/// up) and the screen's text has not changed for a second, or it has waited two seconds
		/// while text still changes (a countdown); at most ten seconds.
		/// </summary>
		public void Settle()
		{
			float still = 0f, waiting = 0f;
			for (float t = 0f; t < 10f && (still < 1f || waiting == 0f) && waiting < 2f; t += FrameTime)
			{
				still = Frame() ? 0f : still + FrameTime;
				waiting = Waiting ? waiting + FrameTime : 0f;
			}
		}

		/// <summary>Runs one frame and keeps the text that appeared in it; true when the screen changed.</summary>
		bool Frame()
		{
			EngineHost.RunFrame(FrameTime);
			string now = Snapshot();
			if (now == lastSnapshot) return false;
			lastSnapshot = now;
			Collect();
			return true;
		}

		void RunFor(float seconds)
		{
			for (float t = 0f; t < seconds; t += FrameTime) Frame();
		}

		/// <summary>
		/// True when no level is loading or fading, and an input field has focus or the hero walks
		/// with no menu up.
		/// </summary>
		public bool Waiting
		{
			get
			{
				GameObject selected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
				TMP_InputField input = selected ? selected.GetComponent<TMP_InputField>() : null;
				TextQuestSceneLoader loader = UnityEngine.Object.FindObjectOfType<TextQuestSceneLoader>();
				float fade = UI.LoadingCanvasGroup.alpha;
				if ((loader != null && EngineHost.HasCoroutines(loader)) || (fade > 0f && fade < 1f)) return false;
				if (input != null && input.isFocused && input.isActiveAndEnabled) return true;
				Player hero = UnityEngine.Object.FindObjectOfType<Player>();
				return hero != null && (GameView.CurrentMenu == null || GameView.CurrentMenu is HUDView);
			}
		}

		/// <summary>The first active control of the open views named so, or whose parent is named so.</summary>
		public Selectable Control(string name)
		{
			return UnityEngine.Object.FindObjectsOfType<Selectable>()
				.FirstOrDefault(s => (string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase) || string.Equals(s.transform.parent.name, name, StringComparison.OrdinalIgnoreCase))
					&& s.GetComponentInParent<GameView>() is GameView v && v.IsOpen);
		}

		/// <summary>The text of every label in the open views, rich-text tags removed.</summary>
		public IEnumerable<KeyValuePair<Component, string>> VisibleText()
		{
			foreach (GameView view in UnityEngine.Object.FindObjectsOfType<GameView>())
			{
				if (!view.IsOpen) continue;
				foreach (Component label in view.GetComponentsInChildren<Component>())
				{
					string text = label is TMP_Text tmp && tmp.enabled ? tmp.text : label is TMP_InputField field && field.text != typed ? field.text
						: label is UnityEngine.UI.Text legacy && legacy.enabled ? legacy.text : label is UnityEngine.UI.InputField input && input.text != typed ? input.text : null;
					text = Regex.Replace(text ?? string.Empty, "<[^>]*>", string.Empty).Trim();
					if (text.Length > 0) yield return new KeyValuePair<Component, string>(label, text);
				}
			}
		}

		/// <summary>All the text on screen, one label a line.</summary>
		public string ScreenText { get { return string.Join("\n", VisibleText().Select(p => p.Value)); } }

		/// <summary>The raw text of the open views' labels, to see whether the screen changed.</summary>
		static string Snapshot()
		{
			var sb = new StringBuilder();
			foreach (GameView view in UnityEngine.Object.FindObjectsOfType<GameView>())
				if (view.IsOpen)
					foreach (TMP_Text label in view.GetComponentsInChildren<TMP_Text>()) sb.Append(label.text).Append('\n');
			return sb.ToString();
		}

		/// <summary>
		/// The labels whose text changed since the last call, each with its view's name; text that
		/// showed and went again while frames ran is included.
		/// </summary>
		public string TakeNewText()
		{
			Collect();
			string text = newText.ToString();
			newText.Clear();
			return text;
		}

		/// <summary>Keeps the text of the labels that changed or showed again since they were last seen.</summary>
		void Collect()
		{
			var visible = VisibleText().ToList();
			foreach (Component gone in shown.Keys.Except(visible.Select(p => p.Key)).ToList()) shown.Remove(gone);
			foreach (var pair in visible)
			{
				if (shown.TryGetValue(pair.Key, out string before) && before == pair.Value) continue;
				shown[pair.Key] = pair.Value;
				GameView view = pair.Key.GetComponentInParent<GameView>();
				newText.Append('[').Append(view.GetType().Name).Append("] ").AppendLine(pair.Value.Replace("\n", "\n    "));
			}
		}
	}
}
