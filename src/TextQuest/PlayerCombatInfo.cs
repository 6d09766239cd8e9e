/*
 * Combat data for a usable item, read from JSON. Its "ID" string is resolved to an ItemId, and the
 * equip point comes from the "EQUIP_POINT" key.
 */
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    [System.Serializable]
    public class PlayerCombatInfo : CombatInfo
    {
        private const string COMBAT_EQUIP_POINT = "EQUIP_POINT";

        public ItemId itemId = ItemId.None;
        public CombatEquipPoint equipPoint;
        public CombatItem prefab;

        public Vector3 offset = Vector3.zero;
        public Vector3 rotation = Vector3.zero;
        public PlayerCombatInfo(JsonObject json = null) : base(json)
        {
            id = json.GetStringValue("ID");
            itemId = CollectionManager.Find<ItemId>(id);
            // A missing key falls back to "None" before the enum conversion.
            equipPoint = json.GetStringValue(COMBAT_EQUIP_POINT, "None").ToEnum<CombatEquipPoint>();
        }
    }
}
