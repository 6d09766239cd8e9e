namespace FendaTo.TextQuest
{
  using FendaTo.Common;

  /// <summary>
  /// Timed loading-screen puzzle: a random phrase for the level is shown and must be typed exactly,
  /// ignoring case, before a fill bar drains. StartMinigame resets the bar, picks the phrase and
  /// starts FillCoroutine. The success event fires on a correct Check, and the failure event fires
  /// when the time runs out.
  /// </summary>
  public class WordRace : LoadingMinigame
  {
    [UnityEngine.Tooltip("How much time should be added for each letter in the phrase?")]
    public float durationPerLetter = 0.5f;
    public UnityEngine.UI.Image fillImage;
    public LoadingRaceCollection data;

    private System.Collections.Generic.List<LoadingRaceData> minigameData = new System.Collections.Generic.List<LoadingRaceData>();
    private LoadingRaceData currentPhrase;

    public override void Check(string value)
    {
      if (value.ToLower() == currentPhrase.phrase.ToLower())
      {
        MinigameCompleted(currentPhrase.output);
      }
    }

    public override void StartMinigame(LevelId level)
    {
      ResetRace();
      minigameData = data.GetData(level);
      
      currentPhrase = minigameData[UnityEngine.Random.Range(0, minigameData.Count)];
      puzzleLabel.text = currentPhrase.phrase;
      StartCoroutine(FillCoroutine());
    }

    public override void CleanupMinigame()
    {
      
    }

    private void ResetRace()
    {
      // Stopping all coroutines cancels a timer left over from an earlier round before a new one
      // starts.
      StopAllCoroutines();
      fillImage.fillAmount = 0f;
      puzzleLabel.text = string.Empty;
    }
    
    private System.Collections.IEnumerator FillCoroutine()
    {
      // The time limit grows with the phrase; for example, 12 letters at 0.5 seconds each gives a
      // 6-second drain from a full bar to an empty one.
      var duration = currentPhrase.phrase.Length.ToFloat() * durationPerLetter;
      var t = 0f;
      while (t < 1f)
      {
        fillImage.fillAmount = 1f - t;
        t += UnityEngine.Time.deltaTime / duration;
        yield return null;
      }
      
      // Reaching here means the bar drained fully, so failure is reported.
      MinigameFailed();
    }
  }
}
