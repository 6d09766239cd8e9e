/*
 * Tests for the options menus and the settings file. They drive the game through typed lines
 * (GameRun.Enter) and through direct button clicks. Most tests change settings in the menus and
 * then call Restart, which rebuilds the engine's static state and boots again, so what they assert
 * afterwards must have been read back from the data folder. WithSettings writes a settings file of
 * its own before the first boot, so the tests can check how loaded values are clamped. The last
 * test checks the encrypted unlocks file in the same way.
 */
using System;
using System.IO;
using System.Linq;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Id = FendaTo.TextQuest.SettingsUtility.SettingsId;
using Type = FendaTo.TextQuest.SettingsUtility.SettingsType;

namespace FendaTo.Tests
{
	public class OptionTests
	{
		/// <summary>A mouse click on a button, as the engine's event system sends it.</summary>
		static void Click(Button button)
		{
			// The event is built on EventSystem.current and handed straight to the button, so
			// nothing is raycast and no pointer position matters.
			button.OnPointerClick(new PointerEventData(EventSystem.current));
		}

		/// <summary>Quits the host and starts it again on the same data folder.</summary>
		static void Restart(GameRun game)
		{
			// The host is reset before the static initializers run again, and Boot comes only
			// after both, so nothing left in memory from the earlier run can leak into the new
			// one.
			EngineHost.Reset();
			// Open generic type definitions are skipped because a type initializer with unbound
			// generic parameters cannot be invoked.
			foreach (System.Type type in typeof(Global).Assembly.GetTypes().Where(t => t.TypeInitializer != null && !t.ContainsGenericParameters))
			{
				type.TypeInitializer.Invoke(null, null);
			}
			game.Host.Boot();
			game.Host.TakeNewText();
		}

		static string SettingsFile(GameRun game)
		{
			return Path.Combine(game.DataDir, "Settings", "text_quest_settings.txt");
		}

		/// <summary>Starts on a settings file holding the given JSON sections.</summary>
		static GameRun WithSettings(string sections)
		{
			// The false argument leaves the host unbooted, so the settings file written below is
			// the one the first Boot reads.
			var game = new GameRun(false);
			Directory.CreateDirectory(Path.Combine(game.DataDir, "Settings"));
			// The caller passes only the "name":{...} sections, and they are wrapped here into one
			// JSON object.
			File.WriteAllText(SettingsFile(game), "{" + sections + "}");
			game.Host.Boot();
			game.Host.TakeNewText();
			return game;
		}

		[Fact]
		public void EachOptionsViewKeepsItsChangeOverARestartAndCancelRestores()
		{
			using (var game = new GameRun())
			{
				// In the game options, "r" and "w" flip the run toggle and the word hints, as the
				// reads after the restart check.
				game.Enter("start", "options", "game", "r", "w", "apply");
				Assert.IsType<OptionsView>(GameView.CurrentMenu);

				game.Enter("display");
				var display = UI.Get<DisplayOptionsView>();
				// One click each: the frame-rate label should then read "120 Locked", and
				// fullscreen should come back false after the restart.
				Click(display.frameRateButton);
				Click(display.fullscreenButton);
				Assert.Contains("120 Locked", game.Host.ScreenText);
				game.Enter("apply");

				game.Enter("graphics");
				Click(UI.Get<GraphicsOptionsView>().textureQualityButton);
				game.Enter("apply", "audio");
				var audio = UI.Get<AudioView>();
				// Setting Slider.value raises the slider's change event as dragging would; the
				// master volume of 40 must survive the restart.
				audio.controls[0].control.slider.value = 40f;
				// The second control's test sound keeps playing until the view is left with back.
				Click(audio.controls[1].testButton);
				Assert.True(audio.controls[1].source.isPlaying);
				game.Enter("apply", "back");
				Assert.False(audio.controls[1].source.isPlaying);
				Assert.IsType<MainView>(GameView.CurrentMenu);

				Restart(game);
				Assert.Equal(120, GameSettings.FrameRate);
				Assert.False(GameSettings.Fullscreen);
				Assert.Equal(1, GameSettings.GetInt(Id.GraphicsTexQuality, 0, Type.Graphics));
				Assert.Equal(40f, GameSettings.GetFloat(Id.AudioVolumeMaster, 100f, Type.Audio));
				Assert.True(GameSettings.GetBool(Id.GameToggleRun, false, Type.Game));
				Assert.False(GameSettings.GetBool(Id.GameShowWordHints, true, Type.Game));

				// Each change below is followed by cancel, not apply, so after the restart the
				// values applied earlier must still hold: volume 40, vsync 0 and the crouch toggle
				// as saved.
				game.Enter("start", "options", "audio");
				UI.Get<AudioView>().controls[0].control.slider.value = 5f;
				game.Enter("cancel", "display");
				Click(UI.Get<DisplayOptionsView>().vsyncButton);
				game.Enter("cancel", "game", "t", "cancel");
				Restart(game);
				Assert.Equal(40f, GameSettings.GetFloat(Id.AudioVolumeMaster, 100f, Type.Audio));
				Assert.Equal(0, GameSettings.Vsync);
				Assert.True(GameSettings.GetBool(Id.GameToggleCrouch, false, Type.Game));
			}
		}

		[Fact]
		public void OptionsFromThePauseMenuGoBackToIt()
		{
			using (var game = new GameRun())
			{
				game.NewGame();
				// What MenuControls does on the pause key.
				UI.Open<PauseView>();
				game.Enter("options");
				Assert.IsType<OptionsView>(GameView.CurrentMenu);
				game.Enter("back");
				Assert.IsType<PauseView>(GameView.CurrentMenu);
			}
		}

		[Fact]
		public void ANewResolutionIsKeptOnlyWhenConfirmed()
		{
			using (var game = new GameRun())
			{
				game.Enter("start", "options", "display");
				var display = UI.Get<DisplayOptionsView>();
				// A resolution button is found by its label, which is the size prefixed with ">".
				Func<string, EventButton> resolution = size => display.resolutionsGrid.GetComponentsInChildren<EventButton>().First(b => b.Label.text == ">" + size);

				Click(display.resolutionButton);
				Click(resolution("1280 x 720"));
				// One second at 30 frames a second gives the confirmation prompt time to show.
				EngineHost.RunFor(1f, 1f / 30f);
				Assert.Contains("Type 'Yes' to keep", game.Host.ScreenText);
				game.Enter("Yes");
				Assert.Equal(1280, GameSettings.DisplayResolutionWidth);
				Assert.Equal(1280, Screen.width);

				Click(display.resolutionButton);
				Click(resolution("1600 x 900"));
				// With no answer for 11 seconds, the new choice lapses: the stored width stays
				// 1280 and the screen stays at 720 high.
				EngineHost.RunFor(11f, 1f / 30f);
				Assert.Equal(1280, GameSettings.DisplayResolutionWidth);
				Assert.Equal(720, Screen.height);
			}
		}

		[Fact]
		public void DefaultsAreWrittenOnTheFirstStartAndTheKeyBindingsReadThem()
		{
			using (var game = new GameRun())
			{
				// No settings file existed before this first start, so every value found here is a
				// default the boot wrote.
				string text = File.ReadAllText(SettingsFile(game));
				Assert.Contains("\"volume-master\":100", text);
				Assert.Contains("\"toggle-run\":false", text);
				Assert.Contains("\"crouch\":\"LeftControl\"", text);
				// The help text reads every binding with "" for a default; the crouch key still parses.
				Assert.Contains("Crouch          - LeftControl", GlobalVariables.HelpText);
				Assert.Equal(KeyCode.LeftControl, Options.Crouch);
				Assert.Equal(KeyCode.Escape, Options.Pause);
			}
		}

		[Fact]
		public void LoadedValuesAreClampedAndUnlimitedFrameRateStays()
		{
			// Each value is out of range except fps -1: vsync 5 should load as 2, aniso 20 as 16,
			// shadow distance 0 as 10 and texture resolution 99 as 12.
			using (var game = WithSettings("\"display\":{\"fps\":-1,\"vsync\":5},\"graphics\":{\"aniso-level\":20,\"shadow-distance\":0,\"texture-resolution\":99},\"audio\":{\"volume-master\":0}"))
			{
				// The mixer takes decibels: a silent master is -80 dB, a full channel 0 dB.
				Assert.True(GameSettings.Instance.mixer.GetFloat("MasterVolume", out float master));
				Assert.True(GameSettings.Instance.mixer.GetFloat("MusicVolume", out float music));
				Assert.Equal(-80f, master, 3);
				Assert.Equal(0f, music, 3);
				Assert.Equal(-1, GameSettings.FrameRate);
				Assert.Equal(2, GameSettings.Vsync);
				Assert.Equal(16, GameSettings.AnisoFiltering);
				Assert.Equal(10f, GameSettings.ShadowDistance);
				Assert.Equal(12, (int)GameSettings.TextureResolution);
				// Unlimited (-1) is kept both in memory and in the file.
				Assert.Contains("\"fps\":-1", File.ReadAllText(SettingsFile(game)));
			}
			// A frame rate below the lowest step is raised: 20 loads as 30.
			using (var game = WithSettings("\"display\":{\"fps\":20}"))
			{
				Assert.Equal(30, GameSettings.FrameRate);
			}
		}

		[Fact]
		public void KeyBindingsAndNewSectionsGoThroughTheFile()
		{
			using (var game = new GameRun())
			{
				// The binding and the Unlocks section exist only in memory once the file is
				// deleted, so after the restart they can only come from what SaveSettings wrote.
				Options.Jump = KeyCode.J;
				GameSettings.SetBool(Id.UnlocksFont, true, Type.Unlocks);
				File.Delete(SettingsFile(game));
				GameSettings.SaveSettings();
				Restart(game);
				Assert.Equal(KeyCode.J, Options.Jump);
				// A binding that was never changed still reads back as its default, W.
				Assert.Equal(KeyCode.W, Options.MoveForward);
				Assert.True(GameSettings.GetBool(Id.UnlocksFont, false, Type.Unlocks));
			}
		}

		[Fact]
		public void ExtrasKeepClassicModeLockedAndCreditsReturn()
		{
			using (var game = new GameRun())
			{
				// Enter returns the text its lines printed; with no unlock flag, classic mode only
				// prints this message and the menu stays on extras.
				Assert.Contains("This must be unlocked by playing the game.", game.Enter("start", "extras", "classic"));
				Assert.IsType<ExtrasView>(GameView.CurrentMenu);
				Click(UI.Get<ExtrasView>().zorkButton);
				Assert.IsType<ExtrasView>(GameView.CurrentMenu);
				// Any line closes the credits and returns to extras.
				game.Enter("credits", "anything");
				Assert.IsType<ExtrasView>(GameView.CurrentMenu);
				game.Enter("back");
				Assert.IsType<MainView>(GameView.CurrentMenu);
			}
			// The unlock flag in the settings file is enough to open classic mode.
			using (var game = WithSettings("\"unlocks\":{\"1979-mode-unlocked\":true}"))
			{
				game.Enter("start", "extras", "classic");
				Assert.IsType<ClassicModeView>(GameView.CurrentMenu);
			}
		}

		[Fact]
		public void UnlocksFileKeepsTheClearedFlagAndFontColours()
		{
			var game = new GameRun(false);
			using (game)
			{
				string file = Path.Combine(game.DataDir, "Feelies", "text_quest_feelies.tqf");
				Directory.CreateDirectory(Path.GetDirectoryName(file));
				// The flags are written encrypted before the first Boot; after start they must be
				// in memory, and the file must still hold both.
				FileManager.WriteEncryptedFile("{\"\":true,\"font-unlocks\":{\"colors\":[\"Red\"]}}", file);
				game.Host.Boot();
				game.Enter("start");
				Assert.True(GameUnlocks.GameCleared);
				Assert.True(GameUnlocks.FontColorUnlocked(new DataId("Red")));
				string saved = FileManager.ReadEncryptedFile(file);
				// Spaces are removed so the check holds whatever spacing the writer puts around
				// the colon.
				Assert.Contains("\"\":true", saved.Replace(" ", string.Empty));
				Assert.Contains("Red", saved);
			}
		}
	}
}
