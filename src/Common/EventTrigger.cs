using UnityEngine;

namespace FendaTo.Common {
	/// <summary>
	/// Turns trigger contacts with the player into events. Subclasses filter through the
	/// OnTrigger* methods and react through TriggerEntered and TriggerExited.
	/// </summary>
	[RequireComponent(typeof(Collider))]
	public class EventTrigger : MonoBehaviour {
		public delegate void TriggerEvent();

		public event TriggerEvent TriggerEnter = delegate { };
		public event TriggerEvent TriggerExit = delegate { };
		public event TriggerEvent TriggerStay = delegate { };

		void OnTriggerEnter(Collider col) {
			// Only the player sets triggers off, as in the other trigger zones.
			if (col.CompareTag("Player")) OnTriggerEntered(col);
		}

		void OnTriggerExit(Collider col) {
			if (col.CompareTag("Player")) OnTriggerExited(col);
		}

		void OnTriggerStay(Collider col) {
			if (col.CompareTag("Player")) OnTriggerStayed(col);
		}

		protected virtual void OnTriggerEntered(Collider col) {
			TriggerEntered();
			TriggerEnter();
		}

		protected virtual void OnTriggerExited(Collider col) {
			TriggerExited();
			TriggerExit();
		}

		protected virtual void OnTriggerStayed(Collider col) {
			TriggerStay();
		}

		protected virtual void TriggerEntered() { }

		protected virtual void TriggerExited() { }
	}
}
