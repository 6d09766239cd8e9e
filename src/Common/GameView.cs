/*
 * Base for UI views that open and close by activating a root object, with one current menu shared
 * across all views. Opening can close the previous current menu and shows the cursor. Closing
 * hides the cursor and clears the current menu only if it is this view.
 */
using UnityEngine;

namespace FendaTo.Common {
	public abstract class GameView : MonoBehaviour {

		public enum ViewType: byte {
			Default = 0,
			Cursor = 1,
			Loading = 2,
		}

		[Tooltip("The root object of the view. This should be a child of the object with the view component.")]
		public GameObject root;
		[Tooltip("Determines which container (and therefore draw order) the view is placed under in the UI.")]
		public ViewType type;
		[Tooltip("Determines order the view will draw in within its container. (Higher numbers draw on top of lower ones)")]
		public int order;

		static GameView currentMenu;
		public static GameView CurrentMenu {
			get {
				return currentMenu;
			}
		}

		/// <summary>
		/// Falls back to this component's own object and stores it in root, so later reads skip the
		/// fallback.
		/// </summary>
		GameObject MenuRoot {
			get {
				if (root) {
					return root;
				} else {
					return root = gameObject;
				}
			}
		}

		public virtual bool IsOpen {
			get {
				return MenuRoot.activeSelf;
			}
		}

		public virtual void Open() {
			Open (true); // Defaults to closing other
		}

		public virtual void Open(bool closeOthers) {
			// Opening an already open view does nothing, so it neither closes others nor becomes
			// current again.
			if (!IsOpen) {
				if (currentMenu && closeOthers) {
					currentMenu.Close();
				}
				UI.ShowCursor ();
				MenuRoot.SetActive (true);
				currentMenu = this;
			}
		}

		public virtual void Close() {
			if (IsOpen) {
				UI.HideCursor ();
				MenuRoot.SetActive (false);
				if (currentMenu == this) {
					currentMenu = null;
				}
			}
		}

		/// <summary>
		/// Opens through Open(), which closes the current menu.
		/// </summary>
		public virtual void Toggle() {
			if (IsOpen) {
				Close ();
			} else {
				Open ();
			}
		}
	}
}
