using System.Collections;
using UnityEngine;

namespace FendaTo.TextQuest {
    /// <summary>
    /// Indicates to the heatmap manager that an event is occuring at the position of the calling object.
    /// Use time to indicate how long the event has taken/is taking.
    /// </summary>
    public class HeatmapPositionTracker : MonoBehaviour {
        /// <summary>
        /// The heatmap event name is taken from this id's name.
        /// </summary>
        public HeatmapId id = HeatmapId.Misc;
        /// <summary>
        /// Seconds between repeated sends; zero or less sends a single event on Start.
        /// </summary>
        public float duration = 5f;

        /// <summary>
        /// Total elapsed time sent with each event, so it grows across repeats rather than
        /// resetting.
        /// </summary>
        private float time;
        private bool isTransmitting;

        #region Functions

        private void TransmitHeatmapData() {
            HeatmapUtility.SendHeatmapEvent(id.name, transform.position, time);
        }

        /// <summary>
        /// Sends at once, then every duration seconds. For example, with duration 5 events carry
        /// times of about 0, 5 and 10.
        /// </summary>
        private IEnumerator TransmitCoroutine() {
            while (isTransmitting) {
                TransmitHeatmapData();
                float t = 0;
                while (t < duration && isTransmitting) {
                    t += Time.deltaTime;
                    time += Time.deltaTime;
                    yield return null;
                }
            }
        }
        
        #endregion

        #region Unity Functions

        private void OnDestroy() {
            // Clearing the flag as well as stopping coroutines ends both loops in case one
            // resumes.
            isTransmitting = false;
            StopAllCoroutines();
        }

        private void Start() {
            if (duration > 0) {
                isTransmitting = true;
                StartCoroutine(TransmitCoroutine());
            }
            else
                TransmitHeatmapData();
        }

        #endregion
    }
}
