/*
 * Component that records a link from one room to another by RoomId, both defaulting to None; its
 * JSON methods read and write nothing.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class RoomConnection : MonoBehaviour, IJsonSerializable
    {
        // Room we're connecting from
        public RoomId baseRoom = RoomId.None;
        
        // Room we're connecting to
        public RoomId targetRoom = RoomId.None;

        // Cached rect
        private RectTransform cachedRect;        
        private RectTransform CachedRect
        {
            get
            {
                // Unity's overloaded bool check makes a missing or destroyed cache fall through to
                // a fresh GetComponent lookup.
                if (cachedRect) { return cachedRect; }
                return cachedRect = GetComponent<RectTransform>();
            }
        }
        
        public void FromJson(JsonObject json)
        {
        }

        public JsonObject ToJson()
        {
            return new JsonObject();
        }
    }
}
