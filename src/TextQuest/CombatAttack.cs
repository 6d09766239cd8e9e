/*
 * A typed-word attack prompt. StartAttack loads a word, resets progress and runs FadeCoroutine,
 * which fades the label in, holds it, fades it out and then raises OnAttackComplete. Each key
 * passed to CheckInput is compared case-insensitively with the next letter. A match advances
 * currentIndex and restyles the typed prefix, and finishing the word stops the fade early and
 * raises OnAttackInterrupted. A mismatch raises OnInputFailed and flashes the label colour.
 * StartAttack must set attackMessage and currentIndex before CheckInput or GetExpectedLetter run.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    public class CombatAttack : MonoBehaviour {
        public delegate void AttackEvent(CombatAttack attack);

        public TextMeshProUGUI label;
        public Image indicator;
        public Image background;

        public Color defaultColor = Color.grey;
        public Color defaultIndicatorColor = Color.red;
        public Color misspellColor = Color.red;

        public AnimationCurve misspellCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public AnimationCurve fadeCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public float misspellDuration = 0.5f;

        protected int currentIndex;
        protected string attackMessage = string.Empty;
        protected bool isAttacking;

        private RectTransform cachedTransform;
        private Coroutine misspelledCoroutine;

        /// <summary>
        /// The events start with empty handlers so they can be raised without a null check;
        /// ResetAttack restores that state, dropping every subscriber.
        /// </summary>
        public event AttackEvent OnAttackComplete = (CombatAttack a) => { };
        public event AttackEvent OnAttackInterrupted = (CombatAttack a) => { };
        public event AttackEvent OnInputFailed = (CombatAttack a) => { };

        public RectTransform CachedTransform {
            get {
                return cachedTransform ? cachedTransform : cachedTransform = GetComponent<RectTransform>();
            }
        }

        public string AttackMessage {
            get {
                return attackMessage;
            }
        }

        /// <summary>
        /// Valid only while currentIndex is below the word length; once the whole word is typed the
        /// indexer throws.
        /// </summary>
        public string GetExpectedLetter() {
            return attackMessage[currentIndex].ToString();
        }

        public virtual void StartAttack(string word, float duration = 1f, float fadeIn = 1f, float fadeOut = 1f) {
            HideIndicator();
            ShowBackground();
            indicator.color = Session.FavoriteColor.ColorCheck(false).HexToColor().Invert();
            // An inverted favourite colour that comes out black falls back to
            // defaultIndicatorColor.
            indicator.color = indicator.color == Color.black ? defaultIndicatorColor : indicator.color;
            attackMessage = word;
            currentIndex = 0;
            label.color = defaultColor;
            isAttacking = true;
            RefreshLabel();
            StartCoroutine(FadeCoroutine(duration, fadeIn, fadeOut));
        }

        public virtual void StopAttack() {
            isAttacking = false;
            StopAllCoroutines();
        }

        public void ResetAttack() {
            OnAttackComplete = (CombatAttack a) => { };
            OnAttackInterrupted = (CombatAttack a) => { };
            OnInputFailed = (CombatAttack a) => { };
        }

        public void CheckInput(string key) {
            if (key.ToLower() == attackMessage[currentIndex].ToString().ToLower()) {
                currentIndex += 1;
                // Typing the last letter, e.g. the 4th of "fire", makes currentIndex 4, equal to
                // Length. The fade coroutine is stopped, so AttackComplete never follows, and the
                // label is still refreshed with the whole word styled.
                if (currentIndex >= AttackMessage.Length) {
                    StopAllCoroutines();
                    AttackInterrupted();
                }
                RefreshLabel();
            } else {
                OnInputFailed(this);
                AttackMisspell();
            }
        }

        public void ShowIndicator() {
            indicator.enabled = true;
        }

        public void HideIndicator() {
            indicator.enabled = false;
        }

        public void ShowBackground() {
            background.enabled = true;
        }

        public void HideBackground() {
            background.enabled = false;
        }

        public virtual void RefreshLabel() {
            // The closing size and colour tags go in at currentIndex, so only the letters typed so
            // far are enlarged; e.g. "fire" at index 2 with fontSize 30 gives the prefix, then
            // <size=36>fi</size></color>re.
            string hex = Session.FavoriteColor.ColorCheck(true) + string.Format("<size={0}>", label.fontSize + 6f);
            label.text = attackMessage.Insert(currentIndex, "</size></color>").Insert(0, hex);
        }

        protected virtual void AttackComplete() {
            isAttacking = false;
            OnAttackComplete(this);
        }

        protected virtual void AttackInterrupted() {
            isAttacking = false;
            OnAttackInterrupted(this);
        }

        protected virtual void AttackMisspell() {
            if (misspelledCoroutine != null) {
                StopCoroutine(misspelledCoroutine);
            }
            misspelledCoroutine = StartCoroutine(AttackMisspellCoroutine());
        }

        protected virtual IEnumerator AttackMisspellCoroutine() {
            float t = 0f;
            while (t < 1f) {
                label.color = Color.Lerp(misspellColor, defaultColor, misspellCurve.Evaluate(t));
                // t runs from 0 to 1 over misspellDuration seconds, blending from misspellColor
                // back to defaultColor along misspellCurve.
                t += Time.deltaTime / misspellDuration;
                yield return null;
            }
        }

        protected virtual IEnumerator FadeCoroutine(float duration, float fadeIn, float fadeOut) {
            // A zero fadeIn or fadeOut skips that phase by starting t past its loop bound; a zero
            // duration gives an infinite step, so the hold lasts one frame.
            float t = fadeIn > 0f ? 0f : 1f;
            while (t < 1f) {
                label.canvasRenderer.SetAlpha(fadeCurve.Evaluate(t));
                t += Time.deltaTime / fadeIn;
                yield return null;
            }

            t = 0f;
            while (t < 1f) {
                t += Time.deltaTime / duration;
                yield return null;
            }

            t = fadeOut > 0f ? 1f : 0f;
            while (t > 0f) {
                label.canvasRenderer.SetAlpha(fadeCurve.Evaluate(t));
                t -= Time.deltaTime / fadeOut;
                yield return null;
            }

            // Reached only if nothing stops the coroutine first, so a finished word or StopAttack
            // before the fade-out ends never raises OnAttackComplete.
            AttackComplete();
        }
    }
}
