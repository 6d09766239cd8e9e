/*
 * Drives an equipped item's Animator through rest and attack poses by setting bool parameters
 * named in the string fields, which stay editable per prefab. Each method sets the handedness flag
 * first, then the begin-attack and attack flags: both on for StartAttack, attack alone for Attack,
 * neither for EndAttack.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
    public class CombatItem : MonoBehaviour
    {
        public Animator animator;
        [AnimatorTarget("animator", true)]
        public string idleId = "IsIdling";
        [AnimatorTarget("animator", true)]
        public string beginAttackId = "IsBeginningAttack";
        [AnimatorTarget("animator", true)]
        public string attackId = "IsAttacking";
        [AnimatorTarget("animator", true)]
        public string critId = "IsCritting";
        [AnimatorTarget("animator", true)]
        public string handedId = "IsRightHanded";
    
        /// <summary>
        /// Idle leaves beginAttackId untouched, and no method here sets idleId back to false.
        /// </summary>
        public void Idle(bool rightHanded)
        {
            animator.SetBool(handedId, rightHanded);
            animator.SetBool(attackId, false);
            animator.SetBool(idleId, true);
        }

        public void StartAttack(bool rightHanded)
        {
            animator.SetBool(handedId, rightHanded);
            animator.SetBool(beginAttackId, true);
            animator.SetBool(attackId, true);
        }

        public void Attack(bool rightHanded)
        {
            animator.SetBool(handedId, rightHanded);
            animator.SetBool(beginAttackId, false);
            animator.SetBool(attackId, true);
        }

        public void EndAttack(bool rightHanded)
        {
            animator.SetBool(handedId, rightHanded);
            animator.SetBool(beginAttackId, false);
            animator.SetBool(attackId, false);
        }
    }
}
