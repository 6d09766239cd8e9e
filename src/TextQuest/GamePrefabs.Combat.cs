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
    /// The combat data asset, its attack patterns, and the combat view's words and layout.
    /// </summary>
    public static partial class GamePrefabs
    {
        #region Methods

        /// <summary>
        /// The combat data asset with its JSON; the escape uses the plain attack pattern. Its
        /// entries are read by <see cref="RefreshCombatData"/> once the id collections are loaded.
        /// </summary>
        static partial void AddCombatToGlobal(GameObject go, Global global)
        {
            var enemyPattern = (EnemyAttackPattern)Prefab(typeof(EnemyAttackPattern));
            enemyPattern.attackPrefab = (EnemyAttack)Prefab(typeof(EnemyAttack));

            CombatInfoCollection data = ScriptableObject.CreateInstance<CombatInfoCollection>();
            data.name = "Combat Data";
            data.info = Data("CombatInfo.json");
            data.escapeInfo = new CombatInfo();
            data.escapeInfo.attackPatterns = new List<AttackPattern> { (AttackPattern)Prefab(typeof(AttackPattern)) };
            global.combatData = data;
        }

        /// <summary>
        /// Reads the combat data from its JSON, as the editor's Refresh does with the game's id
        /// collections loaded, and gives each item and enemy entry its attack pattern: the plain
        /// one for the player's items, the enemy one for enemies. Once is enough.
        /// </summary>
        public static void RefreshCombatData()
        {
            CombatInfoCollection data = Global.CombatData;
            if (data.enemyInfo.Count > 0)
            {
                return;
            }
            data.Refresh();
            foreach (PlayerCombatInfo info in data.playerInfo)
            {
                info.attackPatterns = new List<AttackPattern> { (AttackPattern)Prefab(typeof(AttackPattern)) };
            }
            foreach (EnemyCombatInfo info in data.enemyInfo)
            {
                info.attackPatterns = new List<AttackPattern> { (AttackPattern)Prefab(typeof(EnemyAttackPattern)) };
            }
        }

        /// <summary>
        /// The combat view's action words, and its labels placed inside the areas that show and
        /// hide them. CombatStartView and BattleFadeView need nothing beyond their controls.
        /// </summary>
        static partial void ConfigureCombatViews(GameView view)
        {
            if (view is CombatView combat)
            {
                combat.combatWordsJson = Data("CombatWords.json");
                combat.Refresh();
                combat.declarationLabel.transform.SetParent(combat.combatInfoArea.transform, false);
                combat.playerComboBackground.SetParent(combat.comboLabelArea.transform, false);
                combat.enemyComboBackground.SetParent(combat.comboLabelArea.transform, false);
                combat.playerComboLabel.transform.SetParent(combat.playerComboBackground, false);
                combat.enemyComboLabel.transform.SetParent(combat.enemyComboBackground, false);
                combat.infoLabel.transform.SetParent(combat.hintArea, false);
                combat.input.transform.SetParent(combat.inputArea, false);
                combat.combatInfoArea.SetActive(false);
                combat.comboLabelArea.SetActive(false);
                Child<TextMeshProUGUI>(combat.optionsArea, "Options").text =
                    combat.battleWords[0].Capitalize() + "   " + combat.itemWords[0].Capitalize() + "   " + combat.fleeWords[0].Capitalize();

                CombatItemMenu menu = combat.itemSelectMenu;
                menu.selectionArea.SetParent(menu.root.transform, false);
                menu.backButton.transform.SetParent(menu.root.transform, false);
                menu.backButton.GetComponentInChildren<TextMeshProUGUI>().text = "Back";
                menu.root.SetActive(false);
                menu.selectionPrefab.gameObject.AddComponent<Button>();
            }
        }

        #endregion
    }
}
