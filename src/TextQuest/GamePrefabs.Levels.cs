#region Using Statements

using UnityEngine;

#endregion

namespace FendaTo.TextQuest
{
    /// <summary>
    /// The levels' data in "_Global": the flavour text of each level, read from its CSV sheets.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        static partial void AddLevelsToGlobal(GameObject go, Global global)
        {
            LevelFlavorText flavor = ScriptableObject.CreateInstance<LevelFlavorText>();
            flavor.name = "Level Flavor Text";
            flavor.descriptionCsv = Data("LevelDescriptions.csv");
            flavor.textCsv = Data("LevelTexts.csv");
            flavor.UpdateFlavorText();
            global.levelDescriptionsDatabase = flavor;
        }

        #endregion
    }
}
