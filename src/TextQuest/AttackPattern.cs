/*
 * Spawns a stream of typing targets inside a UI area, routes typed keys to one of them, and
 * reports when each one completes or is interrupted. StartAttack stores the areas, word list and
 * timings, then runs AttackCoroutine, which places a pooled CombatAttack at a random spot after
 * each random cooldown while fewer attacks exist than messages. CheckInput locks onto the first
 * live attack whose word starts with the key and feeds later keys to it. Each attack's completion
 * or interruption raises this pattern's own event, drops the attack, unhooks it and recycles it.
 * After StopAttack, the coroutine waits for every live attack to end before Finished turns true.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class AttackPattern : MonoBehaviour
	{
		public delegate void AttackEvent();
        /// <summary>
        /// Both events start with an empty delegate, so they can be invoked without a null check.
        /// </summary>
        public virtual event AttackEvent OnAttackComplete = delegate { };
		public virtual event AttackEvent OnAttackStopped = delegate { };

		private const string ATTACK_FIELD = "WORD";
		public CombatAttack attackPrefab;
        public float cooldownMin = 0.5f;
        public float cooldownMax = 1.5f;
        public float attackFadeIn = 1.0f;
        public float attackFadeOut = 1.0f;
        public float attackDuration = 3.0f;
        /// <summary>
        /// Candidate words; the coroutine keeps at most one live attack per entry in this list.
        /// </summary>
        protected List<string> attackMessages = new List<string>();
        protected List<CombatAttack> attacks = new List<CombatAttack>();

        protected Transform startArea;
        protected Transform executeArea;
        protected RectTransform attackArea;
        protected RectTransform currentAttackArea;
        /// <summary>
        /// The attack currently receiving keys; null means the next key searches all live attacks
        /// for a prefix match.
        /// </summary>
        protected CombatAttack targettedAttack;
        /// <summary>
        /// Counts every attack spawned since the last StartAttack, including ones still live.
        /// </summary>
        protected int totalAttacks;
        protected bool isAttacking;
        protected bool finished;

        public bool Finished
        {
            get
            {
                return finished;
            }
        }
        public int TotalAttackCount
        {
            get
            {
                return totalAttacks;
            }
        }
        public CombatAttack TargettedAttack
        {
			get
			{
				if(targettedAttack == null)
				{
                    // Falls back to a random live attack and stores it, so CheckInput then feeds
                    // keys to that attack too; with no live attacks this stays null.
                    targettedAttack = attacks.Count > 0 ? attacks[UnityEngine.Random.Range(0, attacks.Count)] : null;
				}

				return targettedAttack;
			}
        }

		protected virtual string GetAttackMessage()
		{
			string message = attackMessages[Random.Range(0, attackMessages.Count)];

			// Keeps drawing until no live attack already shows the word. The coroutine only calls
			// this while fewer attacks exist than messages.
			while(attacks.FirstOrDefault(a => a.AttackMessage == message))
			{
				message = attackMessages[Random.Range(0, attackMessages.Count)];
			}

			return message;
		}

		public void ResetListeners()
		{
			// Swaps in fresh empty delegates instead of null, which drops every subscriber while
			// keeping invocation safe.
			OnAttackComplete = delegate { };
			OnAttackStopped = delegate { };
		}
		public void StartAttack(RectTransform attackArea, RectTransform currentAttackArea, List<string> messages)
        {
            // Reuses the duration and fade fields, which the longer overload overwrites, so this
            // call repeats the timings of the last explicit call.
            StartAttack(attackArea, currentAttackArea, messages, attackDuration, attackFadeIn, attackFadeOut);
        }
        public void StartAttack(RectTransform attackArea, RectTransform currentAttackArea, List<string> messages, float duration, float fadeIn, float fadeOut)
        {
			this.attackArea = attackArea;
            this.currentAttackArea = currentAttackArea;
            attackMessages = messages;
            attackFadeIn = fadeIn;
            attackFadeOut = fadeOut;
            attackDuration = duration;
            totalAttacks = 0;
            isAttacking = true;
            finished = false;
            // Each call starts another coroutine; the flags reset above are shared with any
            // coroutine still running.
            StartCoroutine(AttackCoroutine());
        }
        public void StopAttack()
        {
            // Only stops new spawns; live attacks keep running, and Finished turns true once they
            // have all ended.
            isAttacking = false;
        }
        public virtual void CheckInput(string key)
        {
            if(targettedAttack == null)
            {
				foreach(var attack in attacks)
				{
					// Case-insensitive prefix match that takes the first hit in list order: with
					// live words "Fire" then "Frost", key "f" selects "Fire".
					if(attack.AttackMessage.ToLower().StartsWith(key.ToLower()))
					{
						targettedAttack = attack;
                        // Moves the chosen attack under currentAttackArea, separate from the spawn
                        // area.
                        targettedAttack.CachedTransform.SetParent(currentAttackArea);
						targettedAttack.CheckInput(key);
						targettedAttack.ShowIndicator();
						break;
					}
				}
            }
			else
			{
				targettedAttack.CheckInput(key);
			}
        }

		protected virtual void AttackFinished(CombatAttack attack)
		{
			// Raises the pattern event first, then detaches the attack. Unhooking matters because
			// the recycled object can be requested again and would otherwise call this twice.
			OnAttackComplete();
			attacks.Remove(attack);
			attack.OnAttackComplete -= AttackFinished;
			attack.OnAttackInterrupted -= AttackStopped;
			if(targettedAttack == attack)
			{ targettedAttack = null; }
			PoolManager.Recycle(attack.gameObject);
		}
		protected virtual void AttackStopped(CombatAttack attack)
		{
			OnAttackStopped();
			attacks.Remove(attack);
			attack.OnAttackComplete -= AttackFinished;
			attack.OnAttackInterrupted -= AttackStopped;
			if(targettedAttack == attack)
			{ targettedAttack = null; }
			PoolManager.Recycle(attack.gameObject);
		}

		protected virtual IEnumerator AttackCoroutine()
		{
			float cooldown = 0;

			while(isAttacking)
			{
				// Check for new attack generation
				if(cooldown <= 0 && attacks.Count < attackMessages.Count)
				{
					// Generate new attack
					cooldown = Random.Range(cooldownMin, cooldownMax);
					// Half-extents give a spawn offset centred on the area's pivot: for a 400 by
					// 200 rect, x falls in -200 to 200 and y in -100 to 100.
					float randomWidth = attackArea.rect.width / 2;
					float randomHeight = attackArea.rect.height / 2;
					float randX = Random.Range(-randomWidth, randomWidth);
					float randY = Random.Range(-randomHeight, randomHeight);

					var attack = PoolManager.Request<CombatAttack>(attackPrefab, attackArea, new Vector3(randX, randY, 0), Quaternion.identity);
					attack.StartAttack(GetAttackMessage(), attackDuration, attackFadeIn, attackFadeOut);
					++totalAttacks;
					attacks.Add(attack);
					attack.OnAttackComplete += AttackFinished;
					attack.OnAttackInterrupted += AttackStopped;
				}

				// The cooldown is in seconds and counts down once per frame, so spawns happen
				// every cooldownMin to cooldownMax seconds.
				cooldown -= Time.deltaTime;
				yield return null;
			}

			// Drain phase: after StopAttack no new attacks are made, but Finished waits until
			// every live one has completed or been interrupted.
			while(attacks.Count > 0)
			{
				yield return null;
			}

			finished = true;
		}
	}
}
