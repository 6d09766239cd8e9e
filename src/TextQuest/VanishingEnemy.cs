/*
 * Extends Enemy so that death also plays a particle effect and updates the parser's interacted
 * objects.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class VanishingEnemy : Enemy
    {
        public StartParticleEffect deathEffect;
        public InteractiveObject[] targetsAfterDeath = new InteractiveObject[0];

        #region Public Methods

        public override void Die()
        {
            base.Die();
            deathEffect.StartEffects();

            // A non-empty list replaces the interacted objects; this enemy is removed from them in
            // either case.
            if (targetsAfterDeath.Length > 0)
                Parser.SetInteractedObjects(targetsAfterDeath);

            Parser.RemoveInteractedObjects(this);
        }
        #endregion
    }
}
