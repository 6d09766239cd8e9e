/*
 * Base class for the loading-screen puzzles. A subclass sets up a puzzle in StartMinigame, judges
 * each typed answer in Check, and reports the result through MinigameCompleted or MinigameFailed.
 * These raise OnSuccess or OnFailure for whoever subscribed.
 */
namespace FendaTo.TextQuest
{
  public abstract class LoadingMinigame : UnityEngine.MonoBehaviour
  {
    public TMPro.TextMeshProUGUI puzzleLabel;
    public string placeholderText = string.Empty;
    
    /// <summary>
    /// Both events start with an empty handler, so raising them with no subscribers does not hit a
    /// null delegate.
    /// </summary>
    public event MinigameSuccessEvent OnSuccess = (string message) => { };

    public event MinigameFailureEvent OnFailure = () => { };

    public delegate void MinigameFailureEvent();
    public delegate void MinigameSuccessEvent(string message);

    public abstract void Check(string value);
    public abstract void StartMinigame(LevelId level);
    public abstract void CleanupMinigame();

    protected void MinigameCompleted(string message)
    {
      OnSuccess(message);
    }

    protected void MinigameFailed()
    {
      OnFailure();
    }
  }
}
