/*
 * Two xUnit tests drive a GameRun with typed input and then check the game's static state: the
 * current menu, the quit flag, the loaded scene, the player's session name, the HUD and the save
 * folder. Each GameRun sits in a using block, so it is disposed at the end of the test even when
 * an assertion fails.
 */
using System.IO;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;
using Xunit;

namespace FendaTo.Tests
{
	public class StartTests
	{
		[Fact]
		public void BootShowsTheTitleAndStartOpensTheMainMenu()
		{
			using (var game = new GameRun())
			{
				Assert.IsType<TitleView>(GameView.CurrentMenu);
				// A misspelled "strat" must still open the main menu, and the correction text
				// arrives in the same output as the menu options.
				string menu = game.Enter("strat");
				Assert.Contains("That's not how you spell 'Start'!", menu);
				foreach (string word in new[] { "[C] - Continue", "[L] - Load", "[N] - New Game", "[O] - Options", "[E] - Extras", "[Q] - Quit" })
				{
					Assert.Contains(word, menu);
				}
				// On a fresh run the Load button's label is expected to be grey.
				Assert.Equal(Color.grey, UI.Get<MainView>().loadButton.GetComponentInChildren<TMPro.TextMeshProUGUI>().color);
				// The "y" answers the quit confirmation.
				game.Enter("quit", "y");
				Assert.True(Application.isQuitting);
			}
		}

		[Fact]
		public void NewGameArrivesInTheFirstLevelAndAutosaves()
		{
			using (var game = new GameRun())
			{
				game.NewGame("Ada");
				Assert.Equal(Scenes.Tutorial, SceneLoader.CurrentSceneName);
				Assert.True(UI.Get<HUDView>().IsOpen);
				Assert.Equal("Ada", Session.Name);
				// If the check fails, the message lists every file under DataDir plus both
				// candidate data paths, so a save written elsewhere shows up.
				Assert.True(File.Exists(Path.Combine(game.DataDir, "Saves", "autosave1.tqs")), string.Join(",", Directory.GetFiles(game.DataDir, "*", SearchOption.AllDirectories)) + " env=" + System.Environment.GetEnvironmentVariable("GAME_DATA_DIR") + " pdp=" + Application.persistentDataPath);
			}
		}
	}
}
