/*
 * Base for tutorial rooms: StartTutorial shows the first text line, FinishTutorial empties the HUD
 * text and activates the exit, and CompleteTutorial marks the room done and raises
 * OnTutorialComplete with its id.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public abstract class TutorialRoom : MonoBehaviour
	{
	    public TutorialId id;
		public Transform spawnPoint;
		public string[] tutorialText = new string[] { "You can move using MOVEFORWARD, MOVELEFT, MOVEBACK, MOVERIGHT." };
		public GameObject exit;
		
	    public delegate void TutorialEvent(TutorialId id);
	    /// <summary>
	    /// Starting with an empty handler means raising the event never meets a null delegate, even
	    /// when nothing has subscribed.
	    /// </summary>
	    public event TutorialEvent OnTutorialComplete = (TutorialId a) => { };

	    public enum TutorialId
	    {
	        None = 0,
	        Movement = 10,
	        Sprinting = 20,
	        Interaction = 30,
			Menu = 40,
	        Puzzle = 50,
	    }

		protected bool complete = false;

	    public bool IsComplete
	    {
	        get { return complete; }
	    }

        public virtual void StartTutorial()
	    {
			ShowText(0);
	    }

        public virtual void FinishTutorial()
        {
	        UI.Get<HUDView>().SetInfoText(string.Empty, true, 5.0f, 0.5f, 1.0f);
			exit.SetActive(true);
        }

	    public virtual void CompleteTutorial()
	    {
	        complete = true;
            OnTutorialComplete(id);
	    }

		public virtual void ShowText(int index)
		{
			// index must lie inside tutorialText; subclasses override this method to fill in key
			// bindings.
			UI.Get<HUDView>().SetInfoText(tutorialText[index], false, 5.0f, 0.5f, 1.0f);
		}
	}
} // namespace FendaTo.TextQuest
