/*
 * Draggable map panel. Each drag adds the pointer delta to its anchored position, then CheckBounds
 * clamps each axis. The RectTransform and parent Canvas are looked up on first use and cached.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace FendaTo.TextQuest
{
    public class CustomGameMap : MonoBehaviour, IDragHandler
    {
        private RectTransform cachedRect;
        private Canvas cachedCanvas;
        
        public RectTransform CachedRect
        {
            get
            {
                // A destroyed or unassigned component converts to false, so the lookup runs again
                // in that case.
                if (cachedRect)
                {
                    return cachedRect;
                }
                
                return cachedRect = GetComponent<RectTransform>();
            }
        }

        /// <summary>
        /// Half the UI scaler's reference resolution; for example, 1920x1080 gives (960, 540).
        /// </summary>
        public Vector2 CanvasPadding
        {
            get
            {
                float xPadding = Common.UI.Scaler.referenceResolution.x / 2;
                float yPadding = Common.UI.Scaler.referenceResolution.y / 2;
                return new Vector2(xPadding, yPadding);
            }
        }

        private Canvas CachedCanvas
        {
            get
            {
                if (cachedCanvas)
                {
                    return cachedCanvas;
                }
                
                return cachedCanvas = GetComponentInParent<Canvas>();
            }
        }
        
        private float PosX { get { return CachedRect.anchoredPosition.x; } }
        private float PosY { get { return CachedRect.anchoredPosition.y; } }

        public void OnDrag(PointerEventData eventData)
        {
            CachedRect.anchoredPosition += eventData.delta;
            CheckBounds();
        }

        /// <summary>
        /// Clamps each axis to plus or minus (size / 2 − padding). For example, a width of 4000
        /// with an x padding of 960 keeps x within [−1040, 1040]. Each axis is tested separately,
        /// and x is fixed before y.
        /// </summary>
        private void CheckBounds()
        {
            if (PosX > CachedRect.sizeDelta.x / 2 - CanvasPadding.x)
            {
                CachedRect.anchoredPosition = new Vector2(CachedRect.sizeDelta.x / 2 - CanvasPadding.x, PosY);
            }
            else if (PosX < (-CachedRect.sizeDelta.x / 2 + CanvasPadding.x))
            {
                CachedRect.anchoredPosition = new Vector2((-CachedRect.sizeDelta.x / 2 + CanvasPadding.x), PosY);
            }
            
            if (PosY > CachedRect.sizeDelta.y / 2 - CanvasPadding.y)
            {
                CachedRect.anchoredPosition = new Vector2(PosX, CachedRect.sizeDelta.y / 2 - CanvasPadding.y);
            }
            else if (PosY < (-CachedRect.sizeDelta.y / 2 + CanvasPadding.y))
            {
                CachedRect.anchoredPosition = new Vector2(PosX, (-CachedRect.sizeDelta.y / 2 + CanvasPadding.y));
            }
        }
    }
}
