using System.Collections;
using UnityEngine;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Camera on the global object that renders while a level is swapped for a combat scene, so
    /// the screen always has a camera: it takes the main camera's pose when the transition starts
    /// and is switched off once the combat scene has faded in.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CombatCamera : MonoBehaviour
    {
        private Camera cachedCamera;

        private Camera CachedCamera
        {
            get { return cachedCamera ? cachedCamera : (cachedCamera = GetComponent<Camera>()); }
        }

        /// <summary>
        /// Copies the main camera's pose and turns on; the duration is how long the level fades
        /// out, after which the old scene is unloaded.
        /// </summary>
        public void StartTransition(float duration)
        {
            StopAllCoroutines();
            Camera main = Camera.main;
            if (main && main != CachedCamera)
            {
                transform.position = main.transform.position;
                transform.rotation = main.transform.rotation;
            }
            CachedCamera.enabled = true;
        }

        /// <summary>
        /// Turns off once the combat scene has faded in over duration.
        /// </summary>
        public void EndTransition(float duration)
        {
            StopAllCoroutines();
            StartCoroutine(EndCoroutine(duration));
        }

        private IEnumerator EndCoroutine(float duration)
        {
            if (duration > 0f) yield return new WaitForSeconds(duration);
            CachedCamera.enabled = false;
        }
    }
}
