/*
 * Converts one room to and from a JsonObject under the keys ROOM_ID, INITIAL_OBJECTS and EXITS,
 * storing each id as its name string. FromJson and ToJson use the same keys and formats, so a room
 * written by ToJson reads back with the same names in the same order.
 */
using System;
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    /// <summary>
    /// One room of a custom game: its id, the objects it starts with and the rooms its exits lead
    /// to.
    /// </summary>
    [Serializable]
    public class Room : IJsonSerializable
    {
        public RoomId id = RoomId.None;
        public List<ObjectId> initialObjects = new List<ObjectId>();
        public List<RoomId> exits = new List<RoomId>();

        /// <summary>
        /// With no json the room keeps its defaults: id None and two empty lists.
        /// </summary>
        public Room(JsonObject json = null)
        {
            if (json != null)
            {
                FromJson(json);
            }
        }

        /// <summary>
        /// Replaces the id and both lists with what the object holds.
        /// </summary>
        public void FromJson(JsonObject json)
        {
            // A missing ROOM_ID falls back to the name of RoomId.None instead of failing.
            id = new RoomId(json.GetStringValue("ROOM_ID", RoomId.None.name));
            initialObjects.Clear();
            exits.Clear();

            // A missing array reads as an empty one, so the list stays empty; each name becomes a
            // new ObjectId.
            foreach (string objectName in json.GetArray("INITIAL_OBJECTS", new JsonArray()).RawStringValues)
            {
                initialObjects.Add(new ObjectId(objectName));
            }

            foreach (string roomName in json.GetArray("EXITS", new JsonArray()).RawStringValues)
            {
                exits.Add(new RoomId(roomName));
            }
        }

        /// <summary>
        /// Builds a new object on each call.
        /// </summary>
        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject();
            JsonArray objectArray = new JsonArray();
            JsonArray exitArray = new JsonArray();

            foreach (var objectId in initialObjects)
            {
                objectArray.Add(new JsonString(objectId.name));
            }

            foreach (var exit in exits)
            {
                exitArray.Add(new JsonString(exit.name));
            }

            json.Add("ROOM_ID", id.name);
            json.Add("INITIAL_OBJECTS", objectArray);
            json.Add("EXITS", exitArray);

            return json;
        }
    }
}
