using System.Collections.Generic;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;

namespace FendaTo.Host
{
	/// <summary>
	/// The first level's objects, in a row two metres ahead of the spawn point (the hero faces +z):
	/// the chest straight ahead, then every two metres to the right the door, the crate, a panel
	/// (dial and two levers), the ladder, the old man and the altar; to the left, on a shelf, the
	/// lantern and the sword. Strafing half a second ("/D 0.5") moves the hero one place.
	/// </summary>
	public static partial class SceneContent
	{
		static partial void TutorialObjects()
		{
			LevelManager manager = UnityEngine.Object.FindObjectOfType<LevelManager>();
			manager.hintInfo = GamePrefabs.Data("Hints.json");
			manager.UpdateHints();
			manager.items = new[] { Shelf("Lantern", -2f, "Tutorial_Lantern_Taken"), Shelf("Heros_Sword", -4f, "Tutorial_Sword_Taken") };

			Reachable(Object<Container>("Chest.json", Row(0)));

			Door door = Object<Door>("Door.json", Row(2));
			door.Model.AddComponent<Animator>();
			door.Model.AddComponent<AnimationModule>();
			Reachable(door);

			Reachable(Object<Container>("Crate.json", Row(4)));

			var dial = Object<DialSwitch>("Dial.json", Row(6));
			var lever = Object<LeverSwitch>("Lever.json", Row(6));
			var ironLever = Object<CombinableSwitch>("IronLever.json", Row(6));
			ironLever.uncombinedText = ironLever.objectInfoJson;
			ironLever.combinedText = GamePrefabs.Data("Objects/IronLeverFixed.json");
			ironLever.gameObject.AddComponent<UpdateCombinableSwitchData>().target = ironLever;
			var panel = new GameObject("Panel");
			panel.SetActive(false);
			panel.transform.position = Row(6);
			var complex = panel.AddComponent<ComplexObject>();
			complex.interactiveObjects = new List<InteractiveObject> { dial, lever, ironLever };
			GamePrefabs.Child(panel.transform, "Model").AddComponent<BoxCollider>();
			panel.transform.Find("Model").gameObject.AddComponent<ModelModule>();
			panel.SetActive(true);
			Reachable(complex);

			var ladder = Object<ClimbableObject>("Ladder.json", Row(8));
			ladder.climbableDirections[0].targetPoint = Point("Ladder Top", new Vector3(8f, 3f, 0.8f));
			ladder.climbableDirections[1].targetPoint = Point("Ladder Bottom", new Vector3(8f, 0f, 0f));
			var ledge = Point("Ledge", new Vector3(8f, 2.5f, 0.8f)).gameObject.AddComponent<BoxCollider>();
			ledge.size = new Vector3(1f, 1f, 0.6f);
			Reachable(ladder, 6f);

			var man = Object<Character>("OldMan.json", Row(10));
			man.unrecognizedPhrase.output = "\"Eh? Speak up,\" says the OBJECTNAME.";
			man.phrases.Add(new CharacterPhrase { words = new List<string> { "key", "keys", "door" }, output = "\"The rusty key opens the door,\" says the OBJECTNAME." });
			man.phrases.Add(new CharacterPhrase { words = new List<string> { "lever", "levers", "dial" }, output = "\"The iron lever has lost its handle,\" says the OBJECTNAME." });
			Reachable(man);

			var altar = Object<CombinationObject>("Altar.json", Row(12));
			Verb combine = altar.GetVerb(VerbType.Combine);
			combine.requiredItems.Add(CollectionManager.Find<ItemId>("Bread"));
			combine.items.Add(new ItemCheck { itemId = CollectionManager.Find<ItemId>("Potion"), output = "The bread sinks into the altar and a potion rises in its place. You take it." });
			Reachable(altar);
		}

		static Vector3 Row(float x)
		{
			return new Vector3(x, 0f, 2f);
		}

		static Transform Point(string name, Vector3 position)
		{
			var point = new GameObject(name);
			point.transform.position = position;
			return point.transform;
		}

		/// <summary>An item the level spawns on a shelf at eye height until it is taken.</summary>
		static ItemSpawnInfo Shelf(string item, float x, string taken)
		{
			return new ItemSpawnInfo { itemId = CollectionManager.Find<ItemId>(item), spawnPoint = Point(item + " Shelf", new Vector3(x, 1.6f, 2f)), dataVariableId = CollectionManager.Find<DataId>(taken) };
		}

		/// <summary>
		/// Makes the object's model what the interaction ray finds: on layer 9, with a collision
		/// module, tall enough (two metres) to meet the ray from the hero's eyes.
		/// </summary>
	}
}
