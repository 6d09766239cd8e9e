/*
 * Menu tutorial room that finishes once its exit door is opened while it is not locked.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class MenuRoom : TutorialRoom
	{
		public Door exitDoor;

	    /// <summary>
	    /// This only subscribes to the door; unlike the base, no tutorial text is shown here.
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
			if (verb.verb == VerbType.Open && !exitDoor.locked)
			{
                FinishTutorial();
			}
		}
	} // class MenuRoom
} // namespace FendaTo.TextQuest
