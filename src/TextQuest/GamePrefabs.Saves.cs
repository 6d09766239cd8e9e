/*
 * Sets the text of the main menu, load, pause and end-of-game views, one switch case per view
 * type. Buttons are labelled through Labels with their key hints, such as "[C] - Continue". The
 * game-over view lists its options in one multi-line text instead, and the ending and demo-end
 * views get the list of graphics they fade.
 */
#region Using Statements

using System.Collections.Generic;

using TMPro;
using UnityEngine.UI;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The values of the main menu, the load, pause, game-over and ending views.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        static partial void ConfigureSaveViews(GameView view)
        {
            switch (view)
            {
                case MainView main:
                    Labels(main.continueButton, "[C] - Continue", main.loadButton, "[L] - Load", main.newGameButton, "[N] - New Game",
                        main.optionsButton, "[O] - Options", main.extrasButton, "[E] - Extras", main.quitButton, "[Q] - Quit");
                    break;
                case LoadGameView load:
                    Labels(load.backButton, "[B] - Back");
                    break;
                case PauseView pause:
                    Labels(pause.resumeButton, "[R] - Resume", pause.saveButton, "[S] - Save", pause.loadButton, "[L] - Load",
                        pause.optionsButton, "[O] - Options", pause.quitButton, "[Q] - Quit");
                    break;
                case GameOverView gameOver:
                    // A single label carries all three options, one per line.
                    gameOver.optionsLabel.text = "[C] - Continue\n[L] - Load\n[Q] - Quit";
                    break;
                case NonStandardGameOverView ending:
                    // The options text is created under the view's root and becomes the only
                    // graphic in the ending's fade list.
                    var options = Child<TextMeshProUGUI>(ending.root.transform, "Options");
                    options.text = "[L] - Load\n[Q] - Quit";
                    ending.fadeGraphics = new List<Graphic> { options };
                    break;
                case DemoEndScreen demoEnd:
                    // The demo end fades its three labels together.
                    demoEnd.fadeGraphics = new List<Graphic> { demoEnd.wordLabel, demoEnd.sentenceLabel, demoEnd.treasureLabel };
                    break;
            }
        }

        #endregion
    }
}
