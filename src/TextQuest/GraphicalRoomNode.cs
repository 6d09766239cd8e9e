using FendaTo.Common;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// Logical and display container for custom game map nodes in the create view
    /// </summary>
    public class GraphicalRoomNode : RoomNode
    {
        public RawImage background;

        public override void FromJson(JsonObject json)
        {
        }

        public override JsonObject ToJson()
        {
            return base.ToJson();
        }
    }
}
