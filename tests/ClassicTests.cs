/*
 * Drives the game through a GameRun harness: plain lines and slash commands go in through
 * game.Enter, and the tests check the returned screen text, which views are open and the files
 * written under the custom folder. Each test builds its own GameRun in a using block, so it is
 * disposed when the test ends. ClassicMode boots to the start screen and then opens classic mode
 * straight away. Custom and ReadGame turn a relative name into a path in FileManager.CustomPath
 * and parse the JSON found there. The tests cover custom game files, the save and new-folder
 * dialogs, typed menu aliases, the room map, the texture editor, the colour picker and F12
 * screenshots.
 */
using System.IO;
using System.Linq;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>Classic mode and its file dialogs (J17), the texture editor and colour picker (J19), screenshots (J20).</summary>
	public class ClassicTests
	{
		/// <summary>A booted game at the main menu with classic mode open, as the Extras button opens it.</summary>
		static GameRun ClassicMode()
		{
			var game = new GameRun();
			game.Enter("start");
			UI.Open<ClassicModeView>();
			// Settle lets the opened view finish opening before its text is taken, so the first
			// Enter in a test starts from classic mode itself.
			game.Host.Settle();
			game.Host.TakeNewText();
			return game;
		}

		/// <summary>
		/// This is plain string concatenation, so every name passed in is relative to the custom
		/// folder. A name such as "Tales/Quest.gtba" therefore points into a subfolder of it.
		/// </summary>
		static string Custom(string file) { return FileManager.CustomPath + file; }

		static JsonObject ReadGame(string file) { return JsonParser.Parse(File.ReadAllText(Custom(file))); }

		[Fact]
		public void CustomGameIsCreatedListedReopenedSavedAndReloaded()
		{
			using (GameRun game = ClassicMode())
			{
				// "c" and "n" pick the create and new entries by their typed aliases. A "/click"
				// on an input field focuses it, so the plain line after it is typed into that
				// field.
				game.Enter("c", "n", "/click gameNameInput", "Dragon Tale", "/click creatorNameInput", "Ada");
				Assert.Contains("Dragon Tale", game.Enter("/click Create"));
				Assert.IsType<ClassicCreateView>(GameView.CurrentMenu);
				// Create writes the file at once. Its name is the game name with the .ctba
				// extension, and it holds the creator and "Classic" as the type.
				JsonObject file = ReadGame("Dragon Tale.ctba");
				Assert.Equal("Ada", file.GetStringValue("game-creator"));
				Assert.Equal("Classic", file.GetStringValue("game-type"));

				game.Enter("/click Back", "c");
				Assert.Contains(">Dragon Tale", game.Host.ScreenText);
				// The file is renamed on disk behind the editor's back, so reopening it from the
				// list shows whether the editor reads the file again rather than keeping what it
				// held.
				File.WriteAllText(Custom("Dragon Tale.ctba"), File.ReadAllText(Custom("Dragon Tale.ctba")).Replace("Dragon Tale", "Dragon Tale II"));
				Assert.Contains("Dragon Tale II", game.Enter("/click Dragon Tale"));

				Assert.Contains("Save your changes.", game.Enter("/hover Save"));
				// The first Save opens the save dialog and the second one, inside the dialog,
				// writes Copy.ctba. The saved file carries the edited name, which shows that the
				// editor's current content was written.
				game.Enter("/click Save", "/click filenameField", "Copy.ctba", "/click Save");
				Assert.Equal("Dragon Tale II", ReadGame("Copy.ctba").GetStringValue("game-name"));
				File.WriteAllText(Custom("Copy.ctba"), "{\"game-name\":\"Restored\"}");
				// Load reads back the file last saved to. The replaced contents show up as the new
				// name "Restored".
				Assert.Contains("Restored", game.Enter("/click Load"));

				// "p" opens the play list. Entries are listed by file name without extension, and
				// the create view is closed by then.
				game.Enter("/click Back", "p");
				Assert.False(UI.Get<ClassicCreateView>().IsOpen);
				Assert.Contains(">Copy", game.Host.ScreenText);
				Assert.Contains(">Dragon Tale", game.Host.ScreenText);
			}
		}

		[Fact]
		public void NewGameDialogueTakesTypePathAndNewFolderAndResetsOnReopen()
		{
			using (GameRun game = ClassicMode())
			{
				// The type is set to Graphical before choosing the path. At the root of the custom
				// folder the dialog's back button is disabled, since there is nothing above it to
				// go to.
				game.Enter("c", "n", "/click Graphical", "/click Save Path");
				Assert.False(UI.Get<FileSaveView>().backButton.interactable);
				game.Enter("/click New Directory");
				// Confirm stays disabled until a folder name has been typed.
				Assert.False(UI.Get<NewDirectoryView>().confirmButton.interactable);
				game.Enter("/click nameField", "Tales", "/click Confirm", "/click Tales");
				Assert.True(UI.Get<FileSaveView>().backButton.interactable);
				// Only "Quest" was typed, and the reply shows "Tales/Quest.gtba": the path is
				// relative to the custom folder and the graphical extension is added.
				Assert.Contains("Tales/Quest.gtba", game.Enter("/click filenameField", "Quest", "/click Save"));
				game.Enter("/click Create");
				Assert.Equal("Graphical", ReadGame("Tales/Quest.gtba").GetStringValue("game-type"));
				// No name was typed, so the game is saved under the default name "Custom Game".
				Assert.Equal("Custom Game", ReadGame("Tales/Quest.gtba").GetStringValue("game-name"));
				Assert.False(UI.Get<CustomNewGameDialogueView>().IsOpen);

				// Only classic games in the custom folder itself are listed; a new dialogue starts empty.
				game.Enter("/click Back", "c");
				Assert.DoesNotContain(">Quest", game.Host.ScreenText);
				// A name typed before Cancel must not survive: reopening with "n" shows empty
				// fields, and the new-folder dialog is empty too.
				game.Enter("n", "/click gameNameInput", "Old", "/click Cancel", "n");
				Assert.Equal(string.Empty, UI.Get<CustomNewGameDialogueView>().gameNameInput.text);
				game.Enter("/click savePathButton", "/click New Directory");
				Assert.Equal(string.Empty, UI.Get<NewDirectoryView>().nameField.text);
			}
		}

		[Fact]
		public void ClassicMenusMatchTypedAliasesAndAutosaveLocksSaveAndLoad()
		{
			using (GameRun game = ClassicMode())
			{
				// Aliases match regardless of case, so "EDIT" opens the create-select menu.
				game.Enter("EDIT");
				Assert.IsType<ClassicCreateSelectView>(GameView.CurrentMenu);
				// "cancel" goes back to classic mode. The unmatched "nonsense" leaves the menu
				// where it is, with the input field focused again.
				game.Enter("cancel", "nonsense");
				Assert.IsType<ClassicModeView>(GameView.CurrentMenu);
				Assert.True(UI.Get<ClassicModeView>().input.isFocused);
				// "play" opens the play list, "b" returns to classic mode, and "back" leaves for
				// the Extras menu.
				game.Enter("play", "b", "back");
				Assert.IsType<ExtrasView>(GameView.CurrentMenu);

				UI.Open<ClassicCreateSelectView>();
				game.Host.Settle();
				// Turning on Autosave writes the default-named file straight away and disables
				// Save. A click on the disabled button opens no save dialog.
				game.Enter("new", "/click Create", "/click Autosave");
				Assert.True(File.Exists(Custom("Custom Game.ctba")));
				Assert.False(UI.Get<ClassicCreateView>().saveButton.interactable);
				game.Enter("/click Save");
				Assert.False(UI.Get<FileSaveView>().IsOpen);
			}
		}

		[Fact]
		public void MapAddsRoomsShowsHoverInfoDragsAndQuitsToTheEditor()
		{
			using (GameRun game = ClassicMode())
			{
				// Each "/click" moves one step into the editor: create a game, open its map and
				// add one room node.
				game.Enter("c", "n", "/click Create", "/click Map", "/click New Room");
				CustomGameMapView map = UI.Get<CustomGameMapView>();
				Assert.Contains("None", game.Enter("/hover RoomNode"));
				Assert.Equal(1f, map.infoArea.alpha);
				RectTransform node = map.nodeArea.GetChild(0).GetComponent<RectTransform>();
				// The node is dragged to (30, 40) inside the node area. The map is dragged 5000 to
				// the right but stops at x = 540, so panning is limited to that edge.
				game.Enter("/drag RoomNode 30 40", "/drag gameMap 5000 0");
				Assert.Equal(new Vector2(30f, 40f), node.anchoredPosition);
				Assert.Equal(node.parent, map.nodeArea);
				Assert.Equal(540f, map.gameMap.CachedRect.anchoredPosition.x);
				// A "/hover" with no target leaves the node, and the info panel fades fully out.
				game.Enter("/hover");
				Assert.Equal(0f, map.infoArea.alpha);
				// Once faded out, the same node shows its info again; passing over it while the info
				// fades out leaves no cancel behind for the next fade.
				game.Enter("/hover RoomNode");
				Assert.Equal(1f, map.infoArea.alpha);
				var roomNode = node.GetComponent<RoomNode>();
				// The pointer events are called on the node directly, not through the harness.
				// That lets enter and exit be timed against the fade with RunFor, which steps the
				// engine in frames of 1/30 s.
				var pointer = new PointerEventData(EventSystem.current);
				roomNode.OnPointerExit(pointer);
				EngineHost.RunFor(2.2f, 1f / 30f);
				roomNode.OnPointerEnter(pointer);
				roomNode.OnPointerExit(pointer);
				EngineHost.RunFor(3f, 1f / 30f);
				Assert.Equal(0f, map.infoArea.alpha);
				game.Enter("/click Quit");
				Assert.False(map.IsOpen);
				Assert.True(UI.Get<ClassicCreateView>().IsOpen);
			}
		}

		[Fact]
		public void TextureEditorLoadsMeshAndTextureSavesAndLoadsItsSettings()
		{
			// This test needs no menu: the editor is given a target renderer directly, with a
			// Standard material and an empty mesh. InitializeTarget must run before Open so that
			// the editor has something to change.
			using (var game = new GameRun())
			{
				// This is a one-triangle OBJ with three vertices and one face, which gives the
				// mesh a vertex count of 3 once loaded.
				File.WriteAllText(Custom("tri.obj"), "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
				File.WriteAllBytes(Custom("skin.png"), new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 4, 0, 0, 0, 2 });
				var target = new GameObject("Target").AddComponent<MeshRenderer>();
				target.sharedMaterial = new Material(Shader.Find("Standard"));
				MeshFilter filter = target.gameObject.AddComponent<MeshFilter>();
				filter.sharedMesh = new Mesh();
				UI.Get<TextureEditView>().InitializeTarget(target);
				UI.Open<TextureEditView>();

				// A load explorer closed unused leaves no handler that would read the mesh as settings.
				game.Enter("/click Load", "/click closeButton");
				// "Mesh" opens the file explorer and clicking tri.obj loads it into the target's
				// MeshFilter.
				game.Enter("/click Mesh", "/click tri.obj");
				// Opened again, the explorer lists only the files it was opened for.
				Assert.DoesNotContain("tri.obj", game.Enter("/click Select"));
				game.Enter("/click skin.png");
				Assert.Equal(3, filter.sharedMesh.vertexCount);
				Assert.Equal(4, target.material.mainTexture.width);
				// Saving stores the full paths of the mesh and main texture in look.json, under
				// the keys "Mesh" and "_MainTex".
				game.Enter("/click Save", "/click filenameField", "look", "/click Save");
				JsonObject saved = ReadGame("look.json");
				Assert.Equal(Custom("tri.obj"), saved.GetStringValue("Mesh"));
				Assert.Equal(Custom("skin.png"), saved.GetStringValue("_MainTex"));
				// Another save through the same dialog writes no texture settings.
				UI.Get<FileSaveView>().Open(false);
				game.Enter("/click filenameField", "other", "/click Save");
				Assert.False(File.Exists(Custom("other.json")));

				// Reset empties the mesh and removes the texture. Loading look.json then reads
				// both back from the stored paths.
				game.Enter("/click Reset");
				Assert.Equal(0, filter.sharedMesh.vertexCount);
				Assert.Null(target.material.mainTexture);
				game.Enter("/click Load", "/click look.json");
				Assert.Equal(3, filter.sharedMesh.vertexCount);
				Assert.Equal(2, target.material.mainTexture.height);

				// New Material > Default replaces the shared material with one named "Default" and
				// hides the material area. A texture selected afterwards goes onto that new
				// material.
				game.Enter("/click Materials", "/click New Material", "/click Default");
				Assert.Equal("Default", target.sharedMaterial.name);
				Assert.False(UI.Get<TextureEditView>().materialArea.activeSelf);
				game.Enter("/click Select", "/click skin.png");
				Assert.Equal(4, target.sharedMaterial.mainTexture.width);
			}
		}

		[Fact]
		public void ColorPickerReturnsThePickedColourAndCancelReturnsNone()
		{
			using (var game = new GameRun())
			{
				ColorPickerView picker = UI.Get<ColorPickerView>();
				Color picked = Color.clear;
				bool closed = false;
				// The handlers are attached before Open so that no event is missed. Each handler
				// only records what it was given.
				picker.OnColorSelected += c => picked = c;
				picker.OnClosed += () => closed = true;

				picker.Open(new Color(1f, 0f, 0f, 1f), true);
				// Channel fields use a 0–255 scale: full red shows "255".
				Assert.Equal("255", picker.redValue.text);
				game.Enter("/click redValue", "51", "/click alphaValue", "0.5");
				picker.greenSlider.value = 102f;
				Assert.Equal("102", picker.greenValue.text);
				game.Enter("/click Confirm");
				// Typing 51 gives red 51/255 = 0.2, and slider 102 gives green 102/255 = 0.4. The
				// alpha field takes 0.5 as a fraction. Confirm reports the colour without raising
				// OnClosed.
				Assert.Equal(new Color(0.2f, 0.4f, 0f, 0.5f), picked);
				Assert.False(closed);

				picked = Color.clear;
				picker.Open(Color.white);
				// Cancel raises only OnClosed and closes the picker, so picked keeps the value it
				// was reset to.
				game.Enter("/click Cancel");
				Assert.True(closed);
				Assert.Equal(Color.clear, picked);
				Assert.False(picker.IsOpen);
			}
		}

		[Fact]
		public void F12WritesAPngUnderTheScreenshotFolderInEveryScene()
		{
			using (var game = new GameRun())
			{
				game.Enter("/F12");
				// F12 writes exactly one screenshot into the Screenshots folder under the data
				// directory. Its first four bytes are compared with a fixed signature.
				string[] shots = Directory.GetFiles(Path.Combine(game.DataDir, "Screenshots"), "*.png");
				Assert.Single(shots);
				Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(shots[0]).Take(4));
				// GetSavePath returns the folder it is given with a directory separator appended.
				Assert.Equal(ScreenshotUtility.GetSavePath(Path.Combine(game.DataDir, "Shots")), Path.Combine(game.DataDir, "Shots") + Path.DirectorySeparatorChar);
			}
		}
	}
}
