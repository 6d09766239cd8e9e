/*
 * Drives a character's attack animation by setting one Animator bool, named by attackParam: true
 * in Attack and false in Idle. The Animator is found lazily among the children and kept in a
 * serialized field.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    public class CombatCharacter : MonoBehaviour {
        [AnimatorTarget("cachedAnimator", true)]
        public string attackParam = string.Empty;

        [SerializeField, HideInInspector]
        protected Animator cachedAnimator;

        protected Animator CachedAnimator {
            get {
                return cachedAnimator ? cachedAnimator : cachedAnimator = GetComponentInChildren<Animator>();
            }
        }

        public virtual void Idle() {
            CachedAnimator.SetBool(attackParam, false);
        }

        public virtual void Attack() {
            CachedAnimator.SetBool(attackParam, true);
        }
    }
}
