/*
 * Records one placed item in a level: its ItemId, its LevelId and its transform. FromJson and
 * ToJson share the keys item-id, level, pos, rot and scale, and store each vector as text with the
 * rotation as Euler angles, so a saved coordinate reloads to the same placement.
 */
using System;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    [Serializable]
    public class ItemCoordinate : IJsonSerializable
    {
        public LevelId level;
        public JsonObject itemInfo = new JsonObject();

        public ItemId id = ItemId.None;

        public Vector3 position = Vector3.zero;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 scale = Vector3.one;

        public ItemCoordinate(JsonObject json = null)
        {
            if (json != null)
                FromJson(json);
        }

        public void FromJson(JsonObject json)
        {
            id = CollectionManager.Find<ItemId>(json.GetStringValue("item-id"));

            level = json.GetStringValue("level").ToEnum<LevelId>();

            position = json.GetStringValue("pos").ToVector3();
            // Rotation is stored as Euler angles in degrees. ToJson writes Unity's eulerAngles,
            // which lie between 0 and 360, so a Y rotation read as -90 is saved as 270, which is
            // the same orientation.
            rotation = Quaternion.Euler(json.GetStringValue("rot").ToVector3());
            scale = json.GetStringValue("scale").ToVector3();
        }

        public JsonObject ToJson()
        {
            JsonObject wrapper = new JsonObject();
            wrapper.Add("item-id", id.name);
            wrapper.Add("level", level.ToString());

            // "R" writes each component in full, so positions keep their precision on a save and
            // load round trip.
            wrapper.Add("pos", position.ToString("R"));
            wrapper.Add("rot", rotation.eulerAngles.ToString("R"));
            wrapper.Add("scale", scale.ToString("R"));

            return wrapper;
        }
    }
}
