/*
 * Flies a spinning attack from its start position to the player. StartAttack runs the base setup,
 * stores the total time (duration plus both fades) and starts two coroutines that share it: one
 * lerps toward the player's position as read at start and calls AttackComplete on arrival, the
 * other spins until isAttacking turns false.
 */
using UnityEngine;
using System.Collections;

namespace FendaTo.TextQuest
{
    public class MagicAttack : CombatAttack
    {
        public Transform playerPosition;
        public float minRotations = 1f;
        public float maxRotations = 5f;
        private float attackDuration;

        public override void StartAttack(string word, float duration = 1, float fadeIn = 1, float fadeOut = 1)
        {
            base.StartAttack(word, duration, fadeIn, fadeOut);
            attackDuration = duration + fadeIn + fadeOut;
            StartCoroutine(MoveCoroutine());
            StartCoroutine(RotateCoroutine());
        }

        private IEnumerator MoveCoroutine()
        {
            float t = 0f;
            Vector3 startPos = transform.position;
            Vector3 endPos = playerPosition.position;

            while (t < 1f)
            {
                transform.position = Vector3.Lerp(startPos, endPos, t);
                t += Time.deltaTime / attackDuration;
                yield return null;
            }

            AttackComplete();
        }

        private IEnumerator RotateCoroutine()
        {
            // Example: 2 turns over 3 s spin 240 degrees a second.
            float rotations = Random.Range(minRotations, maxRotations);

            while (isAttacking)
            {
                transform.Rotate(Vector3.forward, rotations * 360f * Time.deltaTime / attackDuration, Space.Self);
                yield return null;
            }
        }
    }
}
