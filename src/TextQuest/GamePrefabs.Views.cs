/*
 * Finishes each view prefab after Fill has given its fields objects to point at. ConfigureView
 * runs every part's configure method on the view in a fixed order, and each acts only on the view
 * types it switches on. It then sets the values that some shared views need: the cursor and
 * loading view types, a placeholder splash logo, the new game's start, and the loading screen's
 * minigames. BuildMinigames reads the minigames' words from the embedded Data files, so a missing
 * file stops prefab building with FileNotFoundException.
 */
#region Using Statements

using System.Collections.Generic;

using FendaTo.Common;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The view prefabs' inspector values that choose something rather than point at a control.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        /// <summary>
        /// Each part of the game sets the values of its own views, in its own GamePrefabs file.
        /// </summary>
        static partial void ConfigureCommandViews(GameView view);
        static partial void ConfigureSaveViews(GameView view);
        static partial void ConfigureCombatViews(GameView view);
        static partial void ConfigureLevelViews(GameView view);
        static partial void ConfigureOptionViews(GameView view);
        static partial void ConfigureClassicViews(GameView view);
        static partial void ConfigureExtraViews(GameView view);

        /// <summary>
        /// BuildView calls this once per view, after Fill. When two parts set the same field, the
        /// later call in this order wins.
        /// </summary>
        private static void ConfigureView(GameView view)
        {
            ConfigureCommandViews(view);
            ConfigureSaveViews(view);
            ConfigureCombatViews(view);
            ConfigureLevelViews(view);
            ConfigureOptionViews(view);
            ConfigureClassicViews(view);
            ConfigureExtraViews(view);
            switch (view)
            {
                case CursorOverlay cursor:
                    cursor.type = GameView.ViewType.Cursor;
                    break;
                case SplashView splash:
                    // Missing art: one blank placeholder logo.
                    splash.splashImages = new[] { new SplashInfo { splashImage = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero) } };
                    break;
                case NewGameView newGame:
                    newGame.startLevel = LevelId.Tutorial;
                    newGame.startSpawn = SpawnPointId.None;
                    break;
                case LoadingView loading:
                    loading.type = GameView.ViewType.Loading;
                    BuildMinigames(loading);
                    break;
            }
        }

        /// <summary>
        /// The loading screen's three minigames, children of its root, with their word data.
        /// </summary>
        private static void BuildMinigames(LoadingView loading)
        {
            Transform root = loading.root.transform;

            // Child<T> fills each minigame's empty fields the same way it fills a control, before
            // its text and data are set here.
            var jumble = Child<WordJumble>(root, "Word Jumble");
            jumble.placeholderText = "Unscramble the word.";
            jumble.data = ScriptableObject.CreateInstance<LoadingJumbleCollection>();
            jumble.data.json = Data("LoadingJumble.json");
            // The collection is created without data, so Refresh runs only after its json has been
            // assigned.
            jumble.data.Refresh();

            var race = Child<WordRace>(root, "Word Race");
            race.placeholderText = "Type the phrase before time runs out.";
            race.data = ScriptableObject.CreateInstance<LoadingRaceCollection>();
            race.data.json = Data("LoadingRace.json");
            race.data.Refresh();

            var riddle = Child<WordRiddle>(root, "Word Riddle");
            riddle.placeholderText = "Answer the riddle.";
            // Each object of the RIDDLES array becomes one RiddlePuzzle from its WORD, RIDDLE and
            // OUTPUT strings, added in file order.
            foreach (JsonObject entry in JsonParser.Parse(Data("LoadingRiddles.json").text).GetArray("RIDDLES").ObjectValues)
            {
                riddle.riddles.Add(new WordRiddle.RiddlePuzzle
                {
                    word = entry.GetStringValue("WORD"),
                    riddle = entry.GetStringValue("RIDDLE"),
                    output = entry.GetStringValue("OUTPUT")
                });
            }

            // The list keeps the order jumble, race, riddle, and all three minigame objects are
            // left inactive.
            loading.minigames = new List<LoadingMinigame> { jumble, race, riddle };
            foreach (LoadingMinigame minigame in loading.minigames)
            {
                minigame.gameObject.SetActive(false);
            }
        }

        #endregion
    }
}
