/*
 * Byte enums for combat actions, equip points and combat phases. Phase values rise in steps of
 * five, except Battle_End at 27.
 */
namespace FendaTo.TextQuest
{
	public enum CombatAction : byte
	{
		Battle = 5,
		Item = 10,
		Flee = 15,
	}
	public enum CombatEquipPoint : byte
	{
		None = 0,
		Hand = 5,
		Head = 10,
	}
	public enum CombatPhase : byte
	{
		None = 0,
		Start = 5,
		ActionSelect = 10,
		ItemSelect = 15,
		ItemConfirm = 20,
		Battling = 25,
		Battle_End = 27,
		Fleeing = 30,
		Fled = 35,
		Victory = 40,
		Defeat = 45,
		Special = 50,
	}
}
