/*
 * An interactive enemy. Hitting it loads a combat scene built from its ids, level, music and
 * display name. Die records the defeat by setting the session flag named by defeatedId. Before the
 * base check, CheckVerb drops an equippable weapon that the Hit verb does not require, so the hit
 * is handled as if no item had been named. FromJson reads enemyId from the "Enemy" section.
 */
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class Enemy : InteractiveObject
    {
        public EnemyId enemyId;
        public LevelId combatLevel;
        public AudioClip combatMusic;
        public DataId defeatedId = DataId.None;
        public DataId specialId = DataId.None;

        const string MOVING_ANIMATION_ID = "IsMoving";
        /// <summary>
        /// Write-only. Sets the animator flag on the first child Animator, and does nothing when
        /// there is none.
        /// </summary>
        public bool IsMoving { set { if (Animator != null) Animator.SetBool(MOVING_ANIMATION_ID, value); } }
        /// <summary>
        /// Looked up anew on every use.
        /// </summary>
        Animator Animator { get { return GetComponentInChildren<Animator>(); } }

        #region Public Methods

        public override void Die() { Session.SetBool(defeatedId.name, true); }

        #endregion

        #region Interaction Methods

        protected override void CheckVerb(Sentence sentence, Verb verb, bool spaceAfter = true, bool showName = false)
        {
            if (verb.verb == VerbType.Hit)
            {
                var weapon = sentence.indirectObject as Item;
                // True when an item is given and Hit either requires no items or does not require
                // this one. Example: Hit requires a sword and the player uses an equippable bow,
                // so the bow is dropped; a wrong consumable is kept.
                if ((weapon && verb.requireItems.Count == 0) || (weapon && verb.requireItems.Count > 0 && !verb.RequiresItem(weapon.ItemId)))
                {
                    if (weapon.itemType == ItemType.Equippable)
                    {
                        sentence.indirectObject = null;
                    }
                }
            }
            base.CheckVerb(sentence, verb, spaceAfter, showName);
        }

        protected override void DoVerb(Sentence sentence, Verb verb, SuccessEffectId action, bool spaceAfter, bool showName)
        {
            switch (verb.verb)
            {
                // Combat loading starts before the base handling prints output and raises events.
                case VerbType.Hit: StartCombat(); break;
            }

            base.DoVerb(sentence, verb, action, spaceAfter, showName);
        }

        private void StartCombat()
        {
            TextQuestSceneLoader.LoadCombatScene(new CombatStartInfo()
            {
                enemy = enemyId,
                defeatId = defeatedId,
                specialId = specialId,
                level = combatLevel,
                music = combatMusic,
                name = Name
            });
        }
        #endregion

        #region Overrides

        public override void ResetObject()
        {
            base.ResetObject();
            // Only enemyId is cleared; the combat fields keep their values.
            enemyId = EnemyId.None;
        }

        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            var enemy = json.GetObject("Enemy");
            enemyId = enemy.GetStringValue("ID").ToEnum<EnemyId>();
        }
        #endregion
    }
}
