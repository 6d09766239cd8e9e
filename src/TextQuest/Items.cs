using CinemaDirector;
using System;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	#region Interfaces and Enum

	//Interface for defining a public accessible, quick CombineWithItem method for items and the main Item class.
	public interface ICombinable
	{
		void CombineWithItem(Item item);
	}

	/// <summary>
	/// None is zero and is the default.
	/// </summary>
	public enum ItemCombatEffect : byte
	{
		#region

		None = 0,

		Heal = 10,

		Damage = 20,

		Equip = 30,

		#endregion
	}

	#endregion

	#region Level classes
	public enum EnemyId : byte
	{
		None = 0,

		Giant_Spider = 10,
		Sewer_Troll = 20,
	}
	#endregion

	#region Class Stuff

	/// <summary>
	/// Gaps of two between weapon types leave room for new ones.
	/// </summary>
	public enum WeaponType : byte
	{
		None = 0,

		Puncture = 10,

		Slash = 12,

		Blunt = 14,

		Melee = 16
	}

	#endregion
}
