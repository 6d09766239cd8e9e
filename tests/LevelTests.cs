/*
 * Level and puzzle tests, each run in a fresh GameRun that first plays a new game to the hero in
 * the first level. The tests then build managers, triggers and interactive objects in code,
 * setting their fields before they wake as a scene's serialized values would be. They drive play
 * through the host: "/W 0.1" style lines hold a key for the given seconds, Say types a command
 * against chosen objects, and Step moves the hero onto a trigger. Results are read from the screen
 * text, Session flags, open views and transforms.
 */
using System;
using System.Linq;
using CinemaDirector;
using FendaTo.Common;
using FendaTo.Host;
using FendaTo.TextQuest;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>
	/// Levels (J13) and the level managers' puzzles (J12). The puzzles are built here as their
	/// scenes would hold them, inside the first level of a new game.
	/// </summary>
	public class LevelTests
	{
		#region Building

		/// <summary>
		/// Looks up a data variable by name. The same names are read back later with
		/// Session.GetBool, which is how the tests see whether a manager set its flag.
		/// </summary>
		static DataId Id(string name) { return CollectionManager.Find<DataId>(name); }

		/// <summary>
		/// The object is active when AddComponent runs, so T wakes before the caller can set any
		/// field. Use Inactive when fields must be in place first. SetParent with
		/// worldPositionStays false comes before the position is set, so position is a world
		/// position even under a parent.
		/// </summary>
		static T Make<T>(string name, Vector3 position = default(Vector3), Transform parent = null) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent, false);
			go.transform.position = position;
			return go.AddComponent<T>();
		}

		/// <summary>
		/// Defaults to a trigger so the hero's entry is reported. The wolf passes false to get a
		/// solid collider that its Rigidbody can move through triggers.
		/// </summary>
		static BoxCollider Box(Component on, Vector3 size, bool trigger = true)
		{
			var box = on.gameObject.AddComponent<BoxCollider>();
			box.size = size;
			box.isTrigger = trigger;
			return box;
		}

		/// <summary>A component set up before its Awake runs, as a scene's serialized values are.</summary>
		static T Inactive<T>(string name, Action<T> setup) where T : Component
		{
			var go = new GameObject(name);
			// Deactivating before AddComponent holds back the component's Awake until
			// SetActive(true) below, so setup runs first.
			go.SetActive(false);
			T component = go.AddComponent<T>();
			setup(component);
			go.SetActive(true);
			return component;
		}

		/// <summary>
		/// Builds one "Verbs" entry by plain concatenation with no escaping, so verb, effect and
		/// dataId must hold no quotes. outputs is raw array content: "\"a\",\"b\"" becomes
		/// ["a","b"]. A non-empty dataId names the data variable the verb's success sets, as the
		/// sewer valves and the castle gate use.
		/// </summary>
		static string Verb(string verb, string effect = "Text_Only", string dataId = "", string outputs = "\"default\"")
		{
			return "{\"VERB\":\"" + verb + "\",\"EFFECT\":\"" + effect + "\",\"RANDOMIZE_OUTPUT\":false,\"RESET_ON_INTERACT\":false,\"USE_ALL_REQ_ITEMS\":false,\"OUTPUT_DATA_ID\":\"" + dataId + "\",\"OUTPUT_DATA_VALUE\":\"\",\"OUTPUT\":[" + outputs + "],\"DESTROY_AFTER\":false}";
		}

		/// <summary>
		/// Starts with a comma so it can be passed as Json's more argument and lands as a sibling
		/// of "Verbs".
		/// </summary>
		const string DoorInfo = ",\"Door\":{\"DATA_ID\":\"\",\"LOCKED_ID\":\"\",\"LOCKED\":false,\"NEEDS_KEY\":false,\"NO_KEY_OUTPUT\":\"\"}";

		/// <summary>
		/// names and adjectives are raw, already quoted array content, and more is raw text placed
		/// after Verbs. For example, Json("\"king\"", "", "", Verb("Speak")) gives
		/// {"Info":{"NAMES":["king"],"ADJECTIVES":[]},"Verbs":[{...Speak...}]}.
		/// </summary>
		static TextAsset Json(string names, string adjectives, string more, params string[] verbs)
		{
			return new TextAsset("{\"Info\":{\"NAMES\":[" + names + "],\"ADJECTIVES\":[" + adjectives + "]},\"Verbs\":[" + string.Join(",", verbs) + "]" + more + "}");
		}

		/// <summary>An object of the level from its object JSON, with a model and animations.</summary>
		static T Thing<T>(TextAsset json, Vector3 position = default(Vector3)) where T : InteractiveObject
		{
			// Everything the object needs is attached while it is still inactive: the Animator and
			// AnimationModule on the root, the JSON, and a "Model" child with a collider and its
			// modules. This way they all exist when the object wakes.
			return Inactive<T>("Thing", t =>
			{
				t.transform.position = position;
				t.gameObject.AddComponent<Animator>();
				t.gameObject.AddComponent<AnimationModule>();
				t.objectInfoJson = json;
				var model = new GameObject("Model");
				model.transform.SetParent(t.transform, false);
				model.AddComponent<BoxCollider>();
				model.AddComponent<ModelModule>();
				model.AddComponent<CollisionModule>();
			});
		}

		/// <summary>An item prefab in the item database, from its object JSON.</summary>
		static Item ItemPrefab(string names, string item)
		{
			// Built inside the same asset scope that Asset uses. After UpdateObject it is added to
			// Global.ItemDatabase.items, and callers then get a working copy through
			// PoolManager.Request rather than using the prefab itself.
			using (Resources.AssetScope())
			{
				Item prefab = Thing<Item>(Json(names, "", ",\"Item\":{" + item + "}", Verb("Take", "Add_To_Inventory"), Verb("Drop", "Remove_From_Inventory")));
				prefab.UpdateObject();
				Global.ItemDatabase.items.Add(prefab);
				return prefab;
			}
		}

		/// <summary>Looks at the objects (as the interaction key does) and types a command.</summary>
		static string Say(GameRun game, string line, params InteractiveObject[] objects)
		{
			// The input view is opened and settled before the parser is given its objects, so
			// those objects are the ones the typed line is matched against.
			UI.Open<InputView>();
			game.Host.Settle();
			Parser.SetInteractedObjects(objects);
			return game.Enter(line);
		}

		/// <summary>Puts the hero into a trigger and lets the physics notice.</summary>
		static void Step(GameRun game, Component into)
		{
			// Closing the input view first makes the held W drive the hero instead of going to the
			// input. Moving the hero onto the trigger's position and running a tenth of a second
			// lets physics report the entry.
			UI.Close<InputView>();
			Global.Hero.transform.position = into.transform.position;
			game.Enter("/W 0.1");
		}

		#endregion

		#region J13 levels

		/// <summary>Walks back into the walkway behind the spawn and waits out the load.</summary>
		static string WalkBack(GameRun game)
		{
			// Holding S for two seconds walks the hero back from the spawn into the walkway.
			// "start" then answers the loading screen, and the returned text includes the new
			// level's heading, such as "Plains\n    Crossroads".
			return game.Enter("/S 2", "start");
		}

		static Item[] Lying(string id)
		{
			// Only items of the given id whose Model is active and which belong to the active
			// scene are counted. Items hidden or left in another loaded scene do not show up.
			return UnityEngine.Object.FindObjectsOfType<Item>().Where(i => i.ItemId.name == id && i.Model.activeSelf && i.gameObject.scene == SceneManager.GetActiveScene()).ToArray();
		}

		[Fact]
		public void WalkingToThePlainsAndBackKeepsDroppedItemsAndContainerContents()
		{
			// A sword is taken in the tutorial, carried to the plains, and dropped there with an
			// apple while bread goes into the crate. After two more trips the apple is still at
			// (0,0,1), the bread is still in the crate, and the tutorial shelf still holds exactly
			// one of its two swords.
			using (var game = new GameRun())
			{
				// A second sword on the first level's shelf, with its own flag.
				Action<string> scenes = EngineHost.SceneBuilder;
				// The previous builder runs first, so the tutorial's LevelManager exists before it
				// is edited. Other scenes are built unchanged.
				EngineHost.SceneBuilder = scene =>
				{
					scenes(scene);
					var level = UnityEngine.Object.FindObjectOfType<LevelManager>();
					// The extra entry reuses the item id of the level's second spawn entry but has
					// its own spawn point and data flag, so taking one sword does not hide the
					// other.
					if (scene == Scenes.Tutorial)
						level.items = level.items.Append(new ItemSpawnInfo { itemId = level.items[1].itemId, spawnPoint = Make<Transform>("Second Sword", new Vector3(-6f, 1.6f, 2f)), dataVariableId = Id("Grove_Sword_Taken") }).ToArray();
				};
				game.NewGame();
				// Takes the first of the two swords lying on the shelf.
				Assert.Contains("Taken.", Say(game, "take sword", Lying("Heros_Sword")[0]));
				// An empty line ends the input before the walk back.
				game.Enter("");
				Assert.Contains("Plains\n    Crossroads", WalkBack(game));
				Assert.Equal(LevelId.Plains, Session.Level);
				// Afterwards nothing is carried: apple and sword are dropped on the plains and the
				// bread is in the closed crate.
				game.Enter("/E", "open crate", "take apple", "take bread", "drop apple", "drop sword", "put bread in crate", "close crate", "");
				Assert.Equal(new Vector3(0f, 0f, 1f), Lying("Apple").Single().transform.position);

				Assert.Contains("Tutorial\n    Training Hall", WalkBack(game));
				// The dropped apple belongs to the plains, so none lies in the tutorial. One sword
				// is left because only one of the two was taken.
				Assert.Empty(Lying("Apple"));
				Assert.Single(Lying("Heros_Sword"));
				Assert.Equal(Vector3.zero, Global.Hero.transform.position);

				Assert.Contains("Plains\n    Crossroads", WalkBack(game));
				// Back on the plains the apple is where it was dropped, and the bread does not lie
				// anywhere because it is in the crate.
				Assert.Equal(new Vector3(0f, 0f, 1f), Lying("Apple").Single().transform.position);
				Assert.Empty(Lying("Bread"));
				string crate = game.Enter("/E", "open crate");
				Assert.Contains("A loaf of bread.", crate);
				Assert.DoesNotContain("A red apple.", crate);
				Assert.Empty(Global.Get<Inventory>().Contents);
			}
		}

		/// <summary>Types a line and holds Return a moment, as a player does, so the loading screen takes the focus.</summary>
		static string Submit(GameRun game, string line)
		{
			// One frame runs between typing and Return so the text is in the field before the key.
			// Return is then held for 0.2 s rather than tapped.
			Input.TypeText(line);
			EngineHost.RunFrame(HostGame.FrameTime);
			return game.Enter("/Return 0.2");
		}

		[Fact]
		public void DoorAndLadderLoadThePlainsAtTheirSpawnsAndZonesAreNamedOnTheHud()
		{
			// The door to the left (A for 2 s) loads the plains with the hero at (10,0,0). The
			// ladder (A for 3 s after walking back) gives (20,0,0).
			using (var game = new GameRun())
			{
				game.NewGame();
				game.Enter("/A 2", "/E");
				Assert.Contains("swings open", Submit(game, "open door"));
				Assert.Contains("Plains\n    Meadow", game.Enter("start"));
				Assert.Equal(new Vector3(10f, 0f, 0f), Global.Hero.transform.position);

				WalkBack(game);
				game.Enter("/A 3", "/E");
				Assert.Contains("Climbing up.", Submit(game, "climb up ladder"));
				game.Enter("start");
				// The ladder case is checked through the scene name rather than the loading text.
				Assert.Equal(Scenes.Plains, SceneLoader.CurrentSceneName);
				Assert.Equal(new Vector3(20f, 0f, 0f), Global.Hero.transform.position);
				// Out of the meadow into open ground and back: it is named again.
				game.Enter("/W 3");
				// Walking out of the meadow with W and back with S must put "Meadow" on the HUD
				// again.
				Assert.Contains("Meadow", game.Enter("/S 3"));
				// The editor's Remove Zone, with a zone not yet given its parent listed first.
				var plains = UnityEngine.Object.FindObjectOfType<LevelManager>();
				// Inserting at the front moves every existing zone up by one, so RemoveZone(2)
				// acts on the zone that was at index 1. Crossroads must still be named when the
				// hero walks left afterwards.
				plains.zones.Insert(0, new LevelZoneInfo(Vector3.zero, Vector3.zero));
				plains.RemoveZone(2);
				Assert.Contains("Crossroads", game.Enter("/A 5"));
			}
		}

		static GameObject Section(string name, Vector3 center, Vector3 size, Transform parent = null)
		{
			// A trigger box at the given world centre. Callers add the zone component onto the
			// returned object.
			var go = Make<BoxCollider>(name, center, parent);
			go.size = size;
			go.isTrigger = true;
			return go.gameObject;
		}

		static void Lamp()
		{
			// A new lantern prefab with LIGHT and LIT set is added to the database on each call.
			// The pooled copy is obtained before it is equipped.
			Item lamp = PoolManager.Request(ItemPrefab("\"lamp\"", "\"ID\":\"Lantern\",\"TYPE\":\"Equippable\",\"EQUIP_TYPE\":\"Visible\",\"LIGHT\":true,\"EQUIPPED\":false,\"LIT\":true"));
			Global.Get<Inventory>().ObtainItem(lamp);
			Global.Get<Inventory>().EquipItem(lamp);
		}

		[Theory]
		[InlineData("dark", false)]
		[InlineData("dark", true)]
		[InlineData("light", false)]
		[InlineData("trigger", false)]
		[InlineData("trigger", true)]
		public void WalkingIntoTheDarkWithoutLightEatsTheHero(string zone, bool lit)
		{
			// Every case expects the same result: without a lamp the game over view and "You were
			// eaten by a grue." appear, and with a lamp neither does.
			using (var game = new GameRun())
			{
				game.NewGame();
				if (lit) Lamp();
				if (zone == "dark")
				{
					Inactive<DarkZone>("Cave", d =>
					{
						// The outer section spans x from -13 to -7 (centre -10, width 6) and the
						// inner one x from -13 to -11 (centre -12, width 2).
						d.outerSection = Section("Outer", new Vector3(-10f, 1f, 0f), new Vector3(6f, 3f, 10f)).AddComponent<DarkZoneSection>();
						d.innerSection = Section("Inner", new Vector3(-12f, 1f, 0f), new Vector3(2f, 3f, 10f)).AddComponent<DarkZoneSection>();
					});
					// InDark is set whether or not the lamp is carried; only the warning text
					// depends on the lamp.
					Assert.Equal(!lit, game.Enter("/A 2").Contains("It is dark. You are likely to be eaten by a grue."));
					Assert.True(Global.Hero.InDark);
					game.Enter("/A 1");
				}
				else if (zone == "light")
				{
					// The lit room spans x -2 to 2. A then takes the hero out of it, and with no
					// lamp the final asserts expect the hero eaten, as in the dark cases.
					Section("Lit Room", new Vector3(0f, 1f, 0f), new Vector3(4f, 3f, 4f)).AddComponent<LightZone>();
					game.Enter("/A 1", "/A 5");
				}
				else
				{
					// The threshold spans x -7 to -5, with the light side at x -3 and the dark
					// side at x -9.
					var trigger = Section("Threshold", new Vector3(-6f, 1f, 0f), new Vector3(2f, 3f, 10f)).AddComponent<LightDarkTriggerZone>();
					trigger.lightSide = Make<Transform>("Light Side", new Vector3(-3f, 0f, 0f));
					trigger.darkSide = Make<Transform>("Dark Side", new Vector3(-9f, 0f, 0f));
					Assert.Equal(!lit, game.Enter("/A 1.5").Contains("grue"));
					Assert.True(Global.Hero.InDark);
					// A wolf leaving on the dark side while the hero stays on the threshold.
					var wolf = Make<Rigidbody>("Wolf", new Vector3(-6f, 1f, 3f));
					// A solid Rigidbody body is used so it raises enter and exit on the threshold.
					// Settle runs after each move so both events are seen, yet the hero, still on
					// the threshold, must stay in the dark.
					Box(wolf, Vector3.one, false);
					game.Host.Settle();
					wolf.transform.position = new Vector3(-12f, 1f, 3f);
					game.Host.Settle();
					Assert.True(Global.Hero.InDark);
					game.Enter("/A 1");
				}
				Assert.Equal(!lit, UI.Get<GameOverView>().IsOpen);
				Assert.Equal(!lit, game.Host.ScreenText.Contains("You were eaten by a grue."));
			}
		}

		[Fact]
		public void SteppingOnTheMagmaPlatformRidesItToTheEnd()
		{
			// The trigger is a child of the platform with a 2 by 1 by 2 box at z -3, so walking S
			// for 0.75 s steps the hero onto it.
			using (var game = new GameRun())
			{
				game.NewGame();
				var platform = Make<MagmaPlatform>("Platform", new Vector3(0f, 0f, -3f));
				platform.targetAnimator = platform.gameObject.AddComponent<Animator>();
				platform.startPoint = Make<Transform>("Start", new Vector3(0f, 0f, -3f));
				platform.endPoint = Make<Transform>("End", new Vector3(-20f, 0f, -3f));
				platform.duration = 2f;
				var trigger = Make<MagmaTrigger>("Step", new Vector3(0f, 0f, -3f), platform.transform);
				trigger.platform = platform;
				Box(trigger, new Vector3(2f, 1f, 2f));

				game.Enter("/S 0.75");
				// Riding is done by parenting the hero to the platform, and the platform's
				// animator gets IsClosing set.
				Assert.Same(platform.transform, Global.Hero.transform.parent);
				Assert.True(platform.targetAnimator.GetBool("IsClosing"));
				// 2.5 s covers the 2 s duration. Precision 1 compares x to one decimal place, for
				// both platform and hero.
				EngineHost.RunFor(2.5f, HostGame.FrameTime);
				Assert.Equal(-20f, platform.transform.position.x, 1);
				Assert.Equal(-20f, Global.Hero.transform.position.x, 1);
			}
		}

		/// <summary>
		/// Unlike Inactive, setup runs after the component has woken; the object is created inside
		/// Resources.AssetScope.
		/// </summary>
		static T Asset<T>(string name, Action<T> setup) where T : Component
		{
			using (Resources.AssetScope())
			{
				T component = Make<T>(name);
				setup(component);
				return component;
			}
		}

		static WoodsChunk Chunk(WoodsChunkId id)
		{
			return Asset<WoodsChunk>(id.ToString(), c =>
			{
				c.id = id;
				// The two vertices give bounds from (-5,0,-5) to (5,1,5), that is 10 by 1 by 10
				// for each chunk.
				var mesh = new Mesh { vertices = new[] { new Vector3(-5f, 0f, -5f), new Vector3(5f, 1f, 5f) } };
				mesh.RecalculateBounds();
				Make<MeshFilter>("Trees", default(Vector3), c.transform).sharedMesh = mesh;
				c.transform.Find("Trees").gameObject.AddComponent<MeshRenderer>();
			});
		}

		[Fact]
		public void WoodsSpawnTheCentreSectionAndItsNeighboursAndWrapAtTheEdges()
		{
			// Expected counts: a 3 by 3 ring of sections around the entrance gives 9, and 9 chunks
			// in each section gives 81. Sections sit 30 apart, matching the entrance's 30 by 1 by
			// 30 bounds, which hold 3 by 3 chunks of 10 by 10.
			using (var game = new GameRun())
			{
				game.NewGame();
				var entrance = Asset<WoodsSection>("Entrance", w =>
				{
					w.gameObject.AddComponent<BoxCollider>();
					w.id = WoodsSectionId.Entrance;
					// All eight neighbours of the entrance are Cross, so the ring is filled with
					// Cross copies.
					w.topLeftSection = w.topSection = w.topRightSection = w.leftSection = w.rightSection = w.bottomLeftSection = w.bottomSection = w.bottomRightSection = WoodsSectionId.Cross;
				});
				var cross = Asset<WoodsSection>("Cross", w => { w.gameObject.AddComponent<BoxCollider>(); w.id = WoodsSectionId.Cross; });
				var woods = Inactive<WoodsManager>("Woods", m =>
				{
					m.id = LevelId.NodWoods;
					m.sectionPrefabs.AddRange(new[] { entrance, cross });
					m.chunkPrefabs.AddRange(new[] { Chunk(WoodsChunkId.Basic), Chunk(WoodsChunkId.Empty) });
				});
				// Spawning is started by calling OnLevelLoadComplete directly. One frame of W lets
				// it finish before the counts.
				woods.OnLevelLoadComplete(false);
				game.Enter("/W 0.1");

				WoodsSection[] sections = UnityEngine.Object.FindObjectsOfType<WoodsSection>();
				Assert.Equal(9, sections.Length);
				Assert.Equal(81, UnityEngine.Object.FindObjectsOfType<WoodsChunk>().Length);
				Assert.Equal(Vector3.zero, woods.GetSection(WoodsSectionId.Entrance).transform.position);
				Assert.Contains(sections, w => w.transform.position == new Vector3(30f, 0f, -30f));
				Assert.Equal(new Vector3(30f, 1f, 30f), woods.GetSection(WoodsSectionId.Entrance).CalculateBounds().size);

				// From x 12, a second of D carries the hero past the section edge at 15, and the
				// hero must reappear on the far side between -15 and -12.
				Global.Hero.transform.position = new Vector3(12f, 0f, 0f);
				game.Enter("/D 1");
				Assert.InRange(Global.Hero.transform.position.x, -15f, -12f);
			}
		}

		#endregion

		#region J12 puzzles

		[Fact]
		public void CastleQuartersCurtainsThroneAndExit()
		{
			// Moving the curtains must expose the lever to the parser in the curtains' place.
			// Stepping into the throne trigger sets the flag and the throne spawn, raises the
			// barrier, and closes the throne room door. After the one-second cutscene the torches'
			// particles have stopped and the den door has switched to its damaged JSON. Opening
			// the gate then loads the castle exit with its game over view.
			using (var game = new GameRun())
			{
				game.NewGame();
				var lever = Make<LeverSwitch>("Lever");
				lever.names.Add("lever");
				var barrier = Make<MeshRenderer>("Barrier");
				var torch = new GameObject("Torch");
				Make<MeshRenderer>("Flame", default(Vector3), torch.transform);
				var particles = Make<ParticleSystem>("Smoke", default(Vector3), torch.transform);
				Make<AudioSource>("Crackle", default(Vector3), torch.transform);
				particles.Play();
				var trigger = Make<TextQuestTrigger>("Throne Trigger", new Vector3(0f, 0f, -20f));
				Box(trigger, new Vector3(2f, 3f, 2f));
				var cutscene = Make<Cutscene>("Wizard Appears");
				cutscene.Duration = 1f;
				var damaged = Json("\"door\"", "\"broken\"", DoorInfo, Verb("Examine"));
				var quarters = Inactive<CastleQuartersManager>("Quarters", m =>
				{
					m.id = LevelId.Castle;
					m.throneTriggeredId = Id("Castle_Throne_Triggered");
					m.exitDoorOpenedId = Id("Castle_Exit_Opened");
					m.throneTrigger = trigger;
					m.king = Thing<InteractiveObject>(Json("\"king\"", "", "", Verb("Speak")));
					m.exitDoor = Thing<Door>(Json("\"gate\"", "", DoorInfo, Verb("Open", dataId: "Castle_Exit_Opened")));
					m.secretCurtains = Thing<Door>(Json("\"curtains\"", "", DoorInfo, Verb("Open"), Verb("Move")));
					m.throneRoomDoor = Thing<Door>(Json("\"door\"", "", DoorInfo, Verb("Close")));
					m.denDoor = Thing<Door>(Json("\"door\"", "\"den\"", DoorInfo, Verb("Open")));
					m.denDoorDamagedInfo = damaged;
					m.secretLever = lever;
					m.magicAudio = new[] { Make<SECTR_RegionSource>("Hum") };
					m.magicBarriers = new Renderer[] { barrier };
					m.torches = new[] { torch };
					m.wizardAppears = cutscene;
					m.torchMaterial = new ProceduralMaterial((Shader)null);
				});
				game.Enter("/W 0.1");
				// The barrier starts hidden; it is only raised by the throne trigger.
				Assert.False(barrier.gameObject.activeSelf);

				Assert.Contains("Moved.", Say(game, "move curtains", quarters.secretCurtains));
				Assert.Contains(lever, Parser.interactingObjects);
				Assert.DoesNotContain(quarters.secretCurtains, Parser.interactingObjects);

				bool closed = false;
				// |= keeps closed true once any Close succeeds, even if other verbs follow.
				quarters.throneRoomDoor.VerbSuccess += (o, v) => closed |= v.verb == VerbType.Close;
				Step(game, trigger);
				Assert.True(Session.GetBool("Castle_Throne_Triggered"));
				Assert.Equal(SpawnPointId.CastleThrone, TextQuestSceneLoader.CurrentSpawnPoint);
				Assert.True(barrier.gameObject.activeSelf);
				Assert.True(closed);
				// 1.5 s outlasts the cutscene's one-second duration.
				game.Enter("/W 1.5");
				Assert.False(particles.isPlaying);
				Assert.Same(damaged, quarters.denDoor.objectInfoJson);
				Assert.Contains("broken", quarters.denDoor.adjectives);

				Say(game, "open gate", quarters.exitDoor);
				Assert.Equal(Scenes.CastleExit, SceneLoader.CurrentSceneName);
				Assert.True(UI.Get<NonStandardGameOverView>().IsOpen);
			}
		}

		[Fact]
		public void CastleSewersThreeValvesRaiseTheSealThatLeadsOn()
		{
			// The valves are turned red, green, then blue, which is data ids 1, 3 and 2. The
			// waterfall shows after the first two and hides once all three are turned, and then
			// the seal appears, the outflow takes the lit material and the water flag is set.
			using (var game = new GameRun())
			{
				game.NewGame();
				// The index gives red Sewer_Valve_1, blue Sewer_Valve_2 and green Sewer_Valve_3.
				var valves = new[] { "red", "blue", "green" }.Select((c, i) => Thing<InteractiveObject>(Json("\"valve\"", "\"" + c + "\"", "", Verb("Move", dataId: "Sewer_Valve_" + (i + 1))))).ToArray();
				// Kept as a function so the same manager can be built a second time, as a reload,
				// against the same valves.
				Func<CastleSewersManager> build = () => Inactive<CastleSewersManager>("Sewers", m =>
				{
					m.id = LevelId.Sewers;
					m.valve1Id = Id("Sewer_Valve_1");
					m.valve2Id = Id("Sewer_Valve_2");
					m.valve3Id = Id("Sewer_Valve_3");
					m.waterId = Id("Sewer_Water_Flowing");
					m.trollDefeated = Id("Sewer_Troll_Defeated");
					m.pipesMatLit = new Material((Shader)null);
					m.pipesMagicFlowing = new Material((Shader)null);
					m.finalOutflow.Add(Make<MeshRenderer>("Outflow"));
					m.finalOutflowGi.Add(Make<MeshRenderer>("Outflow Glow"));
					m.finalOutflowGi[0].gameObject.AddComponent<MaterialScroll>().scrollable = false;
					m.waterfallObject = new GameObject("Waterfall");
					m.troll = new GameObject("Troll");
					m.magicSeal = Thing<InteractiveObject>(Json("\"seal\"", "", "", Verb("Examine")));
					m.magicSeal.gameObject.AddComponent<ObjectRotation>();
					m.waterfallAudio = m.gameObject.AddComponent<AudioSource>();
					m.sewageAudio = m.gameObject.AddComponent<SECTR_SplineSource>();
				});
				var sewers = build();
				// References are taken now because sewers is replaced by the second build.
				GameObject waterfall = sewers.waterfallObject, troll = sewers.troll;
				Renderer outflow = sewers.finalOutflow[0];
				InteractiveObject seal = sewers.magicSeal;
				game.Enter("/W 0.1");
				Assert.False(seal.gameObject.activeSelf);
				Assert.True(troll.activeSelf);

				Say(game, "turn red valve", valves);
				Say(game, "turn green valve", valves);
				Assert.True(waterfall.activeSelf);
				Say(game, "turn blue valve", valves);
				Assert.False(waterfall.activeSelf);
				Assert.True(seal.gameObject.activeSelf);
				Assert.Same(sewers.pipesMatLit, outflow.sharedMaterial);
				Assert.True(Session.GetBool("Sewer_Water_Flowing"));

				Say(game, "examine seal", seal);
				Assert.Equal(Scenes.Plains, SceneLoader.CurrentSceneName);

				// Loaded again with the water flowing: the pipes are as the valves left them.
				sewers = build();
				game.Enter("/W 0.1");
				Assert.Same(sewers.pipesMatLit, sewers.finalOutflow[0].sharedMaterial);
				Assert.True(sewers.finalOutflowGi[0].GetComponent<MaterialScroll>().scrollable);
			}
		}

		[Fact]
		public void HerosGroveSwordComesFreeOnceEveryTorchIsLit()
		{
			// The sword is spawned as a child of the stone and only comes free once both torches
			// are lit. With one torch lit, taking it leaves the inventory without it.
			using (var game = new GameRun())
			{
				game.NewGame();
				Item lamp = PoolManager.Request(ItemPrefab("\"lamp\"", "\"ID\":\"Lantern\",\"TYPE\":\"Equippable\",\"EQUIP_TYPE\":\"Visible\",\"LIGHT\":true,\"EQUIPPED\":false,\"LIT\":true"));
				Inventory inventory = Global.Get<Inventory>();
				var torches = new[] { "red", "blue" }.Select(c => Thing<TorchObject>(Json("\"torch\"", "\"" + c + "\"", "", Verb("Light", "Light"), Verb("Extinguish", "Extinguish")))).ToArray();
				var stone = Make<Transform>("Stone", new Vector3(0f, 0f, 3f));
				Inactive<HerosGroveManager>("Grove", m =>
				{
					m.id = LevelId.HerosGrove;
					m.dataId = "Grove_Torches_Lit";
					m.canPullText = "The sword slides free.";
					m.cannotPullText = "The sword will not budge.";
					m.swordInfo = new ItemSpawnInfo { itemId = CollectionManager.Find<ItemId>("Heros_Sword"), spawnPoint = stone, dataVariableId = Id("Grove_Sword_Taken") };
					m.torches = torches;
				});
				game.Enter("/W 0.1");
				Item sword = stone.GetComponentInChildren<Item>();

				// The lamp is requested but not yet carried, so the first attempt to light fails
				// with this text.
				Assert.Contains("You have nothing to light", Say(game, "light red torch", torches));
				inventory.ObtainItem(lamp);
				inventory.EquipItem(lamp);
				Say(game, "light red torch", torches);
				Say(game, "take sword", sword);
				Assert.Null(inventory.FindItem(sword.ItemId));

				Say(game, "light blue torch", torches);
				Assert.True(Session.GetBool("Grove_Torches_Lit"));
				Say(game, "take sword", sword);
				Assert.Same(sword, inventory.FindItem(sword.ItemId));
				Assert.True(Session.GetBool("Grove_Sword_Taken"));
			}
		}

		[Fact]
		public void CabinBearKillsOnceAngered()
		{
			// The bear has two Hit outputs and three hit responses. The first hit must not end the
			// game, while the second sets the angered flag and opens the game over view with the
			// bear text.
			using (var game = new GameRun())
			{
				game.NewGame();
				var bear = Thing<InteractiveObject>(Json("\"bear\"", "", "", Verb("Hit", outputs: "\"The bear stirs.\",\"The bear opens an eye.\"", dataId: "Cabin_Bear_Angered"), Verb("Examine")));
				Inactive<Bear>("Bear", b => { b.bear = bear; b.hitResponses = new[] { "The bear snores.", "The bear growls.", "The bear eats you." }; });
				Inactive<CabinManager>("Cabin", m => { m.id = LevelId.Cabin; m.bearAggrivatedId = Id("Cabin_Bear_Angered"); m.bear = bear; });
				game.Enter("/W 0.1");

				Say(game, "hit bear", bear);
				Assert.False(UI.Get<GameOverView>().IsOpen);
				Say(game, "hit bear", bear);
				Assert.True(Session.GetBool("Cabin_Bear_Angered"));
				Assert.True(UI.Get<GameOverView>().IsOpen);
				Assert.Contains("THE BEAR WAS ALIVE", game.Host.ScreenText);
			}
		}

		[Theory]
		[InlineData("HERO", LevelId.HerosGrove, SpawnPointId.Grove)]
		[InlineData("HX", LevelId.Plains, SpawnPointId.Plains_Forest)]
		public void NodWoodsPathLettersWarpThenLoadTheSequenceOrFail(string walked, LevelId level, SpawnPointId spawn)
		{
			// Paths H, E, R, O and X stand at x 0, 10, 20, 30 and 40 on z -20, and each path's
			// target lies 10 further back on z -30. Every letter but the last warps the hero to
			// its target. The last letter decides the result: "HERO" matches the sequence "hero"
			// and loads the grove, while "HX" loads the plains forest.
			using (var game = new GameRun())
			{
				game.NewGame();
				WoodsPath[] paths = "HEROX".Select((c, i) =>
				{
					var path = Make<WoodsPath>("Path " + c, new Vector3(i * 10f, 0f, -20f));
					Box(path, new Vector3(2f, 3f, 2f));
					path.pathLetter = c.ToString();
					path.pathTarget = Make<Transform>("Clearing " + c, new Vector3(i * 10f, 0f, -30f));
					return path;
				}).ToArray();
				var woods = Inactive<NodWoodsManager>("Woods", m =>
				{
					m.id = LevelId.NodWoods;
					m.pathSequences = new[] { new NodWoodsManager.WoodsPathSequence { sequenceTarget = LevelId.HerosGrove, spawnPoint = SpawnPointId.Grove, pathSequence = "hero" } };
				});
				woods.OnLevelLoadComplete(false);

				for (int i = 0; i < walked.Length - 1; i++)
				{
					// Maps a letter to its path, for example 'R' to index 2.
					WoodsPath path = paths["HEROX".IndexOf(walked[i])];
					Step(game, path);
					EngineHost.RunFor(2.5f, HostGame.FrameTime);
					Assert.Equal(path.pathTarget.position, Global.Hero.transform.position);
				}
				Step(game, paths["HEROX".IndexOf(walked[walked.Length - 1])]);
				Assert.Equal(level, TextQuestSceneLoader.CurrentLevel);
				Assert.Equal(spawn, TextQuestSceneLoader.CurrentSpawnPoint);
			}
		}

		/// <summary>
		/// Each room sits at its own x on z -20 and is its own spawn point, with an inactive exit
		/// object. Its exit trigger is 5 units further along z, with a 2-unit box.
		/// </summary>
		static T Room<T>(TutorialRoom.TutorialId id, float x, Action<T> setup = null) where T : TutorialRoom
		{
			return Inactive<T>(id + " Room", r =>
			{
				r.id = id;
				r.transform.position = new Vector3(x, 0f, -20f);
				r.spawnPoint = r.transform;
				r.exit = new GameObject("Exit");
				r.exit.SetActive(false);
				// The upper-case words are shown differently per room: the asserts expect
				// "LeftShift" in the sprinting room's text and "SPRINT, E" in the interaction
				// room's.
				r.tutorialText = new[] { id + ": press SPRINT, INTERACT, MOVEFORWARD." };
				var exit = Make<TutorialExit>("Exit Trigger", new Vector3(x, 0f, -15f), r.transform);
				Box(exit, Vector3.one * 2f);
				exit.room = r;
				if (setup != null) setup(r);
			});
		}

		static Door RoomDoor(bool locked)
		{
			return Thing<Door>(Json("\"door\"", "", ",\"Door\":{\"DATA_ID\":\"\",\"LOCKED_ID\":\"\",\"LOCKED\":" + (locked ? "true" : "false") + ",\"NEEDS_KEY\":false,\"NO_KEY_OUTPUT\":\"\"}", Verb("Open"), Verb("Unlock")));
		}

		[Fact]
		public void TutorialRoomsLeadOneToTheNextAndOutToThePlains()
		{
			// Each room is finished through its exit: by walking out of the movement and sprinting
			// rooms, and by opening the door in the others. After 1.5 s the next room is current,
			// the hero is at its spawn, and the previous room is hidden. The menu room's locked
			// door must be unlocked before it opens, and the puzzle room's door leads out to the
			// plains spawn.
			using (var game = new GameRun())
			{
				game.NewGame();
				var floor = Make<MeshRenderer>("Sprint Floor");
				floor.sharedMaterial = new Material((Shader)null);
				var rooms = new TutorialRoom[]
				{
					Room<MoveRoom>(TutorialRoom.TutorialId.Movement, 0f),
					Room<SprintRoom>(TutorialRoom.TutorialId.Sprinting, 100f, r =>
					{
						r.startWall = Make<Transform>("Start Wall", new Vector3(100f, 0f, -25f), r.transform);
						r.endWall = Make<Transform>("End Wall", new Vector3(100f, 0f, 20f), r.transform);
						r.leftWall = Make<Transform>("Left Wall", default(Vector3), r.transform);
						r.rightWall = Make<Transform>("Right Wall", default(Vector3), r.transform);
						r.floor = floor.transform;
					}),
					Room<InteractRoom>(TutorialRoom.TutorialId.Interaction, 200f, r => r.exitDoor = RoomDoor(false)),
					Room<MenuRoom>(TutorialRoom.TutorialId.Menu, 300f, r => r.exitDoor = RoomDoor(true)),
					Room<PuzzleRoom>(TutorialRoom.TutorialId.Puzzle, 400f, r => r.exitDoor = RoomDoor(false)),
				};
				Inactive<TutorialManager>("Tutorial", m => { m.id = LevelId.Tutorial; m.rooms = rooms; });
				// Waking the manager places the hero at the first room at once and hides the later
				// rooms.
				Assert.Equal(rooms[0].transform.position, Global.Hero.transform.position);
				Assert.False(rooms[1].gameObject.activeSelf);

				Step(game, rooms[0].GetComponentInChildren<TutorialExit>());
				Assert.True(rooms[0].IsComplete);
				Assert.True(rooms[0].exit.activeSelf);
				EngineHost.RunFor(1.5f, HostGame.FrameTime);
				Assert.Equal(TutorialRoom.TutorialId.Sprinting, TutorialManager.currentRoom);
				Assert.Equal(rooms[1].transform.position, Global.Hero.transform.position);
				Assert.False(rooms[0].gameObject.activeSelf);
				Assert.Contains("Sprinting: press LeftShift", game.Host.ScreenText);

				Step(game, rooms[1].GetComponentInChildren<TutorialExit>());
				EngineHost.RunFor(1.5f, HostGame.FrameTime);
				Assert.Equal(TutorialRoom.TutorialId.Interaction, TutorialManager.currentRoom);
				Assert.Contains("Interaction: press SPRINT, E", game.Host.ScreenText);

				Say(game, "open door", ((InteractRoom)rooms[2]).exitDoor);
				EngineHost.RunFor(1.5f, HostGame.FrameTime);
				Assert.Equal(TutorialRoom.TutorialId.Menu, TutorialManager.currentRoom);

				Door locked = ((MenuRoom)rooms[3]).exitDoor;
				Say(game, "open door", locked);
				// Opening a locked door does not complete the room.
				Assert.False(rooms[3].IsComplete);
				Say(game, "unlock door", locked);
				Say(game, "open door", locked);
				EngineHost.RunFor(1.5f, HostGame.FrameTime);
				Assert.Equal(TutorialRoom.TutorialId.Puzzle, TutorialManager.currentRoom);

				Say(game, "open door", ((PuzzleRoom)rooms[4]).exitDoor);
				game.Host.Settle();
				Assert.Equal(Scenes.Plains, SceneLoader.CurrentSceneName);
				Assert.Equal(SpawnPointId.Plains, TextQuestSceneLoader.CurrentSpawnPoint);
			}
		}

		[Fact]
		public void SubErrorPillarsSpellingAPathLowerTheBarrier()
		{
			// The pillars C, A, T, X and "-" stand at x 0 to 40. Stepping on C then X leaves the
			// barrier up. After the "-" pillar, C, A and T complete the path "CAT" and lower the
			// barrier. The indicators of the "-" and A pillars are expected to be on at their
			// steps.
			using (var game = new GameRun())
			{
				game.NewGame();
				var barrier = new GameObject("Barrier");
				var puzzle = Inactive<SubErrorPuzzleOne>("Pillars", p => { p.barrier = barrier; p.paths.Add("CAT"); });
				LetterPillar[] pillars = "CATX-".Select((c, i) =>
				{
					var pillar = Inactive<LetterPillar>("Pillar " + c, l =>
					{
						l.transform.SetParent(puzzle.transform, false);
						l.transform.position = new Vector3(i * 10f, 0f, -20f);
						l.letter = c.ToString();
						l.indicator = new GameObject("Indicator");
						l.indicator.transform.SetParent(l.transform, false);
						l.gameObject.AddComponent<AudioSource>();
					});
					Box(pillar, new Vector3(2f, 3f, 2f));
					return pillar;
				}).ToArray();
				game.Enter("/W 0.1");
				Assert.True(barrier.activeSelf);

				Step(game, pillars[0]);
				Step(game, pillars[3]);
				Assert.True(barrier.activeSelf);
				Assert.False(puzzle.Completed);

				Step(game, pillars[4]);
				Assert.True(pillars[4].indicator.activeSelf);
				Step(game, pillars[0]);
				Step(game, pillars[1]);
				Assert.True(pillars[1].indicator.activeSelf);
				Step(game, pillars[2]);
				Assert.True(puzzle.Completed);
				Assert.False(barrier.activeSelf);
			}
		}

		[Fact]
		public void SubErrorTilesDroppedDissolveOntoTheirPodiums()
		{
			// Only podium A exists, at (5,1,5). Dropping tile A puts it on the podium fully filled
			// with its collider enabled. Dropping tile B destroys it, and Assert.False on a
			// destroyed Unity object passes because of Unity's bool conversion.
			using (var game = new GameRun())
			{
				game.NewGame();
				var puzzle = Make<SubErrorPuzzleThree>("Password");
				puzzle.password = "AB";
				SubErrorLetterTile[] tiles = new[] { SubErrorLetterTile.LetterValue.A, SubErrorLetterTile.LetterValue.B }.Select(v =>
				{
					var tile = Thing<SubErrorLetterTile>(Json("\"tile\"", "\"" + (v == SubErrorLetterTile.LetterValue.A ? "red" : "blue") + "\"", ",\"Item\":{\"ID\":\"Letter_Tile\",\"TYPE\":\"Default\",\"LIGHT\":false,\"EQUIPPED\":false,\"LIT\":false}", Verb("Take", "Add_To_Inventory"), Verb("Drop", "Remove_From_Inventory")));
					tile.value = v;
					tile.transform.SetParent(puzzle.transform, false);
					Make<UnityEngine.UI.Image>("Letter", default(Vector3), tile.transform);
					return tile;
				}).ToArray();
				var podium = Make<SubErrorLetterTilePodium>("Podium A", new Vector3(5f, 1f, 5f), puzzle.transform);
				podium.letter = SubErrorLetterTile.LetterValue.A;
				game.Enter("/W 0.1");
				Inventory inventory = Global.Get<Inventory>();
				inventory.ObtainItem(tiles[0]);

				Assert.Contains("Dropped.", Say(game, "drop tile", tiles[0]));
				Assert.Equal(podium.transform.position, tiles[0].transform.position);
				Assert.Equal(1f, tiles[0].TileImage.fillAmount);
				Assert.True(tiles[0].InteractionCollider.enabled);

				inventory.ObtainItem(tiles[1]);
				Say(game, "drop tile", tiles[1]);
				Assert.False(tiles[1]);
			}
		}

		[Theory]
		[InlineData(LevelId.Demo_End, "Thanks for playing!")]
		[InlineData(LevelId.CastleExit, "You step out of the castle into the light.")]
		public void EndingLevelsShowTheirScreenAndDoNotAutosave(LevelId level, string message)
		{
			// Loading an ending level straight from play must show its screen and leave the
			// autosave index where it was before the load.
			using (var game = new GameRun())
			{
				game.NewGame();
				int saves = SessionUtility.AutoSaveIndex;
				TextQuestSceneLoader.LoadScene(level, SpawnPointId.None);
				game.Host.Settle();
				Assert.Equal(level, Scenes.GetLevelId(SceneLoader.CurrentSceneName));
				Assert.Contains(message, game.Host.ScreenText);
				Assert.True(level == LevelId.Demo_End ? UI.Get<DemoEndScreen>().IsOpen : UI.Get<NonStandardGameOverView>().IsOpen);
				Assert.Equal(saves, SessionUtility.AutoSaveIndex);
			}
		}

		#endregion
	}
}
