using System.Collections.Generic;
using System.Linq;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityAnalyticsHeatmap;
using UnityEngine;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>Loading minigames, sound, cutscenes, analytics, actor modules and first-person movement.</summary>
	public class ExtraTests
	{
		static readonly string[] UpToLoading = { "start", "new", "Hero", "y", "n", "r", "b", "y", "y" };

		/// <summary>The answer to the puzzle a minigame shows, from its own data, and what answering it prints.</summary>
		static KeyValuePair<string, string> Solve(LoadingMinigame minigame)
		{
			string puzzle = minigame.puzzleLabel.text;
			switch (minigame)
			{
				case WordRace race:
					LoadingRaceData phrase = race.data.GetData(LevelId.Tutorial).First(d => d.phrase == puzzle);
					return new KeyValuePair<string, string>(phrase.phrase, phrase.output);
				case WordRiddle riddle:
					WordRiddle.RiddlePuzzle r = riddle.riddles.First(d => d.riddle == puzzle);
					return new KeyValuePair<string, string>(r.word, r.output);
				default:
					LoadingJumbleData word = ((WordJumble)minigame).data.GetData(LevelId.Tutorial)
						.First(d => string.Concat(d.word.OrderBy(c => c)) == string.Concat(puzzle.OrderBy(c => c)));
					return new KeyValuePair<string, string>(word.word, word.output);
			}
		}

		static LoadingMinigame Playing(LoadingView loading)
		{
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
				Assert.Contains(answer.Value, game.Enter(answer.Key));
				Assert.True(loading.IsOpen);

				game.Enter("START");
				Assert.False(loading.IsOpen);
				Assert.True(UI.Get<HUDView>().IsOpen);
				Assert.True(Global.Hero.movement.canControl);
			}
		}

		/// <summary>A minigame that counts the answers it is given.</summary>
		class CountingMinigame : LoadingMinigame
		{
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
				foreach (LoadingMinigame minigame in all.Append(counter))
				{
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

					string puzzle = minigame.puzzleLabel.text;
					game.Enter("no such word");
					Assert.Equal(puzzle, minigame.puzzleLabel.text);
					KeyValuePair<string, string> answer = Solve(minigame);
					Assert.Contains(answer.Value, game.Enter(answer.Key.ToUpper()));
					if (minigame is WordRace race)
					{
						// The bar empties in half a second a letter; then a new round fills it again.
						float last = 1f, limit = race.puzzleLabel.text.Length * race.durationPerLetter;
						for (float t = 0f; race.fillImage.fillAmount <= last; t += HostGameFrame)
						{
							Assert.True(t < limit);
							last = race.fillImage.fillAmount;
							EngineHost.RunFrame(HostGameFrame);
						}
						Assert.True(race.fillImage.fillAmount > 0.9f);
					}
					game.Enter("start");
					Assert.False(loading.IsOpen);
				}
			}
		}

		const float HostGameFrame = Host.HostGame.FrameTime;

		[Fact]
		public void EveryLevelTheGameLoadsHasLoadingPuzzles()
		{
			using (var game = new GameRun())
			{
				LoadingView loading = UI.Get<LoadingView>();
				var jumble = loading.minigames.OfType<WordJumble>().Single();
				var race = loading.minigames.OfType<WordRace>().Single();
				foreach (LevelId level in System.Enum.GetValues(typeof(LevelId)).Cast<LevelId>().Where(l => Scenes.GetLevelName(l) != null))
				{
					Assert.NotEmpty(jumble.data.GetData(level));
					Assert.NotEmpty(race.data.GetData(level));
				}
				Assert.NotEmpty(loading.minigames.OfType<WordRiddle>().Single().riddles);
			}
		}
	
		static Player Hero { get { return Global.Hero; } }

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
				GameObject.Find("Floor").AddComponent<BasicGround>().groundType = GroundType.Grass;
				Transform eyes = Hero.mouseY.transform;
				var steps = Hero.GetComponent<AudioSource>();

				Input.PressKey(KeyCode.W);
				EngineHost.RunFor(0.5f, HostGameFrame);
				Assert.NotEqual(1.6f, eyes.localPosition.y);
				Assert.Equal("Step Grass", steps.clip.name);
				Input.ReleaseKey(KeyCode.W);
				game.Host.Settle();
				Assert.InRange(Hero.transform.position.z, 1.8f, 2.2f);

				Hold(game, KeyCode.LeftShift, "/W 1");
				Assert.InRange(Hero.transform.position.z, 8.5f, 9.5f);

				Assert.Contains("[HUDView] Crouched", game.Enter("/LeftControl"));
				game.Enter("/W 1");
				Assert.InRange(Hero.transform.position.z, 10.5f, 11.5f);
				game.Enter("/LeftControl");

				Input.TapKey(KeyCode.Space);
				EngineHost.RunFor(0.2f, HostGameFrame);
				Assert.False(Hero.movement.IsGrounded);
				Assert.True(Hero.transform.position.y > 0.5f);
				game.Host.Settle();
				Assert.True(Hero.movement.IsGrounded);

				// Mouse X turns the body, so the hero walks the new way; mouse Y tilts the eyes.
				Input.SetAxis("Mouse X", 6f);
				Input.SetAxis("Mouse Y", 1f);
				EngineHost.RunFrame(HostGameFrame);
				Input.SetAxis("Mouse X", 0f);
				Input.SetAxis("Mouse Y", 0f);
				Assert.Equal(90f, Hero.transform.eulerAngles.y, 1);
				Assert.Equal(345f, eyes.eulerAngles.x, 1);
				game.Enter("/W 1");
				Assert.InRange(Hero.transform.position.x, 3.5f, 4.5f);
			}
		}
	
		[Fact]
		public void ToggleSettingsKeyBindingsAndFootstepsByVertexColour()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				GameSettings.SetBool(SettingsUtility.SettingsId.GameToggleRun, true, SettingsUtility.SettingsType.Game);
				GameSettings.SetBool(SettingsUtility.SettingsId.GameToggleCrouch, false, SettingsUtility.SettingsType.Game);
				game.Enter("/LeftShift", "/W 1");
				Assert.InRange(Hero.transform.position.z, 6.5f, 7.5f);
				game.Enter("/LeftShift", "/W 1");
				Assert.InRange(Hero.transform.position.z, 10.5f, 11.5f);
				Hold(game, KeyCode.LeftControl, "/W 1");
				Assert.InRange(Hero.transform.position.z, 12.5f, 13.5f);
				game.Enter("/W 1");
				Assert.InRange(Hero.transform.position.z, 16.5f, 17.5f);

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
				Hero.transform.position = new Vector3(0f, 3.9f, 0f);
				game.Host.Settle();
				Hero.transform.position = new Vector3(0f, 8f, 0f);
				game.Host.Settle();
				Assert.False(UI.Get<GameOverView>().IsOpen);
				// 4 m safe, then half a point a metre: 2 and then 1 of the 3 points.
				Hero.transform.position = new Vector3(0f, 6f, 0f);
				game.Host.Settle();
				Assert.Contains("[GameOverView] Splat.", game.Host.TakeNewText());
			}
		}
	}
}
