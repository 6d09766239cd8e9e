/*
 * The enemy's version of the typing prompt: it shows no background or indicator, skips the
 * favourite-colour lookup, and colours the typed prefix with defaultIndicatorColor.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    public class EnemyAttack : CombatAttack {
        public Transform playerTransform;

        public override void RefreshLabel() {
            // The colour tag is built from defaultIndicatorColor's hex, and the size tag is 6
            // above the font size, as in the base class.
            string hex = string.Format("<color=#{0}>", ((Color32)defaultIndicatorColor).ColorToHex()) + string.Format("<size={0}>", label.fontSize + 6f);
            label.text = attackMessage.Insert(currentIndex, "</size></color>").Insert(0, hex);
        }

        public override void StartAttack(string word, float duration = 1f, float fadeIn = 1f, float fadeOut = 1f) {
            HideIndicator();
            HideBackground();
            attackMessage = word;
            currentIndex = 0;
            label.color = defaultColor;
            isAttacking = true;
            RefreshLabel();
            StartCoroutine(FadeCoroutine(duration, fadeIn, fadeOut));
        }
    }
}
