using UnityEngine;

/// <summary>
/// An enum for all the success and fail responses available that performs some game logic.
/// </summary>
public enum SuccessEffectId : int
{
	#region -

		Text_Only = 10,
		Redirect = 15,//redirect to new verb+target.

		Add_To_Inventory = 20,
		Remove_From_Inventory = 21,

		Equip = 30,
		Unequip = 31,

		Light = 40,
		Extinguish = 41,

		Combine_Items = 50,

		Drop_Item = 60,
		#endregion
};
