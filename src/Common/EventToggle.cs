/*
 * Extends the UI toggle with hover events and its own bool value event, each raised from a pointer
 * callback after the base toggle has handled it. Every event is serialized so it can be wired in
 * the inspector, and each has a property through which code can subscribe or replace it. An
 * optional setting fades the toggle's graphic in on hover while the toggle is off.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace FendaTo.Common {
	[AddComponentMenu("Example Studio/UI/Event Toggle")]
	public class EventToggle : Toggle {
		[Serializable]
		public class ToggleEvent : UnityEvent { }

		[Serializable]
		public class ToggleInfoEvent : UnityEvent<EventToggle> { }

		[Serializable]
		public class ToggleChangedEvent : UnityEvent<bool> { }

		/// <summary>
		/// When true and the toggle is off, the checkmark graphic fades to full alpha on hover and
		/// back to zero on exit.
		/// </summary>
		public bool showGraphicOnHover = false;

		[SerializeField] ToggleEvent m_OnHoverEnter = new ToggleEvent();
		[SerializeField] ToggleEvent m_OnHoverExit = new ToggleEvent();
		[SerializeField] ToggleInfoEvent m_OnHoverEnterInfo = new ToggleInfoEvent();
		[SerializeField] ToggleInfoEvent m_OnHoverExitInfo = new ToggleInfoEvent();
		[SerializeField] ToggleChangedEvent m_OnValueChanged = new ToggleChangedEvent();

		public EventToggle.ToggleEvent onHoverEnter {
			get{ return m_OnHoverEnter; }
			set{ m_OnHoverEnter = value; }
		}

		public EventToggle.ToggleEvent onHoverExit {
			get{ return m_OnHoverExit; }
			set{ m_OnHoverExit = value; }
		}

		public EventToggle.ToggleInfoEvent onHoverEnterInfo {
			get{ return m_OnHoverEnterInfo; }
			set{ m_OnHoverEnterInfo = value; }
		}

		public EventToggle.ToggleInfoEvent onHoverExitInfo {
			get{ return m_OnHoverExitInfo; }
			set{ m_OnHoverExitInfo = value; }
		}

		/// <summary>
		/// This property hides Toggle.onValueChanged. Its event fires only from OnPointerClick, so
		/// setting isOn from code or toggling by keyboard submit does not raise it.
		/// </summary>
		public ToggleChangedEvent onValueChanged {
			get{ return m_OnValueChanged; }
			set{ m_OnValueChanged = value; }
		}

		public override void OnPointerClick(PointerEventData eventData) {
			// base.OnPointerClick has already flipped isOn, so the new state is what gets passed
			// on.
			base.OnPointerClick(eventData);
			if (interactable) {
				m_OnValueChanged.Invoke(isOn);
			}
		}

		public override void OnPointerEnter(PointerEventData eventData) {
			base.OnPointerEnter(eventData);
			// The fade runs even when the toggle is not interactable; only the events depend on
			// interactable.
			if (!isOn && showGraphicOnHover) {
				graphic.CrossFadeAlpha(1f, 0.1f, true);
			}
			if (interactable) {
				m_OnHoverEnter.Invoke();
				m_OnHoverEnterInfo.Invoke (this);
			}
		}

		public override void OnPointerExit(PointerEventData eventData) {
			base.OnPointerExit(eventData);
			if (!isOn && showGraphicOnHover) {
				graphic.CrossFadeAlpha(0f, 0.1f, true);
			}
			if (interactable) {
				m_OnHoverExit.Invoke();
				m_OnHoverExitInfo.Invoke (this);
			}
		}
	}
}
