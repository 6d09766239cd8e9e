/*
 * Holds the hero's carried items in a list that is re-sorted by ItemId name on every add. It also
 * keeps three equip slots (equipment, clothing, accessory) that point at items in the scene
 * without removing them from that list. Obtaining an item hides its model and collider and parents
 * it under this object before adding it; dropping reverses this at the hero's drop point. Every
 * add and remove also updates Session's inventory and item-coordinate records, so Session mirrors
 * the list. Weight and item count limit capacity, and DisplayInventory prints each visible id
 * once, with a count for consumables.
 */
using System.Collections.Generic;
using FendaTo.Common;
using FendaTo.Common.DependencyInjection;
using UnityEngine;
using System.Linq;
using System;

namespace FendaTo.TextQuest
{
	public class Inventory : MonoBehaviour
	{
		public const string OVERBURDENED_TEXT = "You are overburdened! You will have to drop something to pick up the OBJECTNAME.";
		public const string FULL_TEXT = "Your inventory is full! You will have to drop something to pick up the OBJECTNAME.";

		public float maxWeight = 4f;
		public int maxItems = 4;

		public List<Item> inventory = new List<Item>();
		Item equipment;
		Clothing clothing;
		Item accessory;

		public Item Equipment { get { return equipment; } }
		public Clothing Clothing { get { return clothing; } }
		public Item Accessory { get { return accessory; } }
		/// <summary>
		/// Unity's object check treats a missing or destroyed item as an empty slot, giving
		/// ItemId.None.
		/// </summary>
		public ItemId EquipmentId { get { return equipment ? equipment.ItemId : ItemId.None; } }
		public ItemId ClothingId { get { return clothing ? clothing.ItemId : ItemId.None; } }
		public ItemId AccessoryId { get { return accessory ? accessory.ItemId : ItemId.None; } }
		public float CurrentWeight
		{
			get
			{
				float weight = 0f;
				foreach (var item in inventory)
					weight += item.weight;

				return weight;
			}
		}

		public int TreasureCount
		{
			get
			{
				int treasureAmount = 0;
				foreach (var item in inventory)
				{
					// Equippable items are counted as treasure as well.
					if (item.itemType == ItemType.Equippable || item.itemType == ItemType.Treasure)
						treasureAmount += 1;
				}

				return treasureAmount;
			}
		}


		public int ItemCount
		{
			get
			{
				return Contents.Count;
			}
		}

		public bool Overburdened
		{
			get
			{
				// Uses >= while CanCarryItem uses >: with maxWeight 4, a player holding 3 may pick
				// up a 1-weight item, and Overburdened is true afterwards; the item count works
				// the same way.
				return CurrentWeight >= maxWeight;
			}
		}

		public bool InventoryFull
		{
			get
			{
				return ItemCount >= maxItems;
			}
		}

		public List<Item> Contents { get { return inventory; } }


		public List<Item> CombatItems
		{
			get
			{
				var combatItems = new List<Item>();
				foreach (var item in Contents)
					if (item.combatEffect != ItemCombatEffect.None)
						combatItems.Add(item);
				return combatItems;
			}
		}

		public bool CanCarryItem(Item item)
		{
			// The new item is added into the test: 4 items with maxItems 4 gives 5 > 4, so nothing
			// more fits. AddItemToInventory checks neither limit itself.
			if (CurrentWeight + item.weight > maxWeight || ItemCount + 1 > maxItems)
				return false;
			return true;
		}

		public struct ItemDisplay
		{
			public string displayText;
			public TextColors itemColor;
		}

		ItemDisplay DisplayItem(Item _item)
		{
			ItemDisplay itemDisplay = new ItemDisplay();
			itemDisplay.displayText = !_item.IsLit ? _item.Name : _item.Name + " (Light)";
			itemDisplay.itemColor = _item.textColor;

			// CheckItemAmount counts only consumables and returns 0 for anything else. So three
			// potions sharing an id read "x 3", while duplicate non-consumables get no suffix.
			if (CheckItemAmount(_item) > 1)
				itemDisplay.displayText = itemDisplay.displayText + " x " + CheckItemAmount(_item);

			return itemDisplay;
		}

		int CheckItemAmount(Item _item)
		{
			int count = 0;
			if (_item.itemType == ItemType.Consumable)
			{
				foreach (var item in Contents)
				{
					if (item.ItemId == _item.ItemId)
						count++;
				}
				return count;
			}
			return count;
		}

		public Item FindItem(ItemId itemId)
		{
			return inventory.FirstOrDefault(item => item.ItemId == itemId);
		}

		/// <summary>
		/// Matching ignores case and the loop never breaks, so when two held items share a name,
		/// the one later in the sorted list is returned.
		/// </summary>
		public Item FindItem(string _name)
		{
			Item item = null;
			for (int i = 0; i < inventory.Count; i++)
			{ 
				if (inventory[i].names.ConvertAll(d => d.ToLower()).Contains(_name.ToLower()))
				{
					item = inventory[i];
				}
			}
			return item;
		}

		/// <summary>
		/// With returnSameId false, only the first item per id is kept; every match here shares
		/// itemId, so that means at most one item.
		/// </summary>
		public List<Item> FindItems(ItemId itemId, bool returnSameId = true)
		{
			var itemList = new List<Item>();
			for (int i = 0; i < inventory.Count; i++)
			{
				if (inventory[i].itemId == itemId)
				{
					if (returnSameId || !returnSameId && itemList.Find(it => it.itemId == inventory[i].itemId) == null)
						itemList.Add(inventory[i]);
				}
			}

			return itemList;
		}

		/// <summary>
		/// Several ids can share a name, so false yields one item for each matching id.
		/// </summary>
		public List<Item> FindItems(string _name, bool returnSameId = true)
		{
			var items = new List<Item>();
			for (int i = 0; i < inventory.Count; i++)
			{ 
				if (inventory[i].names.ConvertAll(d => d.ToLower()).Contains(_name.ToLower()))
				{
					if (returnSameId || !returnSameId && items.Find(it => it.itemId == inventory[i].itemId) == null)
						items.Add(inventory[i]);
				}
			}

			return items;
		}

		public void ClearInventory()
		{
			// Equipped slots are cleared first so their unequip runs while the items still exist.
			EquipItem(null);
			EquipClothes(null);
			EquipAccessory(null);
			// Walking backward keeps the unvisited indices valid as each call shrinks the list,
			// and destroy hands each removed item to PoolManager.
			for (int i = inventory.Count - 1; i >= 0; i--)
			{
				RemoveItemFromInventory(inventory[i], true);
			}

			inventory.Clear();
		}

		/// <summary>
		/// Acts only while a hero exists. The current item is unequipped first, then the new one is
		/// parented to the hero's EquipPoint at its own equip offset and rotation; null just
		/// empties the slot. CheckDark runs after every change.
		/// </summary>
		public void EquipItem(Item item)
		{
			if (Global.HeroReference != null)
			{
				if (equipment != null)
				{
					equipment.Unequip("Unequipped OBJECTNAME", true);
				}

				if (item != null)
				{
					item.transform.SetTransformParent(Global.Hero.EquipPoint, item.equipPos,
						Quaternion.Euler(item.equipRot), Vector3.one);
					item.Equip();
				}

				equipment = item;
				Global.Hero.CheckDark();
			}
		}

		public void UnequipItem()
		{
			if (equipment != null)
			{
				EquipItem(null);
			}
		}

		public void EquipClothes(Clothing clothes)
		{
			if (Global.HeroReference != null)
			{
				if (clothing != null)
				{
					clothing.Unequip("Unequipped OBJECTNAME", true);
				}

				if (clothes != null)
				{
					// Clothing is attached to the hero's root transform, not the EquipPoint.
					clothes.transform.SetTransformParent(Global.Hero.transform, clothes.equipPos,
						Quaternion.Euler(clothes.equipRot), Vector3.one);
					clothes.Equip();
				}
				clothing = clothes;
				Global.Hero.CheckDark();
			}
		}

		public void UnequipClothes()
		{
			if (clothing != null)
			{
				EquipClothes(null);
			}
		}

		public void EquipAccessory(Item item)
		{
			if (Global.HeroReference != null)
			{
				if (accessory != null)
				{
					accessory.Unequip("Unequipped OBJECTNAME", true);
				}

				if (item != null)
				{
					item.transform.SetTransformParent(Global.Hero.transform, item.equipPos,
						Quaternion.Euler(item.equipRot), Vector3.one);
					item.Equip();
				}

				accessory = item;
				Global.Hero.CheckDark();
			}
		}

		public void UnequipAccessory(bool outputText = true, bool space = true)
		{
			if (accessory != null)
			{
				// The message is printed before the slot is cleared, because accessory is null
				// afterwards.
				if (outputText)
					Parser.OutputResult($"Unequipped {accessory.Name}.", space);
				EquipAccessory(null);
			}
		}

		public void ObtainItem(Item item)
		{
			// The item is hidden and parented under this object but stays alive, which lets
			// DropItem restore it later.
			item.InteractionCollider.enabled = false;
			item.Model.SetActive(false);
			if (item.GetComponent<ObjectRotation>() != null)
				item.GetComponent<ObjectRotation>().enabled = false;
			item.transform.parent = transform;
			AddItemToInventory(item);
		}

		public void DropItem(ItemId itemId)
		{
			if (Global.HeroReference != null)
			{
				// The first held item with this id is the one dropped.
				var item = FindItem(itemId);
				var pos = Global.Hero.GetItemDropPoint();
				item.Model.SetActive(true);
				item.InteractionCollider.enabled = true;

				if (item.GetComponent<ObjectRotation>() != null)
				{
					item.GetComponent<ObjectRotation>().enabled = true;
					item.GetComponent<ObjectRotation>().Initialize();
				}

				item.transform.position = pos;
				// MoveGameObjectToScene accepts only root objects, so the parent has to be cleared
				// first.
				item.transform.parent = null;
				UnityEngine.SceneManagement.SceneManager.MoveGameObjectToScene(item.gameObject, UnityEngine.SceneManagement.SceneManager.GetActiveScene());

				// Without destroy, the removal records the item's world coordinate in Session
				// again.
				RemoveItemFromInventory(item);
			}
		}

		public void AddItemToInventory(Item _item)
		{
			inventory.Add(_item);

			Session.RemoveItemCoordinate(_item);
			Session.AddInventoryItem(_item);
			// The list is sorted after every add, so its order comes from id names, not from
			// pickup order.
			inventory.Sort((x, y) => x.ItemId.name.CompareTo(y.ItemId.name));
		}

		public void RemoveItemFromInventory(Item _item, bool destroy = false, bool removeAll = false)
		{
			if (_item == null)
				return;


			// Holding is checked by reference; passing an item that is not held prints a message
			// instead.
			if (inventory.FirstOrDefault(obj => obj == _item) != null)
			{
				if (removeAll)
				{
					// Every held item sharing the id is removed, not only the instance passed in.
					var items = FindItems(_item.itemId);
	
					inventory.RemoveAll(obj => items.Contains(obj));
					items.ForEach(i => Session.RemoveInventoryItem(i));
	
					if (destroy)
					{
						for (int i = 0; i < items.Count; i++)
						{
							PoolManager.Recycle(items[i].gameObject);
						}
					}
				}
				else
				{
					Debug.Log(inventory == null);
					// Removes the first held item with the same id, which can be a different
					// instance from the one passed.
					var item = inventory.FirstOrDefault(ri => ri != null && ri.itemId == _item.itemId);
					if (item != null)
					{
						Session.RemoveInventoryItem(item);
						Contents.Remove(item);
						
						if (destroy)
							PoolManager.Recycle(item.gameObject);
						else
							Session.AddItemCoordinate(item);
					}
				}
			}
			else
				Parser.OutputResult("You don't have a " + _item.Name, true);
		}

		public void DisplayInventory()
		{
			if (inventory.Count == 0)
			{
				UI.Get<InputView>().ShowSingleText("You are empty handed.", true, false, TextColors.Default);
				return;
			}

			int visibleCount = 0;
			for (int i = 0; i < inventory.Count; i++)
			{
				if (inventory[i].itemType != ItemType.Invisible)
					visibleCount++;
				// When every item is Invisible, the check at the last index shows the empty-handed
				// text.
				if (i == inventory.Count - 1 && visibleCount == 0)
				{
					UI.Get<InputView>().ShowSingleText("You are empty handed.", true, false, TextColors.Default);
					return;
				}
			}

			UI.Get<InputView>().ShowSingleText("Inventory contains:", true, false, TextColors.Default);

			var itemList = new List<Item>();
			for (int i = 0; i < inventory.Count; i++)
			{
				// Each id is listed once, so duplicates collapse into a single line.
				if (!itemList.Find(it => it.itemId == inventory[i].itemId) && inventory[i].itemType != ItemType.Invisible)
				{
					itemList.Add(inventory[i]);
					ItemDisplay itemDisplay = DisplayItem(inventory[i]);
					UI.Get<InputView>().ShowSingleText(" " + itemDisplay.displayText, false, false, itemDisplay.itemColor);
				}
			}

			UI.Get<InputView>().ShowSingleText(string.Empty, false, false, TextColors.Default);
		}
	}
}
