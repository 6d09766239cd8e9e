#region Using Statements

using System.Collections.Generic;

using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The item prefabs that inventory, containers and level respawns copy through the pool.
    /// </summary>
    public class ItemDatabase : ScriptableObject
    {
        public List<Item> items = new List<Item>();

        public Item FindItem(ItemId itemId)
        {
            return FindItem(itemId, string.Empty);
        }

        /// <summary>
        /// The first prefab with the id; a non-empty uniqueId must also equal the prefab's
        /// UniqueId. Null when none matches.
        /// </summary>
        public Item FindItem(ItemId itemId, string uniqueId)
        {
            return items.Find(item => item.ItemId == itemId && (string.IsNullOrEmpty(uniqueId) || item.UniqueId == uniqueId));
        }
    }
}
