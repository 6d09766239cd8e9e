/*
 * Puzzle tutorial room that finishes as soon as its exit door reports a successful Open verb, with
 * no lock check.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class PuzzleRoom : TutorialRoom
	{
		public Door exitDoor;
		
	    /// <summary>
	    /// This only subscribes to the door; no tutorial text is shown at start.
	    /// </summary>
	    public override void StartTutorial()
	    {
		    exitDoor.VerbSuccess += new InteractiveObject.SuccessEvent(OnDoorOpen);
	    }

		public override void FinishTutorial()
		{
			base.FinishTutorial();

			exitDoor.VerbSuccess -= new InteractiveObject.SuccessEvent(OnDoorOpen);
			CompleteTutorial();
        }

		void OnDoorOpen(InteractiveObject door, Verb verb)
		{
			if (verb.verb == VerbType.Open)
			{
                FinishTutorial();
			}
		}
	} // class PuzzleRoom
} // namespace FendaTo.TextQuest
