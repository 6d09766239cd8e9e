/// <summary>
/// Grouped by ranges: weapons 20 to 94, keys from 100, consumables from 150, accessories from 500,
/// test items from 2000.
/// </summary>
public enum ActorId : int
{
	None = 0,
		Self = 5,
	
	Hands = 6,
		Lantern = 10,

	Heros_Sword = 20,
	Tempered_Brand = 30,
	Bloody_Calibur = 40,
	Holy_Edge = 50,
	Effugent_Blade = 60,
	Thiefs_Knife = 70,
	Warriors_Axe = 80,
	Water_Stone = 90,
	Magma_Stone = 92,
	Shadow_Stone = 94,
		
	Keys = 100,
		Rusty_Key = 105,
		Silver_Key = 110,
		Gold_Key = 115,
		Iron_Key = 120,
		Crystal_Key = 125,
	
		Potion = 150,
		Apple = 155,
		Bread = 160,
		Wheat = 165,
	
	Canyon_Note = 200,
	Red_Herring = 210,
	
	Gold_Ring = 500,
	Wizard_Cap = 505,
	Silver_Bell = 510,
	Circlet = 515,

	/// <summary>
	/// Test_Item_1, 2 and 3 are items specifically for testing whether colors and adjectives work right.
	/// </summary>
	Test_Item_1 = 2000,
	Test_Item_2 = 2003,
	Test_Item_3 = 2006,

}
