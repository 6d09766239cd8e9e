#region Using Statements

using System.Collections.Generic;

using TMPro;
using UnityEngine.UI;

using FendaTo.Common;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The values of the load, pause, game-over and ending views.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        static partial void ConfigureSaveViews(GameView view)
        {
            switch (view)
            {
                case LoadGameView load:
                    Label(load.backButton, "[B] - Back");
                    break;
                case PauseView pause:
                    Label(pause.resumeButton, "[R] - Resume");
                    Label(pause.saveButton, "[S] - Save");
                    Label(pause.loadButton, "[L] - Load");
                    Label(pause.optionsButton, "[O] - Options");
                    Label(pause.quitButton, "[Q] - Quit");
                    break;
                case GameOverView gameOver:
                    gameOver.optionsLabel.text = "[C] - Continue\n[L] - Load\n[Q] - Quit";
                    break;
                case NonStandardGameOverView ending:
                    var options = Child<TextMeshProUGUI>(ending.root.transform, "Options");
                    options.text = "[L] - Load\n[Q] - Quit";
                    ending.fadeGraphics = new List<Graphic> { options };
                    break;
                case DemoEndScreen demoEnd:
                    demoEnd.fadeGraphics = new List<Graphic> { demoEnd.wordLabel, demoEnd.sentenceLabel, demoEnd.treasureLabel };
                    break;
            }
        }

        private static void Label(Button button, string text)
        {
            button.GetComponentInChildren<TextMeshProUGUI>(true).text = text;
        }

        #endregion
    }
}
