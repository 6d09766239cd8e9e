/*
 * Two tests check the running game's shared dictionary: exact word lookup by case, two-word
 * phrases, numbers and unknown words, then prefix suggestions from the trie.
 */
using FendaTo.TextQuest;
using Xunit;

namespace FendaTo.Tests
{
	/// <summary>The game's dictionary: word lookup and the suggestion trie.</summary>
	public class WordTests
	{
		[Fact]
		public void WordsAreFoundIgnoringCaseWithTwoWordEntriesAndNumbers()
		{
			using (var game = new GameRun())
			{
				TQDictionary dictionary = Global.Dictionary;
				// Assert.Same requires both casings to return the very same entry object, not just
				// equal ones.
				Assert.Same(dictionary.FindWord("take"), dictionary.FindWord("TAKE"));
				Assert.Equal(VerbType.Take, dictionary.FindWord("pick up").verbType);
				Assert.Equal(WordType.Number, dictionary.FindWord("42").wordType);
				Assert.Null(dictionary.FindWord("florp"));
			}
		}

		[Fact]
		public void SuggestionsComeInOrderWithoutObscenitiesAndSurviveAClear()
		{
			using (var game = new GameRun())
			{
				TQDictionary dictionary = Global.Dictionary;
				// The mixed-case prefix "Ke" must yield exactly these two words, in this order.
				Assert.Equal(new[] { "key", "keys" }, dictionary.FindTrieWords("Ke").ToArray());
				Assert.DoesNotContain("damn", dictionary.FindTrieWords("da"));
				Assert.Empty(dictionary.FindTrieWords("qzx"));
				dictionary.ClearTrie();
				// The same lowercase query after ClearTrie must give the same answer.
				Assert.Equal(new[] { "key", "keys" }, dictionary.FindTrieWords("ke").ToArray());
			}
		}
	}
}
