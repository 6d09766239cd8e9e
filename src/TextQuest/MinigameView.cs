/*
 * View that hosts one pooled Minigame at a time and animates its input box between a shown and a
 * hidden anchor. PlayMinigame opens the view, takes an instance from the pool, initializes it and
 * begins it. Close stops and recycles that instance. Submitted text is passed to the current
 * minigame. HideInput and ShowInput share one coroutine handle, so a new move cancels the one
 * still running.
 */
using System.Collections;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
  public class MinigameView : TextQuestView
  {
    public UnityEngine.RectTransform inputArea;
    public UnityEngine.RectTransform minigameArea;
    
    public UnityEngine.RectTransform inputShownPosition;
    public UnityEngine.RectTransform inputHiddenPosition;
    public UnityEngine.AnimationCurve inputMovementCurve = new UnityEngine.AnimationCurve(new UnityEngine.Keyframe(0f, 0f), new UnityEngine.Keyframe(1f, 1f));

    private Minigame currentMinigame;

    private UnityEngine.Coroutine moveCoroutine;

    public override void Close()
    {
      if (currentMinigame != null)
      {
        currentMinigame.Stop();
        PoolManager.Recycle(currentMinigame.gameObject);
        currentMinigame = null;
      }
      base.Close();
    }

    public void PlayMinigame(Minigame prefab)
    {
      Open();
      currentMinigame = PoolManager.Request<Minigame>(prefab, minigameArea);
      // A zero sizeDelta makes the instance's rect match the area spanned by its anchors inside
      // minigameArea.
      currentMinigame.GetComponent<UnityEngine.RectTransform>().sizeDelta = UnityEngine.Vector2.zero;
      currentMinigame.Initialize(this);
      currentMinigame.Begin();
    }
    
    public  override void OnSubmit()
    { 
      if(currentMinigame != null)
      {
        currentMinigame.CheckInput(input.text);
      }
      // Input is reselected after a delay through SelectDelay even when no minigame is running.
      StartCoroutine(SelectDelay(true));
    }
    
    public void HideInput(float duration = 2f)
    {
      // Stopping the previous move first keeps two coroutines from writing inputArea.position on
      // the same frames.
      if(moveCoroutine != null)
      {
        StopCoroutine(moveCoroutine);
      }
      
      moveCoroutine = StartCoroutine(MoveInputCoroutine(duration, inputShownPosition, inputHiddenPosition));
      input.DeactivateInputField();
    }

    public void ShowInput(float duration = 1f)
    {
      if (moveCoroutine != null)
      {
        StopCoroutine(moveCoroutine);
      }

      moveCoroutine = StartCoroutine(MoveInputCoroutine(duration, inputHiddenPosition, inputShownPosition));
      input.ActivateInputField();
      SelectInput(true);
    }

    private IEnumerator MoveInputCoroutine(float duration, UnityEngine.RectTransform startPos, UnityEngine.RectTransform endPos)
    {
      // A duration of zero or less starts t at 1, skipping the loop and avoiding division by zero,
      // so the box snaps straight to endPos.
      var t = duration <= 0f ? 1f : 0f;
      UnityEngine.Debug.Log("START MOVING TO: " + endPos.name);
      while (t < 1f)
      {
        inputArea.position = UnityEngine.Vector3.Lerp(startPos.position, endPos.position, inputMovementCurve.Evaluate(t));
        // For example, with duration 2 at 60 fps, t grows by about 0.0083 per frame, so the move
        // takes about 120 frames; the curve reshapes the progress, not the length.
        t += UnityEngine.Time.deltaTime / duration;
        yield return null;
      }
      
      // The loop's last Lerp used a t below 1, so the final position is set exactly here.
      inputArea.position = endPos.position;
      UnityEngine.Debug.Log("DONE MOVING");
    }
  }
}
