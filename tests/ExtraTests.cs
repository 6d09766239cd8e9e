/*
 * Drives whole-game scenarios through a GameRun and the engine host: it types console lines, holds
 * or taps keys and runs frames at a fixed step, then asserts on views, session flags, transforms,
 * audio sources and analytics records. Many tests build scene objects inactive, fill in their
 * fields and only then activate them, so each component starts with its data in place. Solve and
 * Playing read the loading minigames' own data to answer whatever puzzle is shown. Hold and Type
 * control exactly which frames a key or a line spans. The movement asserts imply about 4 m/s
 * walking, 7 m/s running and 2 m/s crouched.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using FendaTo.Common;
using FendaTo.TextQuest;
using CinemaDirector;
using UnityAnalyticsHeatmap;
using UnityEngine;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>Loading minigames, sound, cutscenes, analytics, actor modules and first-person movement.</summary>
	public class ExtraTests
	{
		/// <summary>
		/// Every frame these tests step uses this fixed time, so a RunFor duration maps to a set
		/// number of frames.
		/// </summary>
		const float HostGameFrame = Host.HostGame.FrameTime;
		/// <summary>
		/// Console lines that, entered in order from the title screen, start a new game as Hero and
		/// end on the loading view; the first test asserts that the view is open after them.
		/// </summary>
		static readonly string[] UpToLoading = { "start", "new", "Hero", "y", "n", "r", "b", "y", "y" };

		/// <summary>The answer to the puzzle a minigame shows, from its own data, and what answering it prints.</summary>
		static KeyValuePair<string, string> Solve(LoadingMinigame minigame)
		{
			// The label shows the puzzle text. Each case looks that text up in the minigame's
			// tutorial-level data and returns the answer, then the output that answering prints.
			string puzzle = minigame.puzzleLabel.text;
			switch (minigame)
			{
				// A race shows the phrase itself, so the phrase is both the lookup key and the
				// answer.
				case WordRace race:
					LoadingRaceData phrase = race.data.GetData(LevelId.Tutorial).First(d => d.phrase == puzzle);
					return new KeyValuePair<string, string>(phrase.phrase, phrase.output);
				// A riddle shows its question; the word on the same entry is the answer.
				case WordRiddle riddle:
					WordRiddle.RiddlePuzzle r = riddle.riddles.First(d => d.riddle == puzzle);
					return new KeyValuePair<string, string>(r.word, r.output);
				default:
					// A jumble shows the letters scrambled, so entries are matched by their sorted
					// letters: a shown "tca" and a stored "cat" both sort to "act". Where two
					// stored words are anagrams, the first one in the data wins.
					LoadingJumbleData word = ((WordJumble)minigame).data.GetData(LevelId.Tutorial)
						.First(d => string.Concat(d.word.OrderBy(c => c)) == string.Concat(puzzle.OrderBy(c => c)));
					return new KeyValuePair<string, string>(word.word, word.output);
			}
		}

		static LoadingMinigame Playing(LoadingView loading)
		{
			// Single throws unless exactly one minigame object is active, which makes a wrong view
			// state fail loudly.
			return loading.minigames.Single(m => m.gameObject.activeSelf);
		}

		[Fact]
		public void LoadingMinigameIsAnsweredThenTheLoadedWordContinues()
		{
			using (var game = new GameRun())
			{
				game.Enter(UpToLoading);
				var loading = UI.Get<LoadingView>();
				Assert.True(loading.IsOpen);
				Assert.Contains("Type 'Start' to continue.", game.Host.ScreenText);

				KeyValuePair<string, string> answer = Solve(Playing(loading));
				// Enter returns the text printed for that line, and it must hold the answer's
				// output. The view stays open until the continue word is typed.
				Assert.Contains(answer.Value, game.Enter(answer.Key));
				Assert.True(loading.IsOpen);

				// The continue word is typed in capitals, so matching it ignores case.
				game.Enter("START");
				Assert.False(loading.IsOpen);
				Assert.True(UI.Get<HUDView>().IsOpen);
				Assert.True(Global.Hero.movement.canControl);
			}
		}

		/// <summary>A minigame that counts the answers it is given.</summary>
		class CountingMinigame : LoadingMinigame
		{
			/// <summary>
			/// Counts calls to Check, so the test can prove that one entered line reaches the
			/// minigame exactly once.
			/// </summary>
			public int checks;
			public override void Check(string value) { checks++; }
			public override void StartMinigame(LevelId level) { }
			public override void CleanupMinigame() { }
		}

		[Fact]
		public void EachMinigameKeepsItsPuzzleOnAWrongGuessAndOneEnterIsOneAnswer()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				var loading = UI.Get<LoadingView>();
				List<LoadingMinigame> all = loading.minigames;
				var counter = GamePrefabs.Child<CountingMinigame>(loading.root.transform, "Counter");
				// Append puts the counter last, so the break on it ends the loop only after every
				// real minigame has run.
				foreach (LoadingMinigame minigame in all.Append(counter))
				{
					// With only this minigame left in the list, the scene load below makes the
					// loading view show it.
					loading.minigames = new List<LoadingMinigame> { minigame };
					TextQuestSceneLoader.LoadScene(LevelId.Tutorial, SpawnPointId.None);
					game.Host.Settle();
					Assert.Same(minigame, Playing(loading));
					if (minigame == counter)
					{
						game.Enter("a guess");
						Assert.Equal(1, counter.checks);
						break;
					}

					// A wrong guess must leave the same puzzle showing rather than drawing a new
					// one.
					string puzzle = minigame.puzzleLabel.text;
					game.Enter("no such word");
					Assert.Equal(puzzle, minigame.puzzleLabel.text);
					KeyValuePair<string, string> answer = Solve(minigame);
					// The answer is typed in capitals to show that answer matching also ignores
					// case.
					Assert.Contains(answer.Value, game.Enter(answer.Key.ToUpper()));
					if (minigame is WordRace race)
					{
						// The bar empties in half a second a letter; then a new round fills it again.
						float last = 1f, limit = race.puzzleLabel.text.Length * race.durationPerLetter;
						// Frames run until the fill rises instead of falling, which only a new
						// round's refill does. The limit is the whole phrase's time: for example,
						// 12 letters at 0.5 s each give 6 s.
						for (float t = 0f; race.fillImage.fillAmount <= last; t += HostGameFrame)
						{
							Assert.True(t < limit);
							last = race.fillImage.fillAmount;
							EngineHost.RunFrame(HostGameFrame);
						}
						// A value above 0.9 shows the bar was refilled, not a small wobble between
						// frames.
						Assert.True(race.fillImage.fillAmount > 0.9f);
					}
					// Typing start closes the view, ready for the next minigame's load.
					game.Enter("start");
					Assert.False(loading.IsOpen);
				}
			}
		}

		[Fact]
		public void EveryLevelTheGameLoadsHasLoadingPuzzles()
		{
			using (var game = new GameRun())
			{
				LoadingView loading = UI.Get<LoadingView>();
				var jumble = loading.minigames.OfType<WordJumble>().Single();
				var race = loading.minigames.OfType<WordRace>().Single();
				// Only LevelIds that map to a scene name are real levels, and each needs jumble
				// and race data of its own. Riddles form one shared list that is not split by
				// level.
				foreach (LevelId level in System.Enum.GetValues(typeof(LevelId)).Cast<LevelId>().Where(l => Scenes.GetLevelName(l) != null))
				{
					Assert.NotEmpty(jumble.data.GetData(level));
					Assert.NotEmpty(race.data.GetData(level));
				}
				Assert.NotEmpty(loading.minigames.OfType<WordRiddle>().Single().riddles);
			}
		}

		static Player Hero { get { return Global.Hero; } }

		/// <summary>
		/// The key stays down through every frame the entered line runs and is released afterwards.
		/// </summary>
		static void Hold(GameRun game, KeyCode key, string line)
		{
			Input.PressKey(key);
			game.Enter(line);
			Input.ReleaseKey(key);
		}

		[Fact]
		public void HeldKeysWalkRunCrouchJumpAndLookWithBobAndFootsteps()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				// Grass ground under the hero makes the footsteps use the grass clip asserted
				// below.
				GameObject.Find("Floor").AddComponent<BasicGround>().groundType = GroundType.Grass;
				Transform eyes = Hero.mouseY.transform;
				var steps = Hero.GetComponent<AudioSource>();

				Input.PressKey(KeyCode.W);
				EngineHost.RunFor(0.5f, HostGameFrame);
				// After half a second of walking, the eyes have bobbed away from their 1.6 rest
				// height.
				Assert.NotEqual(1.6f, eyes.localPosition.y);
				Assert.Equal("Step Grass", steps.clip.name);
				Input.ReleaseKey(KeyCode.W);
				game.Host.Settle();
				// At about 4 m/s, half a second of walking lands near 2 m; the range leaves room
				// for the frames run while settling.
				Assert.InRange(Hero.transform.position.z, 1.8f, 2.2f);

				Hold(game, KeyCode.LeftShift, "/W 1");
				// Holding shift runs about 7 m in one second, from roughly 2 to 9.
				Assert.InRange(Hero.transform.position.z, 8.5f, 9.5f);

				// A tap of control toggles crouch here, and the HUD reports it; the second tap
				// below stands the hero up.
				Assert.Contains("[HUDView] Crouched", game.Enter("/LeftControl"));
				game.Enter("/W 1");
				// Crouched walking covers about 2 m in a second.
				Assert.InRange(Hero.transform.position.z, 10.5f, 11.5f);
				game.Enter("/LeftControl");

				Input.TapKey(KeyCode.Space);
				EngineHost.RunFor(0.2f, HostGameFrame);
				Assert.False(Hero.movement.IsGrounded);
				Assert.True(Hero.transform.position.y > 0.5f);
				// In the air the eyes keep to their rest point.
				Assert.InRange(eyes.localPosition.y, 1.5f, 1.7f);
				game.Host.Settle();
				Assert.True(Hero.movement.IsGrounded);

				// Mouse X turns the body, so the hero walks the new way; mouse Y tilts the eyes.
				game.Enter("/look 6 1");
				// Mouse input turns 15 degrees per unit: 6 units of X give 90 degrees of yaw, and
				// 1 unit of Y pitches the eyes to 345, that is -15.
				Assert.Equal(90f, Hero.transform.eulerAngles.y, 1);
				Assert.Equal(345f, eyes.eulerAngles.x, 1);
				game.Enter("/W 1");
				// Facing 90 degrees, W now walks along +x, about 4 m in the second.
				Assert.InRange(Hero.transform.position.x, 3.5f, 4.5f);
			}
		}

		[Fact]
		public void ToggleSettingsKeyBindingsAndFootstepsByVertexColour()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				// Run becomes a toggle and crouch becomes a hold, the reverse of how the previous
				// test behaved.
				GameSettings.SetBool(SettingsUtility.SettingsId.GameToggleRun, true, SettingsUtility.SettingsType.Game);
				GameSettings.SetBool(SettingsUtility.SettingsId.GameToggleCrouch, false, SettingsUtility.SettingsType.Game);
				game.Enter("/LeftShift", "/W 1");
				// One shift tap keeps the hero running for the whole second, about 7 m. The second
				// tap turns running off, so the next second adds only about 4 m.
				Assert.InRange(Hero.transform.position.z, 6.5f, 7.5f);
				game.Enter("/LeftShift", "/W 1");
				Assert.InRange(Hero.transform.position.z, 10.5f, 11.5f);
				Hold(game, KeyCode.LeftControl, "/W 1");
				// With crouch on hold, the hero covers 2 m while control is down, then walks at
				// normal speed again once it is released.
				Assert.InRange(Hero.transform.position.z, 12.5f, 13.5f);
				game.Enter("/W 1");
				Assert.InRange(Hero.transform.position.z, 16.5f, 17.5f);

				// Rebinding jump to J means Space no longer jumps and J does.
				Options.Jump = KeyCode.J;
				Input.TapKey(KeyCode.Space);
				EngineHost.RunFor(0.2f, HostGameFrame);
				Assert.True(Hero.movement.IsGrounded);
				Input.TapKey(KeyCode.J);
				EngineHost.RunFor(0.2f, HostGameFrame);
				Assert.False(Hero.movement.IsGrounded);
				game.Host.Settle();

				// The vertex nearest in direction from the floor's origin decides: red ahead is grass, blue behind is water.
				GameObject floor = GameObject.Find("Floor");
				var colours = floor.AddComponent<VertexColorStream>();
				colours.vertices = new[] { Vector3.forward, Vector3.back };
				colours.colors = new[] { Color.red, Color.blue };
				floor.AddComponent<VertexGround>().info = new List<VertexGroundInfo>
				{
					new VertexGroundInfo { type = GroundType.Grass, color = Color.red },
					new VertexGroundInfo { type = GroundType.Water, color = Color.blue },
				};
				var steps = Hero.GetComponent<AudioSource>();
				// From the origin, W moves the hero towards the forward vertex (red, so grass),
				// and S moves it back past the origin towards the backward one (blue, so water).
				Hero.transform.position = Vector3.zero;
				game.Enter("/W 0.5");
				Assert.Equal("Step Grass", steps.clip.name);
				game.Enter("/S 1");
				Assert.Equal("Step Water", steps.clip.name);
			}
		}

		[Fact]
		public void FallsPastTheSafeHeightHurtUntilHealthIsGone()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				GameObject.Find("Floor").AddComponent<BasicGround>().fallDeathMessage = "Splat.";
				// A 3.9 m drop stays under the safe height; the Settle lands the hero before the
				// higher drops.
				Hero.transform.position = new Vector3(0f, 3.9f, 0f);
				game.Host.Settle();
				Hero.transform.position = new Vector3(0f, 8f, 0f);
				game.Host.Settle();
				// The 8 m fall hurts, but health stays above zero.
				Assert.False(UI.Get<GameOverView>().IsOpen);
				// 4 m safe, then half a point a metre: 2 and then 1 of the 3 points.
				Hero.transform.position = new Vector3(0f, 6f, 0f);
				game.Host.Settle();
				// The second hurtful fall ends the game and shows the fall message set on the
				// floor's ground component.
				Assert.Contains("[GameOverView] Splat.", game.Host.TakeNewText());
			}
		}

		[Fact]
		public void TrackersSendHeatmapEventsAndUnknownWordsRaiseAnAnalyticsEvent()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				Hero.transform.position = new Vector3(-1f, 0f, 1f);
				// Clearing Sent leaves only events from the trackers made below and from the
				// hero's own tracker.
				HeatmapEvent.Sent.Clear();
				var tracker = new GameObject("Tracker").AddComponent<HeatmapPositionTracker>();
				tracker.transform.position = new Vector3(1f, 0f, 2f);
				// A tracker with zero duration sends a single event at time 0 from its own
				// position, the origin.
				new GameObject("Once").AddComponent<HeatmapPositionTracker>().duration = 0f;
				EngineHost.RunFor(10.5f, HostGameFrame);
				Assert.Single(HeatmapEvent.Sent, e => e.position == Vector3.zero && e.time == 0f);
				List<HeatmapEventRecord> sent = HeatmapEvent.Sent.Where(e => e.position == tracker.transform.position).ToList();
				// The default tracker sends every 5 s from its start, so within 10.5 s it sends at
				// 0, 5 and 10, each under the name Misc.
				Assert.Equal(new[] { 0, 5, 10 }, sent.Select(e => Mathf.RoundToInt(e.time.Value)));
				Assert.All(sent, e => Assert.Equal("Misc", e.name));
				// The hero's own tracker sends from where it stands.
				Assert.Contains(HeatmapEvent.Sent, e => e.position == Hero.transform.position);

				// With heatmaps off, no tracker sends, so five more seconds add no events.
				HeatmapUtility.HeatmapEnabled = false;
				int count = HeatmapEvent.Sent.Count;
				EngineHost.RunFor(5f, HostGameFrame);
				Assert.Equal(count, HeatmapEvent.Sent.Count);

				// An unknown first word in a sentence records an event that holds the word and all
				// the words joined by commas.
				game.Enter("/Return", "blorf the lamp");
				var unknown = AnalyticsManager.Events.Single(e => e.Key == "Unknown Word").Value;
				Assert.Equal("blorf", unknown["Word"]);
				Assert.Equal("blorf,the,lamp", unknown["Sentence"]);
			}
		}

		[Fact]
		public void MusicTriggerPlaysItsClipOnceAndVolumesFollowTheAudioSettings()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				var zone = new GameObject("Music Zone");
				zone.transform.position = new Vector3(0f, 1f, 3f);
				var box = zone.AddComponent<BoxCollider>();
				box.isTrigger = true;
				// The trigger spans x -2 to 2, y 0 to 2 and z 2 to 4, so the hero walking ahead
				// from z 0 enters it.
				box.size = new Vector3(4f, 2f, 2f);
				var trigger = zone.AddComponent<MusicTrigger>();
				// The clip lasts five seconds, and the later checks rely on it running out.
				trigger.musicClip = AudioClip.Create("Theme", 44100 * 5, 1, 44100, false);

				// Footsteps follow the effects volume times the master volume; a SECTR source keeps its own level as the top.
				var ambience = new GameObject("Wind").AddComponent<SECTR_AudioSource>();
				ambience.Volume = 0.8f;
				ambience.gameObject.AddComponent<RespectSECTRAudioSettings>().id = SettingsUtility.SettingsId.AudioVolumeAmbience;
				game.Enter("/Escape", "options", "audio");
				List<AudioView.AudioOption> sliders = UI.Get<AudioView>().controls;
				// Slider values are percentages: master 0.5, effects 0.4, music 0.2.
				sliders.Single(o => o.control.id == SettingsUtility.SettingsId.AudioVolumeMaster).control.slider.value = 50f;
				sliders.Single(o => o.control.id == SettingsUtility.SettingsId.AudioVolumeSfx).control.slider.value = 40f;
				sliders.Single(o => o.control.id == SettingsUtility.SettingsId.AudioVolumeMusic).control.slider.value = 20f;
				game.Enter("apply");
				// Footsteps play at 0.4 effects times 0.5 master, which is 0.2. The SECTR ambience
				// plays at its own 0.8 times 0.5 master, which is 0.4.
				Assert.Equal(0.2f, Hero.GetComponent<AudioSource>().volume, 3);
				Assert.Equal(0.4f, ambience.Volume, 3);

				// The music fades in and out within the music volume times the master volume.
				game.Enter("back", "resume", "/W 0.5");
				AudioSource music = Global.Get<MusicManager>().GetComponent<AudioSource>();
				Assert.Same(trigger.musicClip, music.clip);
				Assert.True(music.isPlaying && music.loop);
				Assert.InRange(music.volume, 0.01f, 0.09f);
				EngineHost.RunFor(1.5f, HostGameFrame);
				// Full music volume is 0.2 music times 0.5 master, which is 0.1.
				Assert.Equal(0.1f, music.volume, 3);
				EngineHost.RunFor(3f, HostGameFrame);
				// About 4.5 s after the hero entered, the music has faded and stopped.
				Assert.False(music.isPlaying);
				game.Enter("/S 1", "/W 1");
				// Leaving the zone and walking back in does not play the clip a second time.
				Assert.False(music.isPlaying);
			}
		}

		/// <summary>
		/// Defines one object named button whose Move verb prints "Click." and toggles the session
		/// flag Extras_Button_Pressed.
		/// </summary>
		const string ButtonJson = "{\"Info\": {\"NAMES\": [\"button\"], \"DESCRIPTION\": \"A stone button.\"}, \"Verbs\": [{\"VERB\": \"Move\", "
			+ "\"EFFECT\": \"Text_Only\", \"RANDOMIZE_OUTPUT\": false, \"RESET_ON_INTERACT\": true, \"USE_ALL_REQ_ITEMS\": false, \"OUTPUT_DATA_ID\": \"Extras_Button_Pressed\", "
			+ "\"OUTPUT_DATA_VALUE\": \"Toggle\", \"OUTPUT\": [\"Click.\"], \"DESTROY_AFTER\": false}]}";

		/// <summary>
		/// A button two metres ahead that the interaction ray finds through its collision module, with an
		/// animator driven by its listening module; its first state loads the pressed flag and its second
		/// records that it was seen pressed.
		/// </summary>
		static InteractiveObject Button()
		{
			var go = new GameObject("Button");
			// The object stays inactive until every component and field is set, so none starts
			// without its data.
			go.SetActive(false);
			go.transform.position = new Vector3(0f, 1.6f, 2f);
			var button = go.AddComponent<InteractiveObject>();
			button.objectInfoJson = new TextAsset(ButtonJson);
			GameObject model = GamePrefabs.Child(go.transform, "Model");
			model.layer = 9;
			model.AddComponent<BoxCollider>();
			model.AddComponent<CollisionModule>();
			var animator = model.AddComponent<Animator>();
			var load = ScriptableObject.CreateInstance<LoadAnimationSaveState>();
			load.dataId = CollectionManager.Find<DataId>("Extras_Button_Pressed");
			load.animVariableId = "Pressed";
			var seen = ScriptableObject.CreateInstance<SetAnimationSaveState>();
			seen.dataId = CollectionManager.Find<DataId>("Extras_Button_Seen");
			seen.value = true;
			animator.runtimeAnimatorController = new RuntimeAnimatorController
			{
				states =
				{
					new RuntimeAnimatorController.State { name = "Up", behaviours = { load }, transitions = { new RuntimeAnimatorController.Transition { to = "Down", when = a => a.GetBool("Pressed") } } },
					new RuntimeAnimatorController.State { name = "Down", behaviours = { seen } },
				}
			};
			// The listener copies Extras_Button_Pressed into the Pressed bool, which drives the
			// transition from Up to Down.
			model.AddComponent<ListeningAnimationModule>().listeners.Add(new ListeningAnimationModule.AnimListener { dataId = load.dataId, animId = "Pressed" });
			go.SetActive(true);
			return button;
		}

		[Fact]
		public void ModulesFollowTheVerbsAndFlagsOfTheirOwner()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				InteractiveObject button = Button();
				Animator animator = button.GetComponentInChildren<Animator>();
				// The pressed state draws a bool by its weight; a saved float reads the same where ',' is the decimal separator.
				var draw = ScriptableObject.CreateInstance<RandomizeAnimVar>();
				// A weight of 0 for true makes the draw come out false, so Lit, set true just
				// below, ends up false once Down is entered.
				draw.varType = AnimatorControllerParameterType.Bool;
				draw.varId = "Lit";
				draw.boolWeight = 0f;
				animator.runtimeAnimatorController.states[1].behaviours.Add(draw);
				animator.SetBool("Lit", true);
				Session.SetBool("Extras_Glow", true);
				CultureInfo culture = CultureInfo.CurrentCulture;
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				try
				{
					var glow = animator.gameObject.AddComponent<SetAnimationVariable>();
					glow.target = animator;
					glow.stateType = SetAnimationVariable.AniType.Float;
					glow.dataId = "Extras";
					glow.variableId = "Glow";
					// A culture-bound parse under de-DE would read "0.5" as 5, because '.' is a
					// group separator there; the assertion requires 0.5.
					glow.value = "0.5";
					// One frame lets the new component apply its value to the animator.
					EngineHost.RunFrame(HostGameFrame);
				}
				finally { CultureInfo.CurrentCulture = culture; }
				Assert.Equal(0.5f, animator.GetFloat("Glow"));
				var gateObject = new GameObject("Gate");
				gateObject.SetActive(false);
				var gate = gateObject.AddComponent<Actor>();
				var movement = gateObject.AddComponent<MovementModule>();
				movement.startPoint = gate.transform;
				movement.endPoint = new GameObject("Gate Open").transform;
				movement.endPoint.position = new Vector3(0f, 3f, 5f);
				// The gate hears the button's pressed flag through the override target and moves
				// from its own position to (0, 3, 5).
				movement.listeners = new[] { new MovementModule.MovementInfo { dataId = CollectionManager.Find<DataId>("Extras_Button_Pressed"), overrideTarget = button } };
				gateObject.SetActive(true);
				// With no override target a listener hears its owner: the button sinks as it is pushed.
				var sink = button.gameObject.AddComponent<MovementModule>();
				sink.startPoint = new GameObject("Button Up").transform;
				sink.startPoint.position = button.transform.position;
				sink.endPoint = new GameObject("Button Down").transform;
				sink.endPoint.position = new Vector3(0f, 1.6f, 2.1f);
				sink.listeners = new[] { new MovementModule.MovementInfo { dataId = movement.listeners[0].dataId } };
				// Nulling Modules before ActivateModules makes the button gather its modules
				// again, so the sink added after activation is included.
				button.Modules = null;
				button.ActivateModules();

				// /E prints the description of the button two metres ahead, and push then acts on
				// it.
				Assert.Contains("A stone button.", game.Enter("/E"));
				Assert.Contains("Click.", game.Enter("push button"));
				Assert.True(Session.GetBool("Extras_Button_Pressed"));
				Assert.True(animator.GetBool("Pressed"));
				Assert.True(animator.GetCurrentAnimatorStateInfo(0).IsName("Down"));
				Assert.True(Session.GetBool("Extras_Button_Seen"));
				Assert.False(animator.GetBool("Lit"));
				// The gate is still moving right after the push; three seconds bring both the gate
				// and the button to their end points.
				Assert.Equal(MovementModule.MoveState.Moving, movement.CurrentState);
				EngineHost.RunFor(3f, HostGameFrame);
				Assert.Equal(MovementModule.MoveState.AtEnd, movement.CurrentState);
				Assert.Equal(new Vector3(0f, 3f, 5f), gate.transform.position);
				Assert.Equal(new Vector3(0f, 1.6f, 2.1f), button.transform.position);

				game.Enter("push button");
				// A second push toggles the flag back to false, yet the gate is still at its end
				// point three seconds later.
				Assert.False(animator.GetBool("Pressed"));
				EngineHost.RunFor(3f, HostGameFrame);
				Assert.Equal(new Vector3(0f, 3f, 5f), gate.transform.position);
			}
		}

		/// <summary>An owner that keeps who its collision modules report.</summary>
		class Recorder : Actor
		{
			public readonly List<string> met = new List<string>();
			public override void CollisionEnter(Actor other) { met.Add("enter " + other.GetType().Name); }
			public override void CollisionExit(Actor other) { met.Add("exit " + other.GetType().Name); }
			public int stays;
			public override void CollisionStay(Actor other) { stays++; }
		}

		/// <summary>
		/// Returns a component on a new inactive object, so the caller can set fields before
		/// activating it.
		/// </summary>
		static T Inactive<T>(string name, Vector3 position) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			go.transform.position = position;
			return go.AddComponent<T>();
		}

		[Fact]
		public void CollisionHealthAndParticleModulesActForTheirOwner()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				// Only the plain module reports the hero; the selective one lets enemies through alone.
				Recorder post = Inactive<Recorder>("Post", new Vector3(0f, 1f, 3f));
				// The filter lets only Enemy actors through, and the hero is a Player.
				var filter = GamePrefabs.Child<SelectiveCollisionModule>(post.transform, "Filter");
				filter.targetTypes.Add(ActorType.Enemy);
				foreach (CollisionModule module in new[] { GamePrefabs.Child<CollisionModule>(post.transform, "Zone"), filter })
				{
					var box = module.gameObject.AddComponent<BoxCollider>();
					box.isTrigger = true;
					// Both boxes are one metre deep, and walking 1.5 s, about 6 m, takes the hero
					// through the post at z 3.
					box.size = new Vector3(2f, 2f, 1f);
				}
				post.gameObject.SetActive(true);
				game.Enter("/W 1.5");
				// There is one enter and one exit, both from the plain zone; the filter reported
				// nothing.
				Assert.Equal(new[] { "enter Player", "exit Player" }, post.met);

				// A solid part reports the hero against it on each frame it stays.
				Recorder wall = Inactive<Recorder>("Wall", Hero.transform.position);
				GamePrefabs.Child<CollisionModule>(wall.transform, "Stone").gameObject.AddComponent<BoxCollider>();
				wall.gameObject.SetActive(true);
				// A solid box placed at the hero overlaps it; more than ten stay reports in half a
				// second show they come every frame.
				EngineHost.RunFor(0.5f, HostGameFrame);
				Assert.Equal(new[] { "enter Player" }, wall.met);
				Assert.True(wall.stays > 10);

				Enemy guard = Inactive<Enemy>("Guard", Vector3.zero);
				guard.defeatedId = new DataId("Extras_Guard_Defeated");
				var health = guard.gameObject.AddComponent<HealthModule>();
				var particles = GamePrefabs.Child<ParticleModule>(guard.transform, "Sparks");
				// initiallyEnabled false stops the system even though it was playing when the
				// guard activated.
				particles.initiallyEnabled = false;
				particles.gameObject.AddComponent<ParticleSystem>().Play();
				guard.gameObject.SetActive(true);
				Assert.False(particles.BaseSystem.isPlaying);

				// Damage adds up: 2 points leave the guard standing, and 1 more defeats it and
				// sets its defeated flag.
				health.Damage(2f);
				Assert.False(Session.GetBool("Extras_Guard_Defeated"));
				health.Damage(1f);
				Assert.True(Session.GetBool("Extras_Guard_Defeated"));

				// The argument is a delay: the system is not playing at 0.5 s and is playing at
				// 1.1 s.
				particles.StartParticles(1f);
				EngineHost.RunFor(0.5f, HostGameFrame);
				Assert.False(particles.BaseSystem.isPlaying);
				EngineHost.RunFor(0.6f, HostGameFrame);
				Assert.True(particles.BaseSystem.isPlaying);
				particles.Deactivate();
				Assert.False(particles.BaseSystem.isPlaying);
			}
		}

		/// <summary>Types a line into the console and presses Return, running no more frames than that.</summary>
		static void Type(string line)
		{
			// Two frames in all, so a test can time what follows from the moment the line is sent.
			Input.TypeText(line);
			EngineHost.RunFrame(HostGameFrame);
			Input.TapKey(KeyCode.Return);
			EngineHost.RunFrame(HostGameFrame);
		}

		/// <summary>The zone by the lantern's shelf where dropping the lantern plays the cutscene, once per game.</summary>
		static UseItemWithCutscene Zone(Cutscene cutscene)
		{
			UseItemWithCutscene zone = Inactive<UseItemWithCutscene>("Cellar Zone", new Vector3(-2f, 1f, 0f));
			var box = zone.gameObject.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(2f, 2f, 2f);
			// The flag records that the cutscene ran; a zone made while the flag is already set
			// skips straight to the end.
			zone.id = new DataId("Extras_Lantern_Dropped");
			zone.itemId = CollectionManager.Find<ItemId>("Lantern");
			zone.cutscene = cutscene;
			zone.gameObject.SetActive(true);
			return zone;
		}

		[Fact]
		public void DroppingTheItemInItsZonePlaysTheCutsceneItemsForTheirDuration()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				var cutscene = new GameObject("Cellar Cutscene").AddComponent<Cutscene>();
				// A 3 s cutscene: the text shows from 0.5 s for 2 s, and the bell rings at 1 s.
				cutscene.Duration = 3f;
				var text = GamePrefabs.Child<DisplayTextEvent>(cutscene.transform, "Text");
				text.text = "The floor trembles.";
				text.firetime = 0.5f;
				text.duration = 2f;
				var bell = new GameObject("Bell").AddComponent<AudioSource>();
				bell.clip = AudioClip.Create("Bell", 44100 * 2, 1, 44100, false);
				var ring = GamePrefabs.Child<PlayAudioEvent>(cutscene.transform, "Ring");
				ring.actor = bell.gameObject;
				ring.firetime = 1f;
				int finished = 0;
				cutscene.CutsceneFinished += (sender, e) => finished++;
				Zone(cutscene);

				// Walking left half a second, about 2 m, puts the hero in the zone at x -2, where
				// it takes the lantern.
				game.Enter("/A 0.5", "/E", "take lantern");
				Type("drop lantern");
				// At 0.3 s the text is not shown yet; at 0.8 s it appears in both the console
				// output and the HUD.
				EngineHost.RunFor(0.3f, HostGameFrame);
				Assert.DoesNotContain("The floor trembles.", game.Host.ScreenText);
				EngineHost.RunFor(0.5f, HostGameFrame);
				Assert.Contains(">The floor trembles.", UI.Get<InputView>().outputLabel.text);
				Assert.Contains("The floor trembles.", UI.Get<HUDView>().infoLabel.text);
				Assert.False(bell.isPlaying);
				// By 1.3 s the bell has started but the cutscene has not finished; by 3.3 s it
				// has.
				EngineHost.RunFor(0.5f, HostGameFrame);
				Assert.True(bell.isPlaying);
				Assert.Equal(0, finished);
				EngineHost.RunFor(2f, HostGameFrame);
				Assert.Equal(1, finished);
				Assert.True(Session.GetBool("Extras_Lantern_Dropped"));

				// Once used, a zone made again (as on coming back to the level) skips to the end at once.
				Zone(cutscene);
				EngineHost.RunFrame(HostGameFrame);
				Assert.Equal(2, finished);
			}
		}

		const string VaultJson = "{\"Info\": {\"NAMES\": [\"door\"], \"DESCRIPTION\": \"An iron vault door.\"}, \"Verbs\": ["
			+ "{\"VERB\": \"Open\", \"EFFECT\": \"Text_Only\", \"RANDOMIZE_OUTPUT\": false, \"RESET_ON_INTERACT\": true, \"USE_ALL_REQ_ITEMS\": false, \"OUTPUT_DATA_ID\": \"\", \"OUTPUT_DATA_VALUE\": true, \"OUTPUT\": [\"It swings open.\"], \"DESTROY_AFTER\": false}, "
			+ "{\"VERB\": \"Close\", \"EFFECT\": \"Text_Only\", \"RANDOMIZE_OUTPUT\": false, \"RESET_ON_INTERACT\": true, \"USE_ALL_REQ_ITEMS\": false, \"OUTPUT_DATA_ID\": \"\", \"OUTPUT_DATA_VALUE\": true, \"OUTPUT\": [\"It slams shut.\"], \"DESTROY_AFTER\": false}], "
			+ "\"Door\": {\"DATA_ID\": \"\", \"LOCKED_ID\": \"\", \"LOCKED\": false, \"NEEDS_KEY\": false, \"TARGET_LEVEL\": \"None\", \"TARGET_SPAWN\": \"None\", \"NO_KEY_OUTPUT\": \"\"}}";

		[Fact]
		public void ADoorLoadsItsSavedStateThroughItsAnimatorAndSoundsWhereItStands()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				// The flag is set before the door exists, so the door's open state has to come
				// from the session through the animator behaviour.
				Session.SetBool("Extras_Vault_Open", true);
				Door vault = Inactive<Door>("Vault", new Vector3(0f, 0f, -2f));
				vault.objectInfoJson = new TextAsset(VaultJson);
				vault.openClip = AudioClip.Create("Creak", 44100, 1, 44100, false);
				vault.closeClip = AudioClip.Create("Slam", 44100 * 5, 1, 44100, false);
				GameObject model = GamePrefabs.Child(vault.transform, "Model");
				model.layer = 9;
				model.AddComponent<BoxCollider>().size = new Vector3(1f, 4f, 1f);
				model.AddComponent<CollisionModule>();
				model.AddComponent<AnimationModule>();
				var load = ScriptableObject.CreateInstance<LoadDoorAnimationState>();
				load.dataId = CollectionManager.Find<DataId>("Extras_Vault_Open");
				load.animVariableId = "IsOpen";
				model.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { states = { new RuntimeAnimatorController.State { name = "Shut", behaviours = { load } } } };
				vault.gameObject.SetActive(true);

				// After one frame the door has read the flag, opened and played its one-second
				// creak at its own position.
				EngineHost.RunFrame(HostGameFrame);
				Assert.True(vault.IsOpen);
				AudioSource creak = Object.FindObjectsOfType<AudioSource>().Single(a => a.name == "One Shot Audio");
				Assert.Equal(vault.transform.position, creak.transform.position);
				Assert.True(creak.isPlaying);
				EngineHost.RunFor(1.1f, HostGameFrame);
				// The one-shot object is destroyed once its clip ends, and Unity's overloaded bool
				// reads false for it.
				Assert.False(creak);

				// 12 units of Mouse X turn the hero 180 degrees to face the door behind it at z
				// -2.
				Input.SetAxis("Mouse X", 12f);
				EngineHost.RunFrame(HostGameFrame);
				Input.SetAxis("Mouse X", 0f);
				Assert.Contains("An iron vault door.", game.Enter("/E"));
				// Opening a door that is already open prints a refusal and plays no sound; closing
				// it prints its output and plays the slam once.
				Assert.Contains("The Door is already open.", game.Enter("open door"));
				Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.name == "One Shot Audio");
				Assert.Contains("It slams shut.", game.Enter("close door"));
				Assert.Single(Object.FindObjectsOfType<AudioSource>(), a => a.name == "One Shot Audio");
			}
		}

		[Fact]
		public void SwitchAnimationAndMultiMovementModulesFollowTheSwitches()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				var dial = Object.FindObjectOfType<DialSwitch>();
				// The face animator follows the dial's Tutorial_Dial int through its Index
				// parameter.
				var face = GamePrefabs.Child<Animator>(dial.transform, "Face");
				face.gameObject.AddComponent<SwitchAnimationModule>().listeners.Add(new ListeningAnimationModule.AnimListener
				{
					dataId = CollectionManager.Find<DataId>("Tutorial_Dial"), type = ModuleVarListenType.Int, animId = "Index"
				});
				dial.Modules = null;
				dial.ActivateModules();

				// Every check counts, at the start and on each verb: the wooden lever alone leaves the
				// portcullis down while the iron lever is up; both levers down raise it.
				Actor portcullis = Inactive<Actor>("Portcullis", Vector3.zero);
				var lift = portcullis.gameObject.AddComponent<MultiMovementModule>();
				lift.duration = 1f;
				lift.startPoint = new GameObject("Down").transform;
				lift.endPoint = new GameObject("Up").transform;
				lift.endPoint.position = Vector3.up * 3f;
				// Each listener's override target is the lever whose flag that listener checks.
				lift.multiListeners = new[]
				{
					new MultiMovementModule.MultiMovementInfo { dataId = CollectionManager.Find<DataId>("Tutorial_Lever_Down"), overrideTarget = Object.FindObjectOfType<LeverSwitch>() },
					new MultiMovementModule.MultiMovementInfo { dataId = CollectionManager.Find<DataId>("Tutorial_Iron_Lever_Down"), overrideTarget = Object.FindObjectOfType<CombinableSwitch>() },
				};
				portcullis.gameObject.SetActive(true);
				// The difficulty's values are set only once its checks pass: here when the wooden lever is down.
				var difficulty = new GameObject("Difficulty").AddComponent<UpdateDifficultyData>();
				difficulty.checks = new[] { new SessionCheckBehaviour.SessionCheck { dataId = lift.multiListeners[0].dataId, target = lift.multiListeners[0].overrideTarget } };
				difficulty.data = new[] { new UpdateDifficultyData.DifficultyData { id = CollectionManager.Find<DataId>("Extras_Button_Seen"), difficulty = GameDifficulty.Normal } };
				// Walking right about 6 m brings the hero to the levers; nothing is pulled yet, so
				// the lift is at its start and the difficulty check has not passed.
				game.Enter("/D 1.5", "/E");
				Assert.Equal(MultiMovementModule.MoveState.AtStart, lift.CurrentState);
				Assert.False(Session.GetBool("Extras_Button_Seen"));

				game.Enter("pull lever down");
				// With only the wooden lever down, the portcullis stays down, but the difficulty
				// check passes and sets Extras_Button_Seen.
				Assert.Equal(Vector3.zero, portcullis.transform.position);
				Assert.True(Session.GetBool("Extras_Button_Seen"));
				Global.Get<Inventory>().ObtainItem(PoolManager.Request(Global.ItemDatabase.FindItem(CollectionManager.Find<ItemId>("Iron_Handle"))));
				game.Enter("attach handle to iron lever", "pull iron lever down");
				// Both levers down raise the portcullis 3 m; pushing the wooden lever up drops it
				// again.
				Assert.Equal(Vector3.up * 3f, portcullis.transform.position);
				game.Enter("push lever up");
				Assert.Equal(Vector3.zero, portcullis.transform.position);

				// The direction can come on the next line or in the same line: clockwise moves
				// Index to 1, and left moves it back to 0.
				game.Enter("turn dial", "clockwise");
				Assert.Equal(1, face.GetInteger("Index"));
				game.Enter("turn dial left");
				Assert.Equal(0, face.GetInteger("Index"));
			}
		}

		[Fact]
		public void HittingTheTrollPlaysItsBattleMusicAndTheFightWaitsForItsIntroCutscene()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				Enemy troll = Object.FindObjectOfType<Enemy>();
				// Two metres in front of the troll along z.
				Hero.transform.position = troll.transform.position - new Vector3(0f, 0f, 2f);
				game.Enter("/E");
				// Type keeps the frame count exact, so the loop below times the intro from just
				// after the hit.
				Type("hit troll");
				AudioSource music = Global.Get<MusicManager>().GetComponent<AudioSource>();
				Assert.Same(troll.combatMusic, music.clip);
				Assert.True(music.isPlaying);

				// The intro starts with the battle cry and lasts its duration before the health labels count in.
				TqCombat combat = null;
				float started = -1f, finished = -1f;
				// Steps frames up to 20 s. It hooks the intro's finished event as soon as the
				// combat object exists and notes the first frame on which the declaration label
				// shows the challenge.
				for (float t = 0f; finished < 0f; t += HostGameFrame)
				{
					Assert.True(t < 20f);
					EngineHost.RunFrame(HostGameFrame);
					if (!combat && (combat = Object.FindObjectOfType<TqCombat>()))
						combat.introCutscene.CutsceneFinished += (sender, e) => finished = t;
					if (started < 0f && UI.Get<CombatView>().declarationLabel.text.Contains("blocks the way"))
						started = t;
				}
				// The gap between the challenge showing and the intro finishing must equal the
				// intro's duration to one decimal place.
				Assert.Equal(combat.introCutscene.Duration, finished - started, 1);
				Assert.Same(troll.combatMusic, music.clip);
			}
		}
	}
}
