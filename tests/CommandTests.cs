/*
 * Drives the first level's typed commands through a GameRun started with NewGame. Slash lines
 * press keys or move: "/W", "/A", "/S" and "/D" with a distance, and "/E" to interact. Plain lines
 * go to the console. Walk closes the console if it is open, strafes along the row described in the
 * class summary and presses interact. Say cuts the output down to the reply to the line just
 * entered. Give and Carries add and look up inventory items by their ItemId names. The tests check
 * replies, Session flags set by objects, inventory contents and what survives a save and load.
 */
using System.IO;
using System.Text.RegularExpressions;
using FendaTo.Common;
using FendaTo.Host;
using FendaTo.TextQuest;
using UnityEngine;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>
	/// Typed commands in the first level. The hero starts facing the chest; the level's objects
	/// stand in a row, one place (two metres, "/D 0.5") apart: chest 0, door 1, crate 2, panel 3,
	/// ladder 4, old man 5, altar 6; the lantern at -1 and the sword at -2.
	/// </summary>
	public class CommandTests
	{
		static GameRun Start()
		{
			var game = new GameRun();
			game.NewGame();
			return game;
		}

		/// <summary>Closes the console, strafes by the given number of places and presses the interact key.</summary>
		static string Walk(GameRun game, int places)
		{
			// Movement keys are not handled while the console is open, so an empty line closes it
			// first.
			if (UI.Get<InputView>().IsOpen) game.Enter("");
			// Each place is 0.5 of the strafe distance, and the invariant culture keeps a dot as
			// the decimal point. For example, 3 places gives "/D 1.5" and -1 gives "/A 0.5".
			if (places != 0) game.Enter((places > 0 ? "/D " : "/A ") + (System.Math.Abs(places) * 0.5f).ToString(System.Globalization.CultureInfo.InvariantCulture));
			return game.Enter("/E");
		}

		/// <summary>Enters a line and returns the console's reply to it, from the echoed line on.</summary>
		static string Say(GameRun game, string line)
		{
			// Four spaces after each newline are dropped, so indented console lines compare as the
			// asserts write them.
			string text = game.Enter(line).Replace("\n    ", "\n");
			// The last echo is used, so a line entered before does not pick up the earlier reply.
			// If there is no echo, the whole text is returned.
			int at = text.LastIndexOf(">" + line);
			return at < 0 ? text : text.Substring(at);
		}

		static void Give(string itemName)
		{
			Item prefab = Global.ItemDatabase.FindItem(CollectionManager.Find<ItemId>(itemName));
			Global.Get<Inventory>().ObtainItem(PoolManager.Request(prefab));
		}

		static bool Carries(string itemName)
		{
			return Global.Get<Inventory>().FindItem(CollectionManager.Find<ItemId>(itemName)) != null;
		}

		[Fact]
		public void InteractKeyOpensTheConsoleWithWhatIsInReach()
		{
			using (GameRun game = Start())
			{
				UnityEngine.UI.Image reticle = UI.Get<HUDView>().reticle;
				// The reticle is 64 × 64 while an object is within reach and 8 × 8 when none is.
				Assert.Equal(new Vector2(64f, 64f), reticle.rectTransform.sizeDelta);
				Assert.Contains("A wooden chest sits in front of you.", Say(game, "/E"));
				Assert.True(UI.Get<InputView>().IsOpen);
				game.Enter("");
				// A click with the left mouse button interacts just like E.
				Assert.Contains("A wooden chest sits in front of you.", Say(game, "/Mouse0"));

				game.Enter("", "/S 0.5");
				Assert.Equal(new Vector2(8f, 8f), reticle.rectTransform.sizeDelta);
				// One step back leaves the chest out of reach. Interacting then reports this, and
				// the console stays closed.
				Assert.Contains("(Not close enough)", game.Enter("/E"));
				Assert.False(UI.Get<InputView>().IsOpen);

				// Stepping forward again and right by 1.5 (three places) reaches the panel. Its
				// description joins the dial and both levers.
				game.Enter("/W 0.5", "/D 1.5");
				Assert.Contains("A dial with a sun, a moon and a star.\n  A wooden lever sticks out of the panel.\n  An iron lever with no handle.", Say(game, "/E"));
			}
		}

		[Fact]
		public void ChestKeyDoorInventoryAndAMisspeltWord()
		{
			using (GameRun game = Start())
			{
				var build = EngineHost.SceneBuilder;
				// The scene builder is wrapped so that the Castle scene is built as the castle
				// level, spawning at its entrance. Every other scene goes to the previous builder,
				// kept in build.
				EngineHost.SceneBuilder = scene => { if (scene == Scenes.Castle) SceneContent.Level<LevelManager>(LevelId.Castle, SpawnPointId.CastleEntrance); else build(scene); };
				game.Enter("/E");
				Assert.Contains("You lift the heavy lid.\nThe wooden chest's contents are:\n  A rusty key.\n  A silver key.\n  A red apple.", Say(game, "open chest"));
				Assert.Contains(">take key\nDone.", Say(game, "take key"));
				Assert.Contains("Inventory contains:\n\n Rusty Key", Say(game, "inventory"));
				Walk(game, 1);
				// Taking "key" from the chest took only the rusty one, and it fits the door.
				Assert.Contains("The rusty key turns in the lock. Click!", Say(game, "unlock door with key"));
				Assert.Contains("I do not understand the word 'opne'.", Say(game, "opne door"));
				game.Enter("open door", "start");
				Assert.Equal(LevelId.Castle, TextQuestSceneLoader.CurrentLevel);
			}
		}

		[Fact]
		public void BuiltInCommands()
		{
			using (GameRun game = Start())
			{
				game.Enter("/E");
				Assert.Contains("You are empty handed.", Say(game, "inventory"));
				// The verb count shown by "verbs" is fixed at 28 by this check.
				Assert.Contains("There are 28 accepted verb types", Say(game, "verbs"));
				Assert.Contains("Interact        - E", Say(game, "help"));
				Assert.Contains("Wheee!", Say(game, "jump"));
				// The hint depends on progress: before the chest is opened it names that step, and
				// after it points to the keys.
				Assert.Contains("press E and type 'open chest'", Say(game, "hint"));
				game.Enter("open chest");
				Assert.Contains("One of the keys in the chest opens the door.", Say(game, "hint"));
				Assert.Contains("Game Saved", Say(game, "save"));
				// Saving writes exactly one Hero_*.tqs file into the Saves folder.
				Assert.Single(Directory.GetFiles(Path.Combine(game.DataDir, "Saves"), "Hero_*.tqs"));
				game.Enter("clear");
				Assert.Equal(string.Empty, UI.Get<InputView>().outputLabel.text);
				game.Enter("load");
				Assert.True(UI.Get<LoadGameView>().IsOpen);
			}
		}

		[Fact]
		public void SuggestionsHistoryAndAnEmptyLine()
		{
			using (GameRun game = Start())
			{
				game.Enter("/E");
				// Partial words show suggestions while hints are on. The backspaces erase the
				// typed letters before the setting is turned off, and with it off "cl" suggests
				// nothing.
				Input.TypeText("op");
				game.Host.Settle();
				Assert.Contains("open", game.Host.ScreenText);
				Input.TypeText("\b\b");
				GameSettings.SetBool(SettingsUtility.SettingsId.GameShowWordHints, false, SettingsUtility.SettingsType.Game);
				Input.TypeText("cl");
				game.Host.Settle();
				Assert.DoesNotContain("close", game.Host.ScreenText);
				Input.TypeText("\b\b");

				// Up arrow recalls history from the newest line back, and Down arrow moves forward
				// again.
				game.Enter("examine chest", "open chest", "/UpArrow");
				TMPro.TMP_InputField field = UI.Get<InputView>().input;
				Assert.Equal("open chest", field.text);
				game.Enter("/UpArrow");
				Assert.Equal("examine chest", field.text);
				game.Enter("/DownArrow");
				Assert.Equal("open chest", field.text);

				// Twelve backspaces cover the ten letters of "open chest". An empty line then
				// closes the console and gives movement control back to the hero.
				Input.TypeText(new string('\b', 12));
				game.Enter("");
				Assert.False(UI.Get<InputView>().IsOpen);
				Assert.True(Global.Hero.movement.canControl);
			}
		}

		[Fact]
		public void LeverDialAndCombinableSwitch()
		{
			using (GameRun game = Start())
			{
				Walk(game, 3);
				// A lever's state is kept in a Session flag, so repeating the same direction only
				// reports that it is already there.
				Assert.Contains("The Wooden Lever has been activated.", Say(game, "pull lever down"));
				Assert.True(Session.GetBool("Tutorial_Lever_Down"));
				Assert.Contains("The Wooden Lever is already activated.", Say(game, "pull wooden lever down"));
				Assert.Contains("The Wooden Lever has been deactivated.", Say(game, "push lever up"));
				Assert.False(Session.GetBool("Tutorial_Lever_Down"));

				// A turn with no direction asks a question, and the next line, "clockwise",
				// answers it. Starting at the sun, clockwise gives the moon (index 1), "right"
				// gives the star, and anticlockwise returns to the moon.
				Assert.Contains("Which way would you like to turn the Dial?", Say(game, "turn dial"));
				Assert.Contains("Click.\nThe dial points to the moon.", Say(game, "clockwise"));
				Assert.True(Session.GetBool("Tutorial_Dial_Moon"));
				Assert.Equal(1, Session.GetInt("Tutorial_Dial"));
				Assert.Contains("The dial points to the star.", Say(game, "turn dial right"));
				Assert.Contains("The dial points to the moon.", Say(game, "spin dial anticlockwise"));
				Assert.False(Session.GetBool("Tutorial_Dial_Star"));

				int ironSuccesses = 0;
				// VerbSuccess counts successful verbs on the iron lever. Pulling it without the
				// handle does not count. Attaching the handle counts once, takes the handle from
				// the inventory and sets Tutorial_Handle_Fitted.
				Object.FindObjectOfType<CombinableSwitch>().VerbSuccess += (io, verb) => ironSuccesses++;
				Assert.Contains("The Iron Lever seems to be missing something.", Say(game, "pull iron lever down"));
				Assert.Equal(0, ironSuccesses);
				Give("Iron_Handle");
				Assert.Contains("You fit the handle onto the iron lever.", Say(game, "attach handle to iron lever"));
				Assert.Equal(1, ironSuccesses);
				Assert.False(Carries("Iron_Handle"));
				Assert.True(Session.GetBool("Tutorial_Handle_Fitted"));
				Assert.Contains("An iron lever with a sturdy handle.", Say(game, "examine iron lever"));
				Assert.Contains("The Iron Lever has been activated.", Say(game, "pull iron lever down"));
				Assert.True(Session.GetBool("Tutorial_Iron_Lever_Down"));

				// The game is saved and then loaded from slot 1, with the load confirmed. The
				// fitted handle and the dial's position (the moon, so clockwise gives the star)
				// must both survive.
				game.Enter("save", "load", "1", "l", "y", "start");
				Walk(game, 3);
				Assert.Contains("An iron lever with a sturdy handle.", Say(game, "examine iron lever"));
				Assert.Contains("The dial points to the star.", Say(game, "turn dial clockwise"));
			}
		}

		[Fact]
		public void FollowUpQuestionsAreAnsweredOnTheNextLine()
		{
			using (GameRun game = Start())
			{
				game.Enter("/E", "open chest", "take all");
				// A noun that fits two carried items makes the parser ask which one, and the next
				// line is read as the answer.
				Assert.Contains("Which key would you like to drop?\nRusty Key, or Silver Key?", Say(game, "drop key"));
				// Each answer feeds the open question. The unmatched "golden" comes back inside a
				// new question, "rusty" alone brings back the general one, and "rusty key" finally
				// drops the key.
				Assert.Contains(">golden\nWhich golden  would you like to drop?", Say(game, "golden"));
				Assert.Contains("What would you like to drop?", Say(game, "rusty"));
				Assert.Contains(">rusty key\nDropped.", Say(game, "rusty key"));
				Assert.False(Carries("Rusty_Key"));
				Assert.True(Carries("Silver_Key"));

				Give("Rusty_Key");
				Walk(game, 1);
				Assert.Contains("What would you like to unlock the door with?", Say(game, "unlock door"));
				Assert.Contains("Which key would you like to unlock the Heavy Door with?\nRusty Key, or Silver Key?", Say(game, "key"));
				game.Enter("golden");
				Assert.Contains("What would you like to unlock the door with?", Say(game, "rusty"));
				Assert.Contains("Which key would you like to unlock the Heavy Door with?\nRusty Key, or Silver Key?", Say(game, "key"));
				Assert.Contains("The rusty key turns in the lock. Click!", Say(game, "rusty"));
				// Once a question has been answered, the next line is a new sentence, and "door"
				// alone has no verb.
				Assert.Contains("There were no verbs in that sentence!", Say(game, "door"));

				// An adjective added to the carried key at run time lets "old rusty" pick it out.
				Global.Get<Inventory>().FindItem(CollectionManager.Find<ItemId>("Rusty_Key")).adjectives.Add("old");
				game.Enter("drop key");
				Assert.Contains(">old rusty\nDropped.", Say(game, "old rusty"));
			}
		}

		[Fact]
		public void AdjectivesAndSeveralObjects()
		{
			using (GameRun game = Start())
			{
				game.Enter("/E");
				// Clauses joined by "and" are handled in turn. "take all" fails because the chest
				// is still closed.
				Assert.Contains("An old wooden chest with a heavy lid.\nYou can't do that.", Say(game, "examine chest and take all"));
				game.Enter("open chest");
				Assert.Contains(">take silver key\nDone.", Say(game, "take silver key"));
				Assert.True(Carries("Silver_Key") && !Carries("Rusty_Key"));
				Assert.Contains("You used 'silver' in a way I don't understand.", Say(game, "drop silver"));
				Assert.Contains("I don't see a golden key around here!", Say(game, "open chest with golden key"));
				// Several objects are answered one per line, each prefixed with its name. "key"
				// now means only the rusty key, since the silver one is already carried.
				Assert.Contains("Rusty Key: Done.\nRed Apple: Done.", Say(game, "take key and apple"));
				Assert.Contains("You used 'and' in a way I don't understand.", Say(game, "take chest and"));
				// Two verbs in one sentence are refused.
				Assert.Contains("There were too many verbs in that sentence!", Say(game, "take drop chest"));
			}
		}

		[Fact]
		public void UnknownWordsQuotesObscenitiesAndHomages()
		{
			using (GameRun game = Start())
			{
				game.Enter("/E");
				// "the" is skipped, and every unknown word is listed in one message.
				Assert.Contains("I do not understand the words: 'frob', and 'zorb'.", Say(game, "take the frob and zorb"));
				// Text in quotes is echoed back without being parsed.
				Assert.Contains(">\"hello there\"\nhello there", Say(game, "\"hello there\""));
				Assert.Contains("Such language!", Say(game, "open the damn chest"));
				Assert.Contains("Nothing happens.", Say(game, "xyzzy"));
				// A count and a plural ("2 chests") still resolve to the chest.
				Assert.Contains("I don't think that Wooden Chest would agree with you.", Say(game, "eat 2 chests"));
				Assert.Contains("I don't see a door around here!", Say(game, "open door"));
			}
		}

		[Fact]
		public void CapacityOfTheChestAndTheInventory()
		{
			using (GameRun game = Start())
			{
				game.Enter("/E", "open chest");
				// The apple is still in the chest, not in the inventory.
				Assert.Contains("The Red Apple isn't in your inventory.", Say(game, "drop apple up"));
				Give("Bread");
				// With the chest holding the rusty key, silver key and apple there is no room for
				// bread. Once the apple is taken, the bread fits, so the chest holds three things.
				Assert.Contains("There is no room.", Say(game, "put bread in chest"));
				game.Enter("take apple");
				Assert.Contains(">put bread in chest\nDone.", Say(game, "put bread in chest"));
				Give("Potion");
				Give("Wizard_Cap");
				Give("Wizard_Note");
				// Apple, potion, cap and note fill the inventory's four slots, so the key, the
				// lantern and the sword are all refused, and neither taken flag is set.
				Assert.Contains("Your inventory is full! You will have to drop something to pick up the Rusty Key.", Say(game, "take rusty key"));
				Assert.Contains("Your inventory is full! You will have to drop something to pick up the Rusty Key.", Say(game, "take rusty key up"));
				Assert.False(Carries("Rusty_Key"));
				Walk(game, -1);
				Assert.Contains("Your inventory is full! You will have to drop something to pick up the Lantern.", Say(game, "take lantern"));
				Walk(game, -1);
				Assert.Contains("Your inventory is full! You will have to drop something to pick up the Hero's Sword.", Say(game, "take sword"));
				Assert.False(Session.GetBool("Tutorial_Lantern_Taken") || Session.GetBool("Tutorial_Sword_Taken"));
				// Two places right brings the hero back from the sword to the chest. Drinking the
				// potion frees a slot, so the key can then be taken.
				Walk(game, 2);
				game.Enter("close chest");
				Assert.Contains("A rusty key.", Say(game, "open chest"));
				game.Enter("drink potion");
				Assert.Contains(">take rusty key\nDone.", Say(game, "take rusty key"));
			}
		}

		[Fact]
		public void LockedAndUnlockedDoorAndCrate()
		{
			using (GameRun game = Start())
			{
				Give("Silver_Key");
				Walk(game, 1);
				Assert.Contains("The Heavy Door is locked.", Say(game, "open door"));
				// The silver key does not fit the door, but it does unlock the crate.
				Assert.Contains("How exactly does one unlock a Heavy Door with a Silver Key?", Say(game, "unlock door with silver key"));
				Assert.Contains("The Heavy Door is already closed.", Say(game, "close door"));

				Walk(game, 1);
				Assert.Contains("The Small Crate is locked.", Say(game, "open crate"));
				Assert.Contains("The silver key turns. Click!", Say(game, "unlock crate with silver key"));
				Assert.Contains("The Small Crate is already unlocked.", Say(game, "unlock crate"));
				Assert.Contains("The lid creaks open.\nThe small crate's contents are:\n  A pointed wizard's cap.", Say(game, "open crate"));
				Give("Rusty_Key");
				Give("Apple");
				Give("Potion");
				// Silver key, rusty key, apple and potion fill the inventory, so the cap stays in
				// the crate.
				Assert.Contains("Your inventory is full! You will have to drop something to pick up the Wizard's Cap.", Say(game, "take cap"));
				Assert.Contains("A pointed wizard's cap.", Say(game, "examine crate"));
				Assert.Contains("The Small Crate is already open.", Say(game, "open crate"));
				Assert.Contains("You shut the crate.", Say(game, "close crate"));
				Assert.Contains("I don't see a bread around here!", Say(game, "take bread from crate"));
			}
		}

		[Fact]
		public void ItemsClothesLanternCharacterAndAltar()
		{
			using (GameRun game = Start())
			{
				Walk(game, -1);
				Assert.Contains("Taken.", Say(game, "take lantern"));
				Assert.True(Session.GetBool("Tutorial_Lantern_Taken"));
				// The lantern must be equipped before it can be lit, and "lamp" names it too.
				// Equipping turns on the HUD effect overlay; unequipping puts the lantern out and
				// turns the overlay off.
				Assert.Contains("Best equip the Lantern before lighting it.", Say(game, "light lantern"));
				Assert.Contains("Equipped Lantern.", Say(game, "equip lantern"));
				Assert.True(UI.Get<HUDView>().effectOvelay.enabled);
				Assert.Contains("The lantern flickers to life.", Say(game, "light lamp"));
				Assert.True(Global.Hero.HasLightSource);
				Assert.Contains("Extinguished Lantern.\nUnequipped.", Say(game, "unequip lantern"));
				Assert.False(UI.Get<HUDView>().effectOvelay.enabled);

				Walk(game, -1);
				game.Enter("take sword");
				Assert.Contains("Equipped hero's sword.", Say(game, "wield sword"));
				// "wield" equips, and the equipped item is the same instance that "sword" finds.
				Assert.Same(Global.Get<Inventory>().Equipment, Global.Get<Inventory>().FindItem("sword"));
				Assert.Contains("You look as heroic as ever.", Say(game, "examine self"));
				Assert.Contains("You wave your hands about.", Say(game, "wave hands"));

				Give("Wizard_Note");
				Give("Wizard_Cap");
				// The note can only be read while the cap is worn.
				Assert.Contains("Perhaps a wizard could read them.", Say(game, "read note"));
				Assert.Contains("You put on the cap. You feel wiser.", Say(game, "wear cap"));
				Assert.Contains("It reads: 'Turn the dial to the moon.'", Say(game, "read note"));
				Assert.Contains("You take off the cap.", Say(game, "remove hat"));
				game.Enter("drop sword", "drop note", "drop lantern");

				// Six places right takes the hero from the sword at -2 to the ladder at 4. "climb"
				// with no direction asks which way.
				Walk(game, 6);
				Assert.Contains("Which direction would you like to climb?", Say(game, "climb ladder"));
				Assert.Contains("Climbing up.", Say(game, "up"));
				game.Enter("/None 1", "/Return");
				// After the climb the hero stands at height 3, compared to one decimal place.
				Assert.Equal(3f, Global.Hero.transform.position.y, 1);
				Assert.Contains("You are already at the top.", Say(game, "climb up"));
				Assert.Contains("Climbing down.", Say(game, "climb down"));
				game.Enter("/None 1");

				// The old man is one place on from the ladder, and the altar one more.
				Walk(game, 1);
				Assert.Contains("\"Eh? Speak up,\" says the Old Man.", Say(game, "talk to man"));
				Assert.Contains("\"The rusty key opens the door,\" says the Old Man.", Say(game, "ask old man about door"));

				Walk(game, 1);
				Assert.Contains("How exactly does one combine an Altar with a Wizard's Cap?", Say(game, "combine altar with cap"));
				var altar = Object.FindObjectOfType<CombinationObject>();
				int altarSuccesses = 0;
				altar.VerbSuccess += (io, verb) => altarSuccesses++;
				Assert.Contains("What would you like to combine the Altar with?", Say(game, "combine altar"));
				// A pooled Bread is made known to the parser without being added to the inventory.
				// The answer therefore resolves to a bread that the altar rejects, with no success
				// counted and the altar still active.
				Parser.SetInteractedObjects(PoolManager.Request(Global.ItemDatabase.FindItem(CollectionManager.Find<ItemId>("Bread"))));
				Assert.Contains("You can't combine the Altar with the Bread.", Say(game, "bread"));
				Assert.True(altar.gameObject.activeSelf && altarSuccesses == 0);
				Give("Bread");
				// With bread carried, the combination succeeds: the bread is used up and a potion
				// is added to the inventory.
				Assert.Contains("a potion rises in its place", Say(game, "combine altar with bread"));
				Assert.True(Carries("Potion") && !Carries("Bread"));
				Assert.Contains("You feel better.", Say(game, "drink potion"));
				Assert.False(Carries("Potion"));
			}
		}
	}
}
