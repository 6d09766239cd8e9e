/*
 * Extends the UI Button with hover-enter and hover-exit events and a click event that passes the
 * button itself. Each of these fires after the base pointer handling, and only while the button is
 * interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using TMPro;

namespace FendaTo.Common {
	[AddComponentMenu("Example Studio/UI/Event Button")]
	public class EventButton : Button {
		[Serializable]
		public class ButtonEvent : UnityEvent { }

		[Serializable]
		public class ButtonInfoEvent : UnityEvent<EventButton> { }

		[SerializeField] ButtonEvent m_OnHoverEnter = new ButtonEvent();
		[SerializeField] ButtonEvent m_OnHoverExit = new ButtonEvent();
		[SerializeField] ButtonInfoEvent m_OnClickInfo = new ButtonInfoEvent();
		[SerializeField] TMP_Text m_Label;

		public EventButton.ButtonEvent onHoverEnter {
			get{ return m_OnHoverEnter; }
			set{ m_OnHoverEnter = value; }
		}

		public EventButton.ButtonEvent onHoverExit {
			get{ return m_OnHoverExit; }
			set{ m_OnHoverExit = value; }
		}

		/// <summary>
		/// Raised with this button after onClick, so one handler can serve pooled buttons.
		/// </summary>
		public EventButton.ButtonInfoEvent onClickInfo {
			get{ return m_OnClickInfo; }
			set{ m_OnClickInfo = value; }
		}

		/// <summary>
		/// Falls back to the first text found among the children.
		/// </summary>
		public TMP_Text Label {
			// The found text is stored in m_Label, so the child search runs again only when no
			// label is set or the stored one was destroyed.
			get{ return m_Label ? m_Label : (m_Label = GetComponentInChildren<TMP_Text>()); }
		}

		public override void OnPointerClick(PointerEventData eventData) {
			base.OnPointerClick(eventData);
			// Read after the base call, so an onClick handler that disables the button also keeps
			// onClickInfo from firing.
			if (interactable) {
				m_OnClickInfo.Invoke(this);
			}
		}

		public override void OnPointerEnter(PointerEventData eventData) {
			base.OnPointerEnter(eventData);
			// A non-interactable button still gets the base pointer handling but raises no hover
			// event.
			if (interactable) {
				m_OnHoverEnter.Invoke();
			}
		}

		public override void OnPointerExit(PointerEventData eventData) {
			base.OnPointerExit(eventData);
			if (interactable) {
				m_OnHoverExit.Invoke();
			}
		}
	}
}
