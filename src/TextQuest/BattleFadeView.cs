/*
 * Animates a RectTransform mask between a zoomed-out and a zoomed-in position and size. ZoomIn and
 * ZoomOut open the view and start the same coroutine with the two poses swapped. The coroutine
 * raises ZoomBegin, interpolates each frame, then snaps to the end pose and raises ZoomEnd.
 */
using System.Collections;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class BattleFadeView : GameView
    {
        // The delegate we use with the event
        public delegate void ZoomEvent ();
        /// <summary>
        /// Both events start with an empty delegate, so they can be raised with no subscribers and
        /// need no null check.
        /// </summary>
        public event ZoomEvent ZoomBegin = delegate { }; 
        public event ZoomEvent ZoomEnd = delegate { }; 
        
        public RectTransform mask;

        public Vector2 zoomedOutPosition = Vector2.zero;
        public Vector2 zoomedInPosition = Vector2.zero;
        
        public Vector2 zoomedOutSize = new Vector2(1000, 1000);
        public Vector2 zoomedInSize = new Vector2(10, 10);

        public void ZoomIn(float duration)
        {
            Open();
            StartCoroutine(ZoomCoroutine(zoomedOutPosition, zoomedInPosition, zoomedOutSize, zoomedInSize, duration));
        }

        public void ZoomOut(float duration)
        {
            Open();
            StartCoroutine(ZoomCoroutine(zoomedInPosition, zoomedOutPosition, zoomedInSize, zoomedOutSize, duration));
        }
        
        private IEnumerator ZoomCoroutine(Vector2 startPos, Vector2 endPos, Vector2 startZoom, Vector2 endZoom, float duration)
        {        
            ZoomBegin();
            
            var t = 0.0f;
            mask.position = startPos;
            mask.sizeDelta = startZoom;
            
            while (t < 1.0f)
            {
                mask.position = Vector2.Lerp(startPos, endPos, t);
                mask.sizeDelta = Vector2.Lerp(startZoom, endZoom, t);
                // With duration 0.5 at 60 fps, t grows by about 0.033 per frame, so the loop runs
                // about 30 frames; a duration of 0 makes t infinite after one frame.
                t += Time.deltaTime / duration;
                yield return null;
            }
            
            // Ensure
            mask.position = endPos;
            mask.sizeDelta = endZoom;
            
            ZoomEnd();
        }
    }
}
