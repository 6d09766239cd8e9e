using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace FendaTo.Host
{
	/// <summary>
	/// More of the mouse, played by lines: "/click Label" clicks what no control is named but an
	/// open view shows with that label (a list entry, a file, a dropdown's option), "/hover Name"
	/// moves the pointer onto it and off the last one ("/hover" alone moves it off), "/drag Name dx
	/// dy" drags it by that many pixels. The view on top is searched first.
	/// </summary>
	public partial class HostGame
	{
		GameObject hovered;

		/// <summary>False when the command is none of these or finds nothing to click.</summary>
		bool Point(string command, string target)
		{
			var data = new PointerEventData(EventSystem.current);
			switch (command.ToLowerInvariant())
			{
				case "click":
					GameObject clicked = Find(target);
					if (clicked != null) Send<IPointerClickHandler>(clicked, h => h.OnPointerClick(data));
					return clicked != null || Pick(target);
				case "hover":
					if (hovered != null) Send<IPointerExitHandler>(hovered, h => h.OnPointerExit(data));
					hovered = target.Length > 0 ? Find(target) : null;
					if (hovered != null) Send<IPointerEnterHandler>(hovered, h => h.OnPointerEnter(data));
					return true;
				case "drag":
					string[] words = target.Split(' ');
					GameObject dragged = words.Length < 3 ? null : Find(string.Join(" ", words.Take(words.Length - 2)));
					if (dragged == null) return false;
					data.delta = new Vector2(float.Parse(words[words.Length - 2], CultureInfo.InvariantCulture), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
					Send<IBeginDragHandler>(dragged, h => h.OnBeginDrag(data));
					Send<IDragHandler>(dragged, h => h.OnDrag(data));
					Send<IEndDragHandler>(dragged, h => h.OnEndDrag(data));
					return true;
			}
			return false;
		}

		/// <summary>The open views, the current menu first.</summary>
		static IEnumerable<GameView> OpenViews()
		{
			return UnityEngine.Object.FindObjectsOfType<GameView>().Where(v => v.IsOpen).OrderBy(v => v == GameView.CurrentMenu ? 0 : 1);
		}

		/// <summary>The first object that takes pointer events whose name or label text is the target.</summary>
		static GameObject Find(string target)
		{
			foreach (GameView view in OpenViews())
			{
				foreach (Component handler in view.GetComponentsInChildren<Component>().Where(c => c is IEventSystemHandler && c != view))
				{
					IEnumerable<string> names = handler.GetComponentsInChildren<Component>()
						.Select(c => c is TMP_Text tmp ? tmp.text : c is UnityEngine.UI.Text text ? text.text : null)
						.Where(t => t != null).Append(handler.name.Replace("(Clone)", string.Empty));
					if (names.Any(n => string.Equals(Regex.Replace(n, "<[^>]*>", string.Empty).Trim().TrimStart('>'), target, StringComparison.OrdinalIgnoreCase)))
						return handler.gameObject;
				}
			}
			return null;
		}

		/// <summary>Picks the dropdown option of that text, as clicking it in the opened list does.</summary>
		static bool Pick(string option)
		{
			foreach (TMP_Dropdown dropdown in OpenViews().SelectMany(v => v.GetComponentsInChildren<TMP_Dropdown>()))
			{
				int index = dropdown.options.FindIndex(o => string.Equals(o.text, option, StringComparison.OrdinalIgnoreCase));
				if (index >= 0 && dropdown.IsInteractable())
				{
					dropdown.value = index;
					return true;
				}
			}
			return false;
		}

		static void Send<T>(GameObject target, Action<T> send) where T : class, IEventSystemHandler
		{
			foreach (T handler in target.GetComponents<Component>().OfType<T>().ToList()) send(handler);
		}
	}
}
