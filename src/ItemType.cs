using UnityEngine;

//Item
/// <summary>
/// An enum showing all possible item category types.
/// </summary>
public enum ItemType : byte
{
	#region -

	Default = 10,

	Consumable = 20,

	Equippable = 30,//order of equippable evaluation = left, right, head

	Invisible = 40,

	Treasure = 50
	#endregion
};
