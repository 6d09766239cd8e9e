/*
 * Button that acts as a draggable node for a room, holding its Room data and a text label. Pointer
 * hover and drag callbacks from the EventSystem are forwarded as NodeEvents that carry the node.
 * While a drag runs, each drag delta is added to the anchored position, and on drop the position
 * is reported through NodeMoved.
 */
using System;
using MEC;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using FendaTo.Common;
using UnityEngine.EventSystems;

namespace FendaTo.TextQuest
{
    [Serializable]
    public class RoomNode : Button, IJsonSerializable, IDragHandler, IBeginDragHandler, IEndDragHandler, IDropHandler
    {
        public Room roomData = new Room(null);
        
        [Header("Text")]
        
        public TextMeshProUGUI label;
        
        [Header("Styles")]

        // Cached rect
        private RectTransform cachedRect;
        protected RectTransform CachedRect
        {
            get
            {
                // Fetched once and reused; a destroyed reference fails the Unity bool check and is
                // fetched again.
                if (cachedRect) { return cachedRect; }
                return cachedRect = GetComponent<RectTransform>();
            }
        }
        
        public void SetPosition(Vector2 pos)
        {
            CachedRect.anchoredPosition = pos;
        }
        
        #region Events

        public delegate void NodeEvent(RoomNode node);
        /// <summary>
        /// Every event starts with an empty delegate, so raising it with no listeners needs no null
        /// check.
        /// </summary>
        public event NodeEvent NodeHoverEnter = delegate { }; 
        public event NodeEvent NodeHoverExit = delegate { }; 
        public event NodeEvent NodeDragBegin = delegate { };
        public event NodeEvent NodeDragEnd = delegate { };

        public delegate void NodeMovedEvent(Vector2 pos);
        public event NodeMovedEvent NodeMoved = delegate { };
        
        #endregion
        
        #region UI Events

        public override void OnPointerEnter(PointerEventData eventData)
        {
            base.OnPointerEnter(eventData);
            NodeHoverEnter(this);
        }

        public override void OnPointerExit(PointerEventData eventData)
        {
            base.OnPointerExit(eventData);
            NodeHoverExit(this);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            NodeDragBegin(this);
        }
        
        public void OnDrag(PointerEventData eventData)
        {
            // eventData.delta is the pointer movement since the previous drag event, so moving 5
            // pixels right adds (5, 0).
            CachedRect.anchoredPosition += eventData.delta;
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            NodeDragEnd(this);
        }

        public void OnDrop(PointerEventData eventData)
        {
            // Unity calls OnDrop on the object under the pointer when a drag ends; this reports
            // that node's anchored position.
            NodeMoved(CachedRect.anchoredPosition); 
        }
        #endregion
        
        #region JSON Interface

        public virtual void FromJson(JsonObject json)
        {
        }

        public virtual JsonObject ToJson()
        {
            return new JsonObject();
        }
        #endregion
    }
}
