/*
 * Checks the pieces that save files and text handling rest on. A JSON tree is written through the
 * encrypted file calls and parsed back, and the parser, the character-wise cipher, the enum and
 * flag helpers, the colour and rich-text string helpers and the scene loader's end event are each
 * tested. Tests that touch files or scenes run inside a GameRun and use its data folder and host
 * frames; the rest call static helpers directly.
 */
using System;
using System.Globalization;
using System.IO;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>The save-file format and the shared helpers that the game's rules rest on.</summary>
	public class CommonTests
	{
		/// <summary>
		/// Builds a tree with each value kind the writer must escape or format: quotes, a backslash
		/// and a newline in one string, a negative float, a bool, an empty object and a nested
		/// array holding an empty array.
		/// </summary>
		static JsonObject Sample()
		{
			var json = new JsonObject();
			json.Add("name", "Ada \"the\" \\ brave\nsecond line");
			json.Add("hp", 7);
			json.Add("speed", -2.5f);
			json.Add("hero", true);
			var inner = new JsonObject();
			inner.Add("empty", new JsonObject());
			var list = new JsonArray();
			list.Add(new JsonString("key"));
			list.Add(new JsonNumber(3));
			list.Add(new JsonArray());
			inner.Add("items", list);
			json.Add("session", inner);
			return json;
		}

		[Fact]
		public void EncryptedSaveFileReadsBackToTheSameJson()
		{
			using (var game = new GameRun(boot: false))
			{
				string text = Sample().ToFormattedString();
				string path = Path.Combine(game.DataDir, "sample.tqs");
				Directory.CreateDirectory(game.DataDir);
				FileManager.WriteEncryptedFile(text, path);

				// The text on disk must differ from the plain JSON, so the file is ciphered and
				// not copied as is.
				Assert.NotEqual(text, File.ReadAllText(path));
				JsonObject read = JsonParser.Parse(FileManager.ReadEncryptedFile(path));
				Assert.Equal(text, read.ToFormattedString());
				Assert.Equal("Ada \"the\" \\ brave\nsecond line", read.GetStringValue("name"));
				Assert.Equal(-2.5f, read.GetFloatValue("speed"));
				Assert.Equal(3, read.GetObject("session").GetArray("items").Length);
				// The compact ToString form parses to the same tree, so output from either writer
				// reads back.
				Assert.Equal(text, JsonParser.Parse(Sample().ToString()).ToFormattedString());

				// Where ',' is the decimal separator, the file still holds JSON numbers that read back.
				CultureInfo culture = CultureInfo.CurrentCulture;
				CultureInfo.CurrentCulture = new CultureInfo("de-DE");
				// The finally block restores the culture, so a failed assertion cannot leave de-DE
				// set for later tests.
				try
				{
					FileManager.WriteEncryptedFile(Sample().ToFormattedString(), path);
					Assert.Equal(-2.5f, JsonParser.Parse(FileManager.ReadEncryptedFile(path)).GetFloatValue("speed"));
				}
				finally { CultureInfo.CurrentCulture = culture; }
			}
		}

		[Fact]
		public void ParserReadsHandWrittenJsonAndRejectsBrokenJson()
		{
			JsonObject json = JsonParser.Parse(" { \"a\" : 2.5e3 , \"b\" : \"\\u0041\", \"c\" : null, \"d\" : [ 1 , true ] } ");
			Assert.Equal(2500f, json.GetFloatValue("a"));
			Assert.Equal("A", json.GetStringValue("b"));
			Assert.Equal(2, json.GetArray("d").Length);
			// Asking for an array under a key that holds a number gives a one-element array
			// instead of failing.
			Assert.Equal(1, json.GetArray("a").Length);
			// Empty input yields an object with no members, not an error.
			Assert.Equal(0, JsonParser.Parse(string.Empty).Length);
			Assert.ThrowsAny<FormatException>(() => JsonParser.Parse("{\"a\":}"));
		}

		[Fact]
		public void EncryptionIsItsOwnInverseCharacterByCharacter()
		{
			string once = Encryptor.EncryptDecrypt("save file", 349);
			Assert.NotEqual("save file", once);
			Assert.Equal("save file", Encryptor.EncryptDecrypt(once, 349));
			// Ciphering two pieces apart matches ciphering them joined, so each character's result
			// does not depend on its position in the string.
			Assert.Equal(Encryptor.EncryptDecrypt("save", 349) + Encryptor.EncryptDecrypt(" file", 349), once);
		}

		[Fact]
		public void EnumHelpersFollowValueOrderAndFlags()
		{
			int[] spawns = EnumExtensions.GetIntValues<SpawnPointId>();
			Assert.Equal(0, spawns[0]);
			Assert.Equal((int)SpawnPointId.CastleEntrance, spawns[1]);
			Assert.Equal("None", EnumExtensions.GetNameValues<SpawnPointId>()[0]);
			Assert.True((WordType.Noun | WordType.Verb).Contains(WordType.Verb));
			Assert.False(WordType.Noun.Contains(WordType.Verb));
		}

		[Fact]
		public void HexColoursReadTheTagsTheGameWrites()
		{
			Assert.Equal(Color.red, "<color=#FF0000>".HexToColor());
			Assert.Equal(Color.black, "no colour".HexToColor());
			// The output is six hex digits with no '#' and no alpha; 0.5 becomes 80, that is 128
			// of 255.
			Assert.Equal("FF8000", new Color(1f, 0.5f, 0f).ColorToHex());
		}

		[Fact]
		public void TextHelpersStripAdjacentTagsAndKeepMinusSigns()
		{
			Assert.Equal("bold", "<b><i>bold</i></b>".StripRichText());
			Assert.Equal(new Vector2(-1.5f, 2f), "(-1.5, 2.0)".ToVector2());
			// The RGBA(...) form that Unity prints is read, and a component outside 0 to 1, such
			// as -0.5, is kept rather than clamped.
			Assert.Equal(new Color(-0.5f, 0f, 1f, 1f), "RGBA(-0.500, 0.000, 1.000, 1.000)".ToColor());
		}

		[Fact]
		public void SceneLoadingEndIsRaisedOnceTheNewSceneIsActive()
		{
			using (var game = new GameRun())
			{
				string loaded = null;
				// The handler reads CurrentSceneName at the moment the event fires, so the
				// assertion proves the new scene was already current then.
				SceneLoader.SceneLoadingEnd += () => loaded = SceneLoader.CurrentSceneName;
				SceneLoader.LoadScene(Scenes.Castle);
				game.Host.Settle();
				Assert.Equal(Scenes.Castle, loaded);
			}
		}
	}
}
