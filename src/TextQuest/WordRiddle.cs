/*
 * Loading-screen puzzle that shows one riddle from the inspector-set riddles list and succeeds
 * when the player types its answer word, ignoring case. StartMinigame does not use the level
 * argument.
 */
namespace FendaTo.TextQuest
{
  public class WordRiddle : LoadingMinigame
  {
    public System.Collections.Generic.List<RiddlePuzzle> riddles = new System.Collections.Generic.List<RiddlePuzzle>();
    
    private RiddlePuzzle currentRiddle;
    
    [System.Serializable]
    public class RiddlePuzzle
    {
      public string word = string.Empty;
      public string riddle = string.Empty;
      public string output = string.Empty;
    }

    public override void Check(string value)
    {
      if (value.ToLower() == currentRiddle.word.ToLower())
      {
        MinigameCompleted(currentRiddle.output);
      }
    }

    public override void StartMinigame(LevelId level)
    {
      GenerateRiddle();
    }

    public override void CleanupMinigame()
    {
      
    }

    private void GenerateRiddle()
    {
      // Each start draws independently, so the same riddle can appear twice in a row.
      currentRiddle = riddles[UnityEngine.Random.Range(0, riddles.Count)];
      puzzleLabel.text = currentRiddle.riddle;
    }
  }
}
