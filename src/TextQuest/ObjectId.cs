/*
 * Identifiers built on CollectionItem from a name and an int hash, or from JSON, plus a "None"
 * placeholder and a starting list that holds it.
 */
using System;
using System.Collections.Generic;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    [Serializable]
    public class ObjectId : CollectionItem {
        public ObjectId () : base (string.Empty, 0) { }
        public ObjectId (string name) : base (name, 0) { }
        public ObjectId (string name, int hash) : base (name, hash) { }
        public ObjectId (JsonObject json) : base (json) { }

        /// <summary>
        /// Each read creates a new instance named "None" with hash 0.
        /// </summary>
        public static ObjectId None {
            get {
                return new ObjectId ("None", 0);
            }
        }

        /// <summary>
        /// Each read returns a new one-item list containing only None.
        /// </summary>
        public static List<ObjectId> DefaultItems {
            get {
                List<ObjectId> items = new List<ObjectId> ();
                items.Add (None);
                return items;
            }
        }
    }
}
