using System;
using UnityEngine;

//Control verbs
/// <summary>
/// An enum flag for each effect type a verb action will result in.
/// </summary>
[Flags]
public enum VerbType : int
{
	#region -

	Take = 1,//add
	Drop = 2,//remove

	Equip = 4,//add
	Unequip = 8,//remove

	Wave = 16,

	Combine = 32,

	Insert = 64,
	Extract = 128,

	Eat = 256,
	Drink = 512,

	Open = 1024,//add
	Close = 2048,//remove

	Unlock = 4096,//add
	Lock = 8192,//remove	

	Light = 16384,
	Extinguish = 32768,

	Read = 65536,
	Examine = 131072,

	Enter = 262144,//add
	Exit = 524288,//remove

	Climb = 1048576,

	Hit = 2097152,

	Rest = 4194304,

	Move = 8388608,

	Select = 16777216,

	Perform = 33554432,

	Speak = 67108864,
	Insult = 134217728,

	#endregion
};
