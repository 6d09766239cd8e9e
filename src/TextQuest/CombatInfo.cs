/*
 * Holds the settings for one combat encounter: fade, hold and cooldown timings, the attack
 * patterns and the words to type. FromJson only replaces hint and attackMessages, so everything
 * else set in the inspector survives a reload; ToJson writes an empty object.
 */
using System.Collections.Generic;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    [System.Serializable]
    public class CombatInfo : IJsonSerializable {
        public List<AttackPattern> attackPatterns;

        public string id = string.Empty;

        [Tooltip("The hint displayed during the attack.")]
        public string hint = string.Empty;

        [Tooltip("How long individual attacks take to fade in.")]
        public float attackFadeIn = 0.2f;
        [Tooltip("How long individual attacks take to fade out.")]
        public float attackFadeOut = 0.2f;
        [Tooltip("How long individual attacks show at full opacity.")]
        public float attackDuration = 1.5f;
        [Tooltip("Minimum cooldown between attacks.")]
        public float minCooldown = 0.5f;
        [Tooltip("Maximum cooldown between attacks.")]
        public float maxCooldown = 1.5f;
        [Tooltip("Total duration of the attack pattern.")]
        public float duration = 5f;

        [Tooltip("The words or phrases shown when attacking.")]
        public List<string> attackMessages = new List<string>();

        private const string HINT = "HINT";
        private const string ATTACKS = "ATTACKS";

        public CombatInfo(JsonObject json = null) {
            if (json != null) {
                FromJson(json);
            }
        }

        /// <summary>
        /// Picks a pattern uniformly, since the int Range excludes its upper bound, and casts it
        /// with as, so a pattern of another type yields null; the list must not be empty.
        /// </summary>
        public T GetAttackPattern<T>() where T : AttackPattern {
            return attackPatterns[Random.Range(0, attackPatterns.Count)] as T;
        }

        public virtual void FromJson(JsonObject json) {
            JsonArray attacks = json.GetArray(ATTACKS);
            hint = json.GetStringValue(HINT);
            // Cleared before refilling so a reload replaces the words rather than appending to
            // them.
            attackMessages.Clear();
            foreach (string item in attacks.RawStringValues) {
                attackMessages.Add(item);
            }
        }

        public JsonObject ToJson() {
            return new JsonObject();
        }
    }
}
