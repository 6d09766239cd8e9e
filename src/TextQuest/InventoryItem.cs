/*
 * Pairs an Item with its state in the inventory: whether it is equipped or lit, and an amount that
 * defaults to zero.
 */
using System;
using UnityEngine;

namespace FendaTo.TextQuest
{
    [Serializable]
    public class InventoryItem
    {
        public Item item;
        public bool equipped;
        public bool lit;
        public int amount;
        public InventoryItem(Item _item, bool _equipped = false, bool _lit = false, int _amount = 0)
        {
            item = _item;
            equipped = _equipped;
            lit = _lit;
            amount = _amount;
        }
    }
}
