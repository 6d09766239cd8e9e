/*
 * Loading-screen puzzle that shows a scrambled word for the current level and succeeds when the
 * player types it back. StartMinigame takes the level's entries from data, picks one at random,
 * and shuffles its letters into puzzleLabel. Check ignores case and never fails on a wrong answer.
 */
namespace FendaTo.TextQuest
{
  public class WordJumble : LoadingMinigame
  {
    public LoadingJumbleCollection data;
    
    private System.Collections.Generic.List<LoadingJumbleData> minigameData = new System.Collections.Generic.List<LoadingJumbleData>();
    private LoadingJumbleData target;

    public override void Check(string value)
    {
      // On a match, the entry's output text is passed on with the success event.
      if (value.ToLower() == target.word.ToLower())
      {
        MinigameCompleted(target.output);
      }
    }

    public override void StartMinigame(LevelId level)
    {
      minigameData = data.GetData(level);
      RandomizeWord();
    }

    public override void CleanupMinigame()
    {
      
    }

    private void RandomizeWord()
    {
      // Random.Range with integers excludes its upper bound, so every index in the list can be
      // chosen.
      target = minigameData[UnityEngine.Random.Range(0, minigameData.Count)];
      
      var chars = target.word.ToCharArray();
      var randChars = new char[target.word.Length];
      var usedIndicies = new System.Collections.Generic.List<int>();
      // Each letter is placed into a random slot not yet used, retrying on collisions, which
      // yields a permutation that may equal the word. For example, "cat" with draws 2, 0, 1 puts c
      // at 2, a at 0 and t at 1, giving "atc".
      for (var i = 0; i < chars.Length; i++)
      {
        var r = UnityEngine.Random.Range(0, chars.Length);
        while (usedIndicies.Contains(r))
        {
          r = UnityEngine.Random.Range(0, chars.Length);
        }
        usedIndicies.Add(r);
        randChars[r] = chars[i];
      }
      
      var newText = string.Empty;
      for (var i = 0; i < chars.Length; i++)
      {
        newText += randChars[i];
      }
      puzzleLabel.text = newText;
    }
  }
}
