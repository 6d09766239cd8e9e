/*
 * Fights the first level's troll through a GameRun and follows each fight by reading TqCombat's
 * private fields currentPhase, playerHP and enemyHP through reflection. The helpers build on one
 * another. Choose waits for ActionSelect and submits words. Duel waits for Battling and then runs
 * frames until the next ActionSelect or the return to the tutorial, optionally typing the player's
 * attack words. Turn is Choose followed by Duel. TrollSpeed rewrites the troll's combat info so
 * that it types either almost nothing or very fast, which makes each duel's outcome predictable.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using FendaTo.Common;
using FendaTo.Host;
using FendaTo.TextQuest;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace FendaTo.Tests
{
	/// <summary>J14: fights with the first level's troll, and the rules of a combat turn.</summary>
	public class CombatTests
	{
		/// <summary>
		/// The object is looked up on every access, so this is null whenever no fight is running.
		/// </summary>
		static TqCombat Combat { get { return Object.FindObjectOfType<TqCombat>(); } }

		static T Get<T>(string field)
		{
			// Reads a non-public instance field by name. If the field is renamed, GetField returns
			// null and this line throws.
			return (T)typeof(TqCombat).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Combat);
		}

		/// <summary>
		/// Outside a fight, Combat is a null Unity object and counts as false, so Phase reports
		/// None instead of reflecting on null.
		/// </summary>
		static CombatPhase Phase { get { return Combat ? Get<CombatPhase>("currentPhase") : CombatPhase.None; } }

		/// <summary>
		/// During a fight the hero object is inactive, so the tutorial counts as reached only once
		/// the hero is active again in that scene.
		/// </summary>
		static bool InTutorial { get { return SceneLoader.CurrentSceneName == Scenes.Tutorial && Global.Hero.gameObject.activeSelf; } }

		static void NewGameWith(GameRun game, params string[] items)
		{
			game.NewGame();
			foreach (string id in items)
			{
				// Each name is resolved to an ItemId, its prefab comes from the item database, and
				// the inventory receives a pooled instance.
				Global.Get<Inventory>().ObtainItem(PoolManager.Request(Global.ItemDatabase.FindItem(CollectionManager.Find<ItemId>(id))));
			}
		}

		/// <summary>The hero steps to the troll, looks at it and hits it.</summary>
		static string HitTroll(GameRun game)
		{
			// x = -6 puts the hero within reach of the troll, so "/E" targets it before "hit
			// troll" starts the fight.
			Global.Hero.transform.position = new Vector3(-6f, 0f, 0f);
			return game.Enter("/E", "hit troll");
		}

		/// <summary>The troll types this many letters a second, without mistakes.</summary>
		static void TrollSpeed(float lettersPerSecond)
		{
			EnemyCombatInfo troll = Global.CombatData.GetEnemyCombatInfo(EnemyId.Sewer_Troll);
			// Setting minimum and maximum to the same rate, with no errors, takes all spread out
			// of the troll's typing. At 0.01 letters a second it types almost nothing; at 30 it
			// finishes quickly.
			troll.minLettersPerSecond = troll.maxLettersPerSecond = lettersPerSecond;
			troll.errorChance = 0f;
		}

		/// <summary>Runs frames until done, typing each of the player's words as it appears when asked to.</summary>
		static void RunUntil(Func<bool> done, bool type = false)
		{
			// t counts simulated seconds. Once it reaches 60 the test fails, and the message
			// carries the current phase and any engine exceptions.
			for (float t = 0f; !done(); t += HostGame.FrameTime)
			{
				Assert.True(t < 60f, "Timed out in phase " + Phase + string.Join("\n", EngineHost.Exceptions));
				// While typing is asked for, each frame types the first word still shown in the
				// player's attack area.
				CombatAttack word = type && Combat ? Combat.playerAttackArea.GetComponentsInChildren<CombatAttack>().FirstOrDefault() : null;
				if (word) Input.TypeText(word.AttackMessage);
				EngineHost.RunFrame(HostGame.FrameTime);
			}
		}

		/// <summary>Types a word into the combat view and presses Return.</summary>
		static void Submit(string word)
		{
			// Waits until the combat input has focus. Then it types the word and presses Return,
			// running one frame after each so the view takes in both.
			RunUntil(() => UI.Get<CombatView>().input.isFocused);
			Input.TypeText(word);
			EngineHost.RunFrame(HostGame.FrameTime);
			Input.TapKey(KeyCode.Return);
			EngineHost.RunFrame(HostGame.FrameTime);
		}

		/// <summary>Waits for the action menu, then chooses with the words.</summary>
		static void Choose(params string[] words)
		{
			RunUntil(() => Phase == CombatPhase.ActionSelect);
			foreach (string word in words)
			{
				Submit(word);
			}
		}

		/// <summary>The chosen action's duel, typed or not, until the next choice or the fight's end.</summary>
		static void Duel(bool type)
		{
			RunUntil(() => Phase == CombatPhase.Battling);
			// A duel ends either at the next action choice or when the fight is over and the hero
			// is back in the tutorial.
			RunUntil(() => Phase == CombatPhase.ActionSelect || InTutorial, type);
		}

		static void Turn(bool type, params string[] words)
		{
			Choose(words);
			Duel(type);
		}

		static int PlayerHP { get { return Get<int>("playerHP"); } }
		static int EnemyHP { get { return Get<int>("enemyHP"); } }
		/// <summary>
		/// Rich-text tags are stripped from the label, so comparisons see only the visible words.
		/// </summary>
		static string Declaration { get { return Regex.Replace(UI.Get<CombatView>().declarationLabel.text, "<[^>]*>", string.Empty); } }

		[Fact]
		public void HittingTheTrollStartsAFightTheTypingPlayerWins()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				string start = HitTroll(game);
				Assert.Equal(Scenes.SewerCombat, SceneLoader.CurrentSceneName);
				Assert.False(Global.Hero.gameObject.activeSelf);
				Assert.Contains("A Troll blocks the way!", start);
				// The fight banner is shown letter by letter, and each letter is logged as its own
				// CombatView line.
				Assert.Contains("V\n[CombatView] I\n[CombatView] T\n", start);
				Assert.Contains("T\n[CombatView] R\n[CombatView] O\n[CombatView] L\n[CombatView] L\n", start);
				TrollSpeed(0.01f);

				string text = string.Empty;
				// With the troll nearly still, each round either chooses "fight" or types the
				// punch words. It stops after 40 rounds or when the hero is back in the tutorial.
				for (int i = 0; i < 40 && !InTutorial; i++)
				{
					text += game.Enter(Phase == CombatPhase.ActionSelect ? "fight" : "jab hook punch");
				}
				Assert.Contains("Type the words to punch!", text);
				Assert.Contains("The Troll falls! You are victorious!", text);
				Assert.True(InTutorial);
				// Winning sets Troll_Defeated and removes the troll from the level.
				Assert.True(Session.GetBool("Troll_Defeated"));
				Assert.Null(Object.FindObjectOfType<Enemy>());
				Assert.Empty(EngineHost.Exceptions);
			}
		}

		[Fact]
		public void WinningTheFleeDuelReturnsToTheLevelWithTheTrollStillThere()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				HitTroll(game);
				TrollSpeed(0.01f);
				Turn(true, "flee");
				// The flee duel is won, but the troll is still there and not marked defeated. The
				// hero returns at the origin.
				Assert.Equal("You run from the Troll!", Declaration);
				Assert.True(InTutorial);
				Assert.NotNull(Object.FindObjectOfType<Enemy>());
				Assert.False(Session.GetBool("Troll_Defeated"));
				Assert.Equal(Vector3.zero, Global.Hero.transform.position);
			}
		}

		[Fact]
		public void EachLostTurnCostsOneHitPointUntilDefeat()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				HitTroll(game);
				TrollSpeed(30f);
				// The troll is fast and the player types nothing, so each turn is lost: HP goes 3
				// → 2, then "run" makes it 1, and "attack" makes it 0, which is defeat. The troll
				// keeps all 5 HP.
				Turn(false, "fight");
				Assert.Equal(2, PlayerHP);
				Assert.Equal(5, EnemyHP);
				Turn(false, "run");
				Assert.Equal(1, PlayerHP);
				Assert.Equal(CombatPhase.ActionSelect, Phase);
				Turn(false, "attack");
				Assert.Equal("The Troll knocks you out cold...", Declaration);
				Assert.True(InTutorial);
				Assert.NotNull(Object.FindObjectOfType<Enemy>());
				Assert.False(Session.GetBool("Troll_Defeated"));
			}
		}

		[Fact]
		public void ATieGoesToThePlayerAndAPerfectComboTakesTwo()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				HitTroll(game);
				TrollSpeed(0.01f);
				// The troll is nearly still and the player types nothing, so both score nothing.
				// The tie goes to the player: the troll drops 5 → 4 and the player keeps 3.
				Turn(false, "fight");
				Assert.Equal(4, EnemyHP);
				Assert.Equal(3, PlayerHP);
				// Typing every word makes a perfect combo, which takes two: 4 → 2.
				Turn(true, "fight");
				Assert.Equal(2, EnemyHP);
			}
		}

		[Fact]
		public void ItemsHealUpToTheHealthLabelDamageAndEquip()
		{
			using (var game = new GameRun())
			{
				NewGameWith(game, "Magma_Stone", "Tempered_Brand", "Water_Stone", "Heros_Sword");
				// Session HP starts at 7, and the sword is equipped before the fight begins.
				Session.SetSessionInt("hp", 7);
				Assert.Contains("Equipped hero's sword.", game.Enter("/E", "equip hero's sword", ""));
				HitTroll(game);
				TrollSpeed(0.01f);
				Choose("item");
				string menu = game.Host.ScreenText;
				Assert.Contains("1) Magma Stone\nBurns for 2 HP", menu);
				Assert.Contains("2) Tempered Brand\nEquip", menu);
				Assert.Contains("3) Water Stone\nHeals 2 HP", menu);

				// The Water Stone heals 2 from 7, but HP ends at 8, so healing is capped.
				Submit("3");
				Duel(false);
				Assert.Equal(8, PlayerHP);
				// The Magma Stone burns 2 when its duel is won: 5 → 3.
				Turn(false, "item", "1");
				Assert.Equal(3, EnemyHP);

				// Choosing the Tempered Brand equips it in place of the sword, and the fight's
				// prompt then names it. Choosing it again leaves nothing equipped.
				Turn(false, "item", "2");
				Assert.Equal("Tempered_Brand", Global.Get<Inventory>().EquipmentId.name);
				Choose("fight");
				RunUntil(() => Phase == CombatPhase.Battling);
				Assert.Contains("Type the words to swing the brand!", game.Host.ScreenText);
				RunUntil(() => Phase == CombatPhase.ActionSelect);

				Turn(false, "item", "2");
				Assert.Equal(ItemId.None, Global.Get<Inventory>().EquipmentId);

				// A burn larger than the troll's last letter empties that letter alone.
				Turn(false, "fight");
				// The two untyped fights since the burn took the troll from 3 to 1.
				Assert.Equal(1, EnemyHP);
				Turn(false, "item", "1");
				Assert.Equal(0, EnemyHP);
				Assert.Empty(EngineHost.Exceptions);
			}
		}

		[Fact]
		public void AnItemWhoseDuelIsLostIsNotUsed()
		{
			using (var game = new GameRun())
			{
				NewGameWith(game, "Magma_Stone", "Potion");
				HitTroll(game);
				TrollSpeed(30f);
				// With the troll fast, the item duel is lost: the stone is not used, the troll
				// keeps 5 and the player loses one, 3 → 2.
				Turn(false, "item", "1");
				Assert.Equal(5, EnemyHP);
				Assert.Equal(2, PlayerHP);

				// The letter the lost duel emptied is lit again by a potion.
				TrollSpeed(0.01f);
				// The item can be chosen by name. The potion brings HP back to 3, and the health
				// label shows three filled letters.
				Turn(false, "item", "potion");
				Assert.Equal(3, PlayerHP);
				Assert.Equal(3, UI.Get<CombatView>().playerHealthLabel.GetComponentsInChildren<HealthLetter>().Count(l => l.Filled));
			}
		}

		[Fact]
		public void TheTrollsSpecialItemEndsTheFight()
		{
			using (var game = new GameRun())
			{
				NewGameWith(game, "Red_Herring");
				HitTroll(game);
				TrollSpeed(0.01f);
				// The herring ends the fight: it sets Troll_Special without setting
				// Troll_Defeated, and it removes the troll.
				Choose("item", "herring");
				RunUntil(() => Declaration == "The Troll grabs the herring and wanders off, happy.");
				RunUntil(() => InTutorial);
				Assert.True(Session.GetBool("Troll_Special"));
				Assert.False(Session.GetBool("Troll_Defeated"));
				Assert.Null(Object.FindObjectOfType<Enemy>());
			}
		}
	}
}
