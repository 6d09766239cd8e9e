/*
 * Interaction tutorial room that finishes once its exit door is opened, and fills the interact key
 * binding into its text.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class InteractRoom : TutorialRoom
	{
		public Door exitDoor;
		
		public override void StartTutorial ()
		{
			// Subscribed before the base call shows text 0, so the room is already listening when
			// the prompt appears.
			exitDoor.VerbSuccess += new InteractiveObject.SuccessEvent(OnDoorOpen);

			base.StartTutorial ();
		}

		public override void FinishTutorial()
		{
			base.FinishTutorial();
			
			// A new delegate for the same instance method compares equal, so this removes the
			// handler added in StartTutorial.
			exitDoor.VerbSuccess -= new InteractiveObject.SuccessEvent(OnDoorOpen);
			CompleteTutorial();
        }

        public override void ShowText(int index)
        {
            string text = tutorialText[index];

            text = text.Replace("INTERACT", Options.Interact.ToString());

            UI.Get<HUDView>().SetInfoText(text, false, 5.0f, 0.5f, 1.0f);
        }

		void OnDoorOpen(InteractiveObject door, Verb verb)
		{
			if (verb.verb == VerbType.Open)
			{
                FinishTutorial();
			}
		}
	} // class InteractRoom
} // namespace FendaTo.TextQuest
