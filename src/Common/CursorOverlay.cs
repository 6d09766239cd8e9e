/*
 * Draws a software cursor image that follows the mouse across the UI canvas while the view's root
 * is active, and hides the system cursor whenever it is shown or hidden. Show caches the cursor
 * transform that Update moves each frame. UpdateCursor sets the image size, hotspot and tint that
 * Offset and drawing use.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.Common {

	public class CursorOverlay : GameView {

		public Image cursor;
		public Vector2 normalizedCursorPosition = new Vector2(0f, 1f);

		/// <summary>
		/// Shifts the image so the point at normalizedCursorPosition sits on the pointer. For a
		/// 32x32 image at the default (0,1), x = 16 - 0 = 16 and y = 16 - 32 = -16.
		/// </summary>
		public Vector2 Offset {
			get {
				var x = -(-cursor.rectTransform.sizeDelta.x / 2f + cursor.rectTransform.sizeDelta.x * normalizedCursorPosition.x);
				var y = -(-cursor.rectTransform.sizeDelta.y / 2f + cursor.rectTransform.sizeDelta.y * normalizedCursorPosition.y);
				return new Vector2 (x, y);
			}
		}

		Transform mTrans;

		/// <summary>
		/// Ignores closeOthers and, unlike GameView.Open, neither changes CurrentMenu nor calls
		/// UI.ShowCursor.
		/// </summary>
		public override void Open (bool closeOthers = false)
		{
			Show ();
		}

		public override void Close ()
		{
			Hide ();
		}

		public void Show() {
			if (!IsOpen) {
				if (Cursor.visible) {
					Cursor.visible = false;
				}
				root.SetActive (true);
				if (!mTrans) {
					mTrans = cursor.transform;
				}
			}
		}
		public void Hide() {
			if (Cursor.visible) {
				Cursor.visible = false;
			}
			if (IsOpen) {
				root.SetActive (false);
			}
		}
		/// <summary>
		/// Resets the hotspot to (0,0) and the tint to white while setting the size.
		/// </summary>
		public void UpdateCursor(Vector2 size) {
			UpdateCursor (size, Vector2.zero);
		}

		public void UpdateCursor(Color cursorColor) {
			UpdateCursor (cursor.rectTransform.sizeDelta, normalizedCursorPosition, cursorColor);
		}

		public void UpdateCursor(Vector2 size, Vector2 normailzedPosition) {
			UpdateCursor (size, normailzedPosition, Color.white);
		}

		public void UpdateCursor(Vector2 size, Vector2 normailzedPosition, Color cursorColor) {
			cursor.rectTransform.sizeDelta = size;
			normalizedCursorPosition = normailzedPosition;
			cursor.color = cursorColor;
		}

		void Update() {
			if (IsOpen) {
				var pos = Input.mousePosition;
				var size = UI.Canvas.GetComponent<RectTransform> ().sizeDelta;
				// The mouse position becomes a 0 to 1 screen fraction, then -0.5 to 0.5, then
				// canvas units. With a 1920-wide screen, mouse x 480 and a 1280-wide canvas, 0.25
				// - 0.5 = -0.25, which gives -320.
				pos.x = Mathf.Clamp01 (pos.x / Screen.width) - 0.5f;
				pos.y = Mathf.Clamp01 (pos.y / Screen.height) - 0.5f;
				pos.x = pos.x * size.x;
				pos.y = pos.y * size.y;
				pos.x = pos.x + Offset.x;
				pos.y = pos.y + Offset.y;
				mTrans.localPosition = pos;
			}
		}
	}
}
