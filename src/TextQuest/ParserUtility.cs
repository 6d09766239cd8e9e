using System.Collections.Generic;
using JetBrains.Annotations;
using FendaTo.Common;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// This is a static class that assists in the parsing and word retrieval in TextQuest.
	/// </summary>
	public static class ParserUtility
	{
		/// <summary>
		/// Format strings for inventory and light messages; {0} takes the object's name.
		/// </summary>
		public const string DEFAULT_OBJECT_ALREADY_POSSESSED = "The {0} is already in your inventory.";
		public const string DEFAULT_OBJECT_NOT_POSSESSED = "The {0} isn't in your inventory.";
		public const string DEFAULT_OBJECT_ALREADY_LIT = "The {0} is already lit.";
		public const string DEFAULT_OBJECT_NOT_LIT = "The {0} is not lit.";

		/// <summary>
		/// Does respective actions based on raw input.
		/// </summary>
		/// <param name="word">Raw word to parse.</param>
		public static void DoInputControl(TQWord word)
		{
			// Commands with no case here print a failure message and reset the parser.
			switch (word.commandType)
			{
				case CommandType.Inventory:
					Global.Get<Inventory>().DisplayInventory();
					break;
				case CommandType.Verbs:
					Parser.OutputResult(GlobalVariables.VerbText, true);
					break;
				case CommandType.Save:
					Session.SaveSession(true);
					Parser.OutputResult("Game Saved", true);
					break;
				case CommandType.Load:
					UI.Open<LoadGameView>();
					break;
				case CommandType.Help:
					Parser.OutputResult(GlobalVariables.HelpText, true);
					break;
				case CommandType.Hint:
					Parser.OutputResult(LevelManager.CurrentLevel.GetHint() ?? "There are no hints here.", true);
					break;
				case CommandType.Clear:
					UI.Get<InputView>().Clear();
					break;
				case CommandType.Jump:
					Global.Hero.movement.inputJump = true;
					Parser.OutputResult("Wheee!", true);
					break;
				default:
					Parser.OutputResult("I didn't understand that sentence.", true);
					// Only the unrecognised-command branch resets the parser; the other commands
					// leave its state as it is.
					Parser.ResetParser(false, false, false);
					break;
			}
		}

		/// <summary>
		/// Gets a noun from the parser that is stored in a sentence.
		/// </summary>
		/// <param name="sentence">The list containing our sentence.</param>
		/// <param name="dirObj">The direct object already found, pass for an indirect object.</param>
		/// <param name="indirectObject">Do we want just the indirect object?</param>
		/// <param name="dirIntObj">The direct interactive object already found, pass for an indirect object after the object is found.</param>
		/// <param name="indirectIntObj">The interactive object for our noun, pass after the scene lookup is done.</param>
		[CanBeNull]
		public static TQWord GetNoun(Sentence sentence, TQWord dirObj = null, bool indirectObject = false, InteractiveObject dirIntObj = null, InteractiveObject indirectIntObj = null)
		{
			// Pure nouns outrank words that are only partly nouns, so an exact noun wins even if
			// an adjective-like word comes first.
			List<TQWord> uniqueWords = new List<TQWord>();
			List<TQWord> Adjectives = new List<TQWord>();

			for (int i = 0; i < sentence.sentence.Count; i++)
			{
				// wordType is treated as flags: Contains keeps any word with the Noun bit, and the
				// equality test below picks out words that are nothing but nouns.
				if (sentence.sentence[i].wordType.Contains(WordType.Noun) == false)
				{
					continue;
				}

				if (sentence.sentence[i].wordType == WordType.Noun)
				{
					if (indirectObject && sentence.sentence[i] != dirObj)
					{
						uniqueWords.Add(sentence.sentence[i]);
					}
					else if (!indirectObject)
					{
						uniqueWords.Add(sentence.sentence[i]);
					}
				}
				else
				{
					// A word that is also the verb is never taken as a noun, so "light" as a verb
					// is not read back as its own object.
					if (sentence.sentence[i] != sentence.verb)
					{
						if (indirectObject && sentence.sentence[i] != dirObj)
						{
							// Words already matching an adjective of the direct object are
							// skipped, so they cannot become the indirect object.
							if (dirIntObj)
							{
								if (dirIntObj.CheckAdjectives(sentence.sentence[i].word) == false)
								{
									Adjectives.Add(sentence.sentence[i]);
								}
							}
							else
							{
								Adjectives.Add(sentence.sentence[i]);
							}
						}
						else if (!indirectObject)
						{
							if (dirIntObj)
							{
								if (dirIntObj.CheckAdjectives(sentence.sentence[i].word) == false)
								{
									Adjectives.Add(sentence.sentence[i]);
								}
							}
							else
							{
								Adjectives.Add(sentence.sentence[i]);
							}
						}
					}
				}
			}

			// Returns the first pure noun, else the first mixed noun, else null; sentence order
			// decides ties.
			return uniqueWords.Count > 0 ? uniqueWords[0] : Adjectives.Count > 0 ? Adjectives[0] : null;
		}

		/// <summary>
		/// Gets the direction word from the parser.
		/// </summary>
		/// <param name="sentence">Our sentence we stored.</param>
		[CanBeNull]
		public static TQWord GetDirection(Sentence sentence)
		{
			List<TQWord> uniqueWords = new List<TQWord>();
			List<TQWord> verbWords = new List<TQWord>();

			for (int i = 0; i < sentence.sentence.Count; i++)
			{
				// Words that are the verb ("north" used as a command) are only used when no other
				// direction word exists.
				if (sentence.sentence[i].direction == DirectionType.None)
				{
					continue;
				}

				if (sentence.sentence[i] != sentence.verb)
				{
					uniqueWords.Add(sentence.sentence[i]);
				}
				else
				{
					verbWords.Add(sentence.sentence[i]);
				}
			}

			return uniqueWords.Count > 0 ? uniqueWords[0] : verbWords.Count > 0 ? verbWords[0] : null;
		}

		/// <summary>
		/// Gets the assumed singular noun of the list of objects.
		/// </summary>
		/// <param name="objects">The different objects to check against.</param>
		public static string GetSharedName(List<InteractiveObject> objects)
		{
			// Intersects the name lists of all objects, keeping the first object's ordering. An
			// empty list (no object had the adjectives of a "Which..." answer) shares no name.
			List<string> result = objects.Count == 0 ? new List<string>() : new List<string>(objects[0].names);

			foreach (InteractiveObject obj in objects)
			{
				for (int i = result.Count - 1; i >= 0; i--)
				{
					if (obj.names.Contains(result[i]) == false)
					{
						result.RemoveAt(i);
					}
				}
			}

			// An empty string means the objects share no name.
			return result.Count == 0 ? string.Empty : result[0];
		}
	}
}
