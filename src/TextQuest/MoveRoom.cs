/*
 * Movement tutorial room that puts the player's current key bindings into its text and empties the
 * HUD text when it finishes.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class MoveRoom : TutorialRoom
	{
        public override void FinishTutorial()
        {
            // The HUD text is set empty here and again inside base.FinishTutorial, which also
            // activates the exit, before completion is raised.
            UI.Get<HUDView>().SetInfoText(string.Empty, true, 5.0f, 0.5f, 1.0f);
            base.FinishTutorial();
			CompleteTutorial();
        }

        public override void ShowText(int index)
        {
            string text = tutorialText[index];

            // Replacements run in order on exact uppercase tokens, such as the MOVEFORWARD
            // placeholder in the default text.
            text = text.Replace("MOVEFORWARD", Options.MoveForward.ToString());
            text = text.Replace("MOVELEFT", Options.MoveLeft.ToString());
            text = text.Replace("MOVEBACK", Options.MoveBackward.ToString());
            text = text.Replace("MOVERIGHT", Options.MoveRight.ToString());
            text = text.Replace("JUMPKEY", Options.Jump.ToString());
            text = text.Replace("CROUCHKEY", Options.Crouch.ToString());

            UI.Get<HUDView>().SetInfoText(text, false, 5.0f, 0.5f, 1.0f);
        }
	} // class MoveRoom
} // namespace FendaTo.TextQuest
