/*
 * Abstract base for positional switches. It keeps an ordered list of SwitchDirection entries and a
 * current index stored in the session under switchId's name. The Index setter wraps out-of-range
 * values and writes each change to the session. Awake restores the index from the session, falling
 * back to startIndex. FromJson and ToJson round-trip the "Switch" object and the top-level "Switch
 * Directions" array.
 */
using FendaTo.Common;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public abstract class Switch : InteractiveObject
    {
        [Tooltip("Id to lookup for the dial's active index.")]
        public DataId switchId = DataId.None;
        public List<SwitchDirection> directions = new List<SwitchDirection>();
        [Tooltip("The index (switch position) the switch starts at.")]
        public int startIndex = 0;

        protected int index;
        protected SwitchDirection currentDirection;
        protected SwitchDirection previousDirection;

        #region Public Methods

        protected int Index
        {
            get
            {
                return index;
            }
            // Wraps by position: -1 becomes Count-1 and Count becomes 0. Any value at or above
            // Count becomes 0, and with an empty list a negative value becomes -1.
            set
            {
                index = value;
                if (index < 0)
                {
                    index = directions.Count - 1;
                }
                else if (index >= directions.Count)
                {
                    index = 0;
                }
                // Every assignment writes the session, including the restore in Awake.
                Session.SetInt(switchId.name, index);
            }
        }
        #endregion

        #region Overrides

        public override void ResetObject()
        {
            base.ResetObject();
            switchId = DataId.None;
            // Cleared because FromJson appends directions rather than replacing them.
            directions.Clear();
        }

        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            var _switch = json.GetObject("Switch");
            // The array sits beside "Switch", not inside it, matching the layout ToJson writes.
            var dirs = json.GetArray("Switch Directions");
            var dataIdCollection = CollectionManager.GetCollections<DataId>()[0];

            switchId = dataIdCollection.Find(_switch.GetStringValue("SWITCH_ID"));

            foreach (JsonObject dir in dirs.ObjectValues)
            {
                directions.Add(new SwitchDirection(dir));
            }
        }

        public override JsonObject ToJson()
        {
            JsonObject json = base.ToJson();
            JsonObject _switch = new JsonObject();
            JsonArray dirs = new JsonArray();

            _switch.Add("SWITCH_ID", switchId.name);
            foreach (var dir in directions)
            {
                dirs.Add(dir.ToJson());
            }

            json.Add("Switch", _switch);
            json.Add("Switch Directions", dirs);
            return json;
        }

        protected override void Awake()
        {
            base.Awake();
            // Uses the switchId present at Awake as the session key.
            Index = Session.GetInt(switchId.name, startIndex);
        }

        #endregion
    }

    /// <summary>
    /// One switch position: text for entering and leaving it, and the flags it turns on.
    /// </summary>
    [Serializable]
    public class SwitchDirection : IJsonSerializable
    {
        public string activeOutput = string.Empty;
        public string inactiveOutput = string.Empty;
        public List<DataId> activeIds = new List<DataId>();

        public SwitchDirection(JsonObject json = null)
        {
            // Null leaves the empty defaults.
            if (json != null)
            {
                FromJson(json);
            }
        }

        public void FromJson(JsonObject json)
        {
            var _idCol = json.GetArray("ACTIVE_IDS");

            activeOutput = json.GetStringValue("ACTIVE_OUTPUT");
            inactiveOutput = json.GetStringValue("INACTIVE_OUTPUT");
            foreach (string id in _idCol.RawStringValues)
            {
                var dataIdCol = CollectionManager.GetCollections<DataId>()[0];
                DataId data = dataIdCol.Find(id);
                // Ids that resolve to None are dropped, so ToJson can write fewer ids than were
                // read.
                if (data != DataId.None)
                {
                    activeIds.Add(data);
                }
            }
        }

        public JsonObject ToJson()
        {
            JsonObject json = new JsonObject();
            JsonArray idArray = new JsonArray();

            foreach (var id in activeIds)
            {
                idArray.Add(new JsonString(id.name));
            }

            json.Add("ACTIVE_OUTPUT", activeOutput);
            json.Add("INACTIVE_OUTPUT", inactiveOutput);
            json.Add("ACTIVE_IDS", idArray);

            return json;
        }
    }
}
