/*
 * Tests for continuing, loading, deleting and saving games, for the pause and game-over menus, and
 * for the two ending levels. AddScenes wraps EngineHost.SceneBuilder, so the Plains and the ending
 * scenes get known content while every other scene goes to the builder that was there before.
 * NewGame installs this wrapper before starting a game. Travel, Give, Console and Title move the
 * hero between levels, put items in the inventory, type into the interact console and wait for the
 * title screen. Most tests change session state, save, then clear Session and the inventory as a
 * restart would, and load to see what came back.
 */
using System;
using System.IO;
using System.Linq;
using FendaTo.Common;
using FendaTo.Host;
using FendaTo.TextQuest;
using UnityEngine;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>Continue, load and delete, pause, save, game over and the endings (J3–J7).</summary>
	public class SaveTests
	{



		/// <summary>
		/// The Plains (two spawn points, the second at x = 10) and the ending levels, built as the
		/// scenes would be; other scenes as the host builds them.
		/// </summary>
		static void AddScenes()
		{
			// The current builder is captured so unmatched scenes still get built; each call wraps
			// whatever builder is installed, so calling this again stacks another wrapper in
			// front.
			Action<string> build = EngineHost.SceneBuilder;
			EngineHost.SceneBuilder = scene =>
			{
				// The second Plains spawn at x = 10 is where a hero who travelled to the cabin
				// window spawn reappears on continue; PLAYERNAME in the ending messages shows up
				// as "Hero" on screen.
				if (scene == Scenes.Plains) SceneContent.Level<LevelManager>(LevelId.Plains, SpawnPointId.Plains, SpawnPointId.Plains_Cabin_Window);
				else if (scene == Scenes.CastleExit) SceneContent.Level<CastleExitManager>(LevelId.CastleExit).message = "You escaped, PLAYERNAME.";
				else if (scene == Scenes.GetLevelName(LevelId.Demo_End)) SceneContent.Level<DemoEndManager>(LevelId.Demo_End).message = "The end, PLAYERNAME.";
				else build(scene);
			};
		}

		static void NewGame(GameRun game)
		{
			AddScenes();
			game.NewGame();
		}

		/// <summary>Goes to a level as a scene transition does; "start" at the end of the loading screen.</summary>
		static string Travel(GameRun game, LevelId level, SpawnPointId spawn = SpawnPointId.None, bool start = true)
		{
			// Settle lets the load finish before any input is sent.
			TextQuestSceneLoader.LoadScene(level, spawn);
			game.Host.Settle();
			// Ending levels show their own screen, so with start false the text is only collected
			// and nothing is typed.
			return start ? game.Enter("start") : game.Host.TakeNewText();
		}

		/// <summary>An item from the item database, now carried by the hero (a plain prefab is made if missing).</summary>
		static Item Give(string id, string type = "Default")
		{
			// The id is resolved by name first; an unknown name gives an item id with no prefab in
			// the database.
			ItemId itemId = CollectionManager.Find<ItemId>(id);
			Item prefab = Global.ItemDatabase.FindItem(itemId);
			if (prefab == null)
			{
				using (Resources.AssetScope())
				{
					var go = new GameObject(id);
					prefab = go.AddComponent<Item>();
					prefab.itemId = itemId;
					// The made-up prefab's JSON gives its lowercase id as its name and the
					// requested TYPE; the demo-end test passes "Treasure" this way.
					prefab.objectInfoJson = new TextAsset("{\"Info\":{\"NAMES\":[\"" + id.ToLower() + "\"]},\"Item\":{\"ID\":\"" + id + "\",\"TYPE\":\"" + type + "\"}}");
					GameObject model = GamePrefabs.Child(go.transform, "Model");
					model.AddComponent<BoxCollider>();
					model.AddComponent<ModelModule>();
				}
				// The prefab is added to the database so later lookups, such as loading a save
				// that names this item, find it.
				Global.ItemDatabase.items.Add(prefab);
			}
			// A pooled instance at the origin is what the hero obtains; the prefab itself stays in
			// the database.
			Item item = PoolManager.Request<Item>(prefab, Vector3.zero, Quaternion.identity);
			Global.Get<Inventory>().ObtainItem(item);
			return item;
		}

		/// <summary>The interact console: opened with its key, the line typed, then closed with an empty line.</summary>
		static string Console(GameRun game, string line)
		{
			// The console is opened with its bound key, sent as "/" followed by the key's name,
			// and the returned text covers the opening and the typed line.
			string text = game.Enter("/" + Options.OpenInputMenu, line);
			// The empty line closes the console; its output is not returned.
			game.Enter("");
			return text;
		}

		/// <summary>Waits out the splash of the main menu, then "start" at the title.</summary>
		static string Title(GameRun game)
		{
			// At most 600 frames are waited; if the title never opens, start is typed anyway and
			// the test's later checks fail.
			for (int i = 0; i < 600 && !UI.Get<TitleView>().IsOpen; i++) EngineHost.RunFrame(HostGame.FrameTime);
			return game.Enter("start");
		}

		static string SaveDir(GameRun game) => Path.Combine(game.DataDir, "Saves");

		/// <summary>
		/// Item names are joined by commas in the inventory's own order, which the tests compare as
		/// one string.
		/// </summary>
		static string Items() => string.Join(",", Global.Get<Inventory>().Contents.Select(i => i.ItemId.name));

		[Fact]
		public void ContinueFromTheMainMenuReturnsToTheSavedLevelInventoryAndFlags()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Travel(game, LevelId.Plains, SpawnPointId.Plains_Cabin_Window);
				Session.SetBool("chest-open", true);
				Give("Rusty_Key");
				Global.Get<Inventory>().EquipItem(Give("Heros_Sword"));
				// The hero is turned before the drop so the drop point, read straight after,
				// matches where the ring lands.
				Global.Hero.transform.rotation = Quaternion.Euler(0f, 200f, 0f);
				Global.Get<Inventory>().DropItem(Give("Gold_Ring").ItemId);
				Vector3 dropped = Global.Hero.GetItemDropPoint();
				Assert.Contains("Game Saved", Console(game, "save"));
				// Pause, quit and confirm, then "n" declines the save question, so the save to
				// continue from is the console save.
				game.Enter("/" + Options.Pause, "q", "y", "n");
				Title(game);

				Assert.True(UI.Get<MainView>().continueButton.interactable);
				// As after a restart, nothing of the game is left in memory.
				Session.ClearSession();
				Global.Get<Inventory>().ClearInventory();
				game.Enter("continue");
				Assert.Equal(Scenes.Plains, SceneLoader.CurrentSceneName);
				// This is the second Plains spawn, the cabin window one the hero travelled to.
				Assert.Equal(new Vector3(10f, 0f, 0f), Global.Hero.transform.position);
				Assert.True(Session.GetBool("chest-open"));
				// The ring is missing because it was dropped before saving.
				Assert.Equal("Heros_Sword,Rusty_Key", Items());
				Assert.Equal("Heros_Sword", Global.Get<Inventory>().EquipmentId.name);
				Assert.True(UI.Get<HUDView>().IsOpen);

				// The dropped ring lies in the level where it was left; taking it again clears its record.
				Item ring = UnityEngine.Object.FindObjectsOfType<Item>().Single(i => i.ItemId.name == "Gold_Ring" && i.gameObject.scene.name == Scenes.Plains);
				Assert.True(Vector3.Distance(ring.transform.position, dropped) < 0.1f);
				Global.Get<Inventory>().ObtainItem(ring);
				Assert.Empty(Session.GetLevelInfo(LevelId.Plains).items);
			}
		}

		[Fact]
		public void WithoutSavesContinueAndLoadAreGreyedOut()
		{
			using (var game = new GameRun())
			{
				game.Enter("start");
				Assert.False(UI.Get<MainView>().continueButton.interactable);
				Assert.Equal(Color.grey, UI.Get<MainView>().loadButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color);
				Assert.Contains("No save data found.", game.Enter("continue"));
				game.Enter("x");
				Assert.DoesNotContain("No save data found.", game.Host.ScreenText);
				game.Enter("load");
				Assert.Contains("No save data found.", game.Host.ScreenText);
				Assert.False(UI.Get<LoadGameView>().IsOpen);
			}
		}

		[Fact]
		public void LoadViewDeletesOrLoadsTheNumberedSave()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Session.SetBool("met-wizard", true);
				Session.SetSessionString("difficulty", GameDifficulty.Sierra.ToString());
				Travel(game, LevelId.Plains, SpawnPointId.Plains_Cabin_Window);
				Travel(game, LevelId.Tutorial);
				game.Enter("/" + Options.Pause, "q", "y", "n");
				Title(game);

				string list = game.Enter("load");
				Assert.Contains("[1] Autosave - Tutorial", list);
				Assert.Contains("[2] Autosave - Plains", list);
				Assert.Contains("[3] Autosave - Tutorial", list);
				// The newest save is listed first: [1] is autosave3, [3] is autosave1.
				string[] labels = UI.Get<LoadGameView>().buttonGrid.GetComponentsInChildren<SaveGameButton>().Select(b => b.infoLabel.text).ToArray();
				// The colours of [1] and [3] differ; the newest save was made after the difficulty
				// was set, the oldest before.
				Assert.StartsWith(">[" + GlobalVariables.ColorCheck(TextColors.Red) + "1", labels[0]);
				Assert.StartsWith(">[" + GlobalVariables.ColorCheck(TextColors.Yellow) + "3", labels[2]);
				// L then D: Y answers the last question asked.
				Assert.Contains("Delete Autosave - Tutorial? Y/N", game.Enter("1", "l", "d"));
				game.Enter("y");
				// Deleting [1] removed autosave3, the newest file.
				Assert.False(File.Exists(Path.Combine(SaveDir(game), "autosave3.tqs")));
				Assert.Equal(2, SessionUtility.SaveFiles.Count);
				Assert.Contains("[1] Autosave - Plains", game.Host.ScreenText);
				Assert.DoesNotContain("[3]", game.Host.ScreenText);

				// The menu's level behind was the deleted save's: continue loads the newest one's.
				game.Enter("b", "continue", "start");
				Assert.Equal(Scenes.Plains, SceneLoader.CurrentSceneName);
				Assert.Equal(new Vector3(10f, 0f, 0f), Global.Hero.transform.position);
				Assert.True(Session.GetBool("met-wizard"));

				// After the delete, [2] is autosave1, which was written at the new game before the
				// met-wizard flag was set.
				game.Enter("/" + Options.Pause, "l", "2", "l", "y", "start");
				Assert.Equal(Scenes.Tutorial, SceneLoader.CurrentSceneName);
				Assert.False(Session.GetBool("met-wizard"));
				// Loading a save leaves its file in place.
				Assert.True(File.Exists(Path.Combine(SaveDir(game), "autosave1.tqs")));
			}
		}

		[Fact]
		public void PauseKeyOpensThePauseMenuThatSavesAndQuitsToTheMainMenu()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Assert.Contains("[R] - Resume", game.Enter("/" + Options.Pause));
				game.Enter("r");
				Assert.False(UI.Get<PauseView>().IsOpen);
				Assert.True(UI.Get<HUDView>().IsOpen);

				// A manual save is named after the player and the session id.
				string manual = Path.Combine(SaveDir(game), "Hero_" + Session.Id + ".tqs");
				Assert.Contains("Saved...", game.Enter("/" + Options.Pause, "s"));
				Assert.True(File.Exists(manual));
				game.Enter("o");
				Assert.True(UI.Get<OptionsView>().IsOpen);
				game.Enter("b");

				// The file is deleted so that the save offered on quitting must be the one that
				// writes it again.
				File.Delete(manual);
				Assert.Contains("Are you sure? Y/N", game.Enter("q"));
				// Answering "n" to the quit question leaves the game without asking to save.
				Assert.DoesNotContain("Save Game?", game.Enter("n"));
				Assert.Contains("Save Game? Y/N", game.Enter("q", "y"));
				game.Enter("y");
				Assert.True(File.Exists(manual));
				Assert.Equal(Scenes.MainMenu, SceneLoader.CurrentSceneName);
				Assert.False(UI.Get<PauseView>().IsOpen);
			}
		}

		[Fact]
		public void TypedSaveWritesAnEncryptedSaveFileNamedAfterThePlayer()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Assert.Contains("Game Saved", Console(game, "save"));
				string file = Path.Combine(SaveDir(game), "Hero_" + Session.Id + ".tqs");
				// The raw file has no readable level name; the decrypted JSON holds it under
				// session.
				Assert.DoesNotContain("Tutorial", File.ReadAllText(file));
				JsonObject session = JsonParser.Parse(FileManager.ReadEncryptedFile(file)).GetObject("session");
				Assert.Equal("Hero", session.GetStringValue("name"));
				Assert.Equal("Tutorial", session.GetStringValue("level"));
				// The newest save, here the typed one, is what continue will load.
				Assert.Equal(file, SessionUtility.ContinueSaveFile);
			}
		}

		[Fact]
		public void SaveFileLoadsBackTheSessionInventoryAndLevelRecords()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Session.SetBool("door-open", true);
				Session.SetInt("valves", 3);
				Session.SetString("password", "swordfish");
				Session.SetSessionInt("words", 42);
				Session.SetSessionInt("sentences", 9);
				Session.OnTreasureFound();
				Session.SetSessionInt("hp", 5);
				Give("Rusty_Key");
				Global.Get<Inventory>().EquipItem(Give("Lantern"));
				Global.Get<Inventory>().EquipClothes((Clothing)Give("Wizard_Cap"));
				Session.GetLevelInfo(LevelId.Tutorial).containers["chest"] = new ContainerContents(false, "Potion,Bread");
				Item ring = Give("Gold_Ring");
				Global.Hero.transform.position = new Vector3(-3f, 0f, -5f);
				Global.Hero.transform.rotation = Quaternion.Euler(0f, 200f, 0f);
				Global.Get<Inventory>().DropItem(ring.ItemId);
				Vector3 dropped = ring.transform.position;
				// True marks a manual save; the autosave test passes false.
				Session.SaveSession(true);
				string file = SessionUtility.ContinueSaveFile;

				// Unsaved progress: the last save's inventory comes back.
				Give("Apple");
				// The apple was given after the save, so clearing the temporary state brings back
				// the saved inventory without it.
				Session.ClearTemp();
				Assert.Equal("Lantern,Rusty_Key,Wizard_Cap", Items());
				// The session tracks each carried item once: cleared with the inventory, none is left.
				Global.Get<Inventory>().ClearInventory();
				Assert.Null(Session.GetInventoryItem("Lantern"));

				// Clearing both stands in for a fresh start; EquipItems must follow LoadSession to
				// put the saved equipment and clothes back on.
				Session.ClearSession();
				Global.Get<Inventory>().ClearInventory();
				Session.LoadSession(file);
				Session.EquipItems();
				Assert.True(Session.GetBool("door-open"));
				Assert.Equal(3, Session.GetInt("valves"));
				Assert.Equal("swordfish", Session.GetString("password"));
				// Treasures read 1 from the single OnTreasureFound call.
				Assert.Equal(new[] { 42, 9, 1, 5 }, new[] { Session.WordsTyped, Session.SentencesTyped, Session.TreasuresFound, Session.HP });
				Assert.Equal(LevelId.Tutorial, Session.Level);
				Assert.Equal("Lantern,Rusty_Key,Wizard_Cap", Items());
				Assert.Equal("Lantern", Global.Get<Inventory>().EquipmentId.name);
				Assert.Equal("Wizard_Cap", Global.Get<Inventory>().ClothingId.name);
				LevelData level = Session.GetLevelInfo(LevelId.Tutorial);
				Assert.Equal("Potion,Bread", level.containers["chest"].ContentsAsString);
				Assert.Equal("Gold_Ring", level.items.Single().id.name);
				// The level record keeps the exact position the ring was dropped at.
				Assert.Equal(dropped, level.items[0].position);
				// The ring where it was dropped is the one its record names.
				Global.Get<Inventory>().ObtainItem(ring);
				Assert.Empty(level.items);
			}
		}

		[Fact]
		public void AutosavesTakeThreeSlotsInTurnKeptInTheIndexFile()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				for (int i = 0; i < 3; i++)
				{
					// The short sleep keeps the saves' times apart, so their order is certain.
					System.Threading.Thread.Sleep(20);
					Session.SaveSession(false);
				}
				string index = Path.Combine(SaveDir(game), "index.tqsi");
				Assert.Equal("2", File.ReadAllText(index));
				// Listed newest first: the slots are used in turn, so autosave1 was written last.
				Assert.Equal(new[] { "autosave1.tqs", "autosave3.tqs", "autosave2.tqs" }, SessionUtility.SaveFiles.Select(Path.GetFileName));

				// A later start reads the slot from the index file.
				SessionUtility.ActiveSaveIndex = -1;
				Assert.Equal("autosave2.tqs", SessionUtility.AutoSaveFileName);
				Assert.Equal("3", File.ReadAllText(index));
			}
		}

		[Fact]
		public void DeathOpensTheGameOverConsoleThatContinuesLoadsOrQuits()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Session.SetBool("lever-pulled", true);
				// Three damage kills a newly started hero, as the game-over view opening shows.
				Global.Hero.GetComponent<Health>().Damage(3);
				game.Host.Settle();
				Assert.True(UI.Get<GameOverView>().IsOpen);
				Assert.Contains("You have died.", game.Host.ScreenText);
				Assert.Contains("[C] - Continue", game.Host.ScreenText);
				Assert.Contains("Are you sure? Y/N", game.Enter("q"));
				game.Enter("n");
				Assert.DoesNotContain("Are you sure?", game.Host.ScreenText);

				// Continue loads the autosave from the new game, which was made before the lever
				// flag was set.
				game.Enter("c", "start");
				Assert.Equal(Scenes.Tutorial, SceneLoader.CurrentSceneName);
				Assert.False(Session.GetBool("lever-pulled"));
				Assert.True(UI.Get<HUDView>().IsOpen);
				Assert.True(Global.Hero.movement.canControl);

				// The death the dark zones and enemies bring: the load view has no way back to the game.
				Global.Hero.Die();
				game.Host.Settle();
				Assert.Contains("[1] Autosave - Tutorial", game.Enter("l"));
				// With the back button hidden, the only ways out are loading a save or quitting.
				Assert.False(UI.Get<LoadGameView>().backButton.gameObject.activeSelf);
				// The lines are: pick save 1, load it, confirm, then start at the end of the
				// loading screen.
				game.Enter("1", "l", "y", "start");
				Assert.True(UI.Get<HUDView>().IsOpen);
				Assert.Equal(ActorState.Alive, Global.Hero.CurrentState);

				Global.Hero.GetComponent<Health>().Damage(3);
				game.Host.Settle();
				game.Enter("q", "y");
				Assert.Equal(Scenes.MainMenu, SceneLoader.CurrentSceneName);
			}
		}

		[Fact]
		public void CastleExitEndsWithLoadOrQuit()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				// The ending prints its own screen, so nothing is typed when it loads.
				Travel(game, LevelId.CastleExit, start: false);
				EngineHost.RunFor(10f, HostGame.FrameTime);
				Assert.Contains("You escaped, Hero.", game.Host.ScreenText);
				Assert.Contains("[L] - Load", game.Host.ScreenText);
				// Reaching the castle exit writes no new autosave.
				Assert.False(File.Exists(Path.Combine(SaveDir(game), "autosave2.tqs")));

				Assert.Contains("[1] Autosave - Tutorial", game.Enter("l"));
				Assert.False(UI.Get<LoadGameView>().backButton.gameObject.activeSelf);
				game.Enter("1", "l", "y", "start");
				Assert.Equal(Scenes.Tutorial, SceneLoader.CurrentSceneName);

				Travel(game, LevelId.CastleExit, start: false);
				EngineHost.RunFor(10f, HostGame.FrameTime);
				game.Enter("q");
				Assert.Equal(Scenes.MainMenu, SceneLoader.CurrentSceneName);
			}
		}

		[Fact]
		public void DemoEndShowsWordsSentencesAndTreasures()
		{
			using (var game = new GameRun())
			{
				NewGame(game);
				Session.SetSessionInt("words", 12);
				Session.SetSessionInt("sentences", 4);
				// The gold ring is given with TYPE Treasure, so it counts towards the treasure
				// total.
				Give("Gold_Ring", "Treasure");
				Give("Heros_Sword");
				Travel(game, LevelId.Demo_End, start: false);
				EngineHost.RunFor(10f, HostGame.FrameTime);
				string screen = game.Host.ScreenText;
				Assert.Contains("The end, Hero.", screen);
				Assert.Contains("Words typed: 12", screen);
				Assert.Contains("Sentences used: 4", screen);
				Assert.Contains("Treasures found: 2 of 2", screen);
				Assert.Contains("Congratulations!", screen);

				game.Enter("bye");
				Assert.Equal(Scenes.MainMenu, SceneLoader.CurrentSceneName);
				// Leaving the ending clears the session's word count.
				Assert.Equal(0, Session.WordsTyped);
			}
		}
	}
}
