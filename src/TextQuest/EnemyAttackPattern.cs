/*
 * Enemy-side version of the attack pattern that runs the same spawn, cooldown and drain loop as
 * the base coroutine. The one difference is that each spawned attack's default indicator color is
 * set to enemyColor before the attack starts.
 */
using System.Collections;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class EnemyAttackPattern : AttackPattern
    {
        public Transform playerPosition;
        public Color enemyColor = Color.white;

        protected override IEnumerator AttackCoroutine()
        {
            float cooldown = 0;

            while(isAttacking)
            {
                // Check for new attack generation
                if(cooldown <= 0 && attacks.Count < attackMessages.Count)
                {
                    // Generate new attack
                    cooldown = Random.Range(cooldownMin, cooldownMax);
                    float randomWidth = attackArea.rect.width / 2;
                    float randomHeight = attackArea.rect.height / 2;
                    float randX = Random.Range(-randomWidth, randomWidth);
                    float randY = Random.Range(-randomHeight, randomHeight);

                    var attack = PoolManager.Request<CombatAttack>(attackPrefab, attackArea, new Vector3(randX, randY, 0), Quaternion.identity);
                    // Set before StartAttack so that the attack starts with the enemy color.
                    attack.defaultIndicatorColor = enemyColor;
                    attack.StartAttack(GetAttackMessage(), attackDuration, attackFadeIn, attackFadeOut);
                    ++totalAttacks;
                    attacks.Add(attack);
                    attack.OnAttackComplete += AttackFinished;
                    attack.OnAttackInterrupted += AttackStopped;
                }

                cooldown -= Time.deltaTime;
                yield return null;
            }

            // Same drain phase as the base: Finished turns true only after every live attack has
            // ended.
            while(attacks.Count > 0)
            {
                yield return null;
            }

            finished = true;
        }
    }
}
