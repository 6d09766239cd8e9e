/*
 * Runs the on-screen side of a combat encounter: typed commands, sliding panels, combo labels and
 * health shown as letters. CombatView matches submitted text against word lists loaded from JSON.
 * Depending on currentPhase, it raises ActionSelected or hands the text to the item menu, and it
 * re-raises the menu's callbacks as ItemSelected and ItemSelectionCanceled. Panels slide between
 * shown and hidden anchors in coroutines, with one tracked per area. HealthLabel spells health
 * with pooled HealthLetter objects and moves an Index that splits filled letters from empty ones,
 * while each HealthLetter animates its own colour and scale when its Filled state flips.
 */
using FendaTo.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using TMProExtension;
using UnityEngine;
using UnityEngine.UI;

namespace FendaTo.TextQuest
{
    public class CombatView : TextQuestView
    {
        /// <summary>
        /// Source of the player's health letters. Its 8 characters cap the player health that
        /// InitializeHealthLabels can spell.
        /// </summary>
        public const string PLAYER_HEALTH_LABEL = "VITALITY";

        public GameObject combatInfoArea;
        public GameObject comboLabelArea;
        public RectTransform hintArea;
        public RectTransform infoArea;
        public RectTransform inputArea;
        public RectTransform optionsArea;
        public RectTransform hintShownPos;
        public RectTransform hintHiddenPos;
        public RectTransform infoShownPos;
        public RectTransform infoHiddenPos;
        public RectTransform inputShownPos;
        public RectTransform inputHiddenPos;
        public RectTransform optionsShownPos;
        public RectTransform optionsHiddenPos;
        public RectTransform playerComboBackground;
        public RectTransform enemyComboBackground;
        public HealthLabel playerHealthLabel;
        public HealthLabel enemyHealthLabel;
        public TextMeshProUGUI declarationLabel;
        public TextMeshProUGUI infoLabel;
        public TextMeshProUGUI playerComboLabel;
        public TextMeshProUGUI enemyComboLabel;
        public CombatItemMenu itemSelectMenu;
        public HealthLetter letterPrefab;

        public TextAsset combatWordsJson;

        public AnimationCurve infoMovementCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
        public AnimationCurve inputMovementCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
        public float winLabelScale = 1.5f;
        public float loseLabelScale = 0.75f;
        public Color loseLabelColor = Color.grey;
        public string perfectComboMessage = "Perfect!";

        [Tooltip("Words that will cause combat to occur when the player is selecting an action.")]
        public List<string> battleWords = new List<string>();
        [Tooltip("Words that will open the inventory when the player is selecting an action.")]
        public List<string> itemWords = new List<string>();
        [Tooltip("Words that will cause the player to flee when the player is selecting an action.")]
        public List<string> fleeWords = new List<string>();

        /// <summary>
        /// Decides how CheckInput treats submitted text. In this class only StartActionSelect,
        /// ShowItemSelect and HideItemSelect change it.
        /// </summary>
        private CombatPhase currentPhase;
        /// <summary>
        /// Set by StartCombat. ResolveComboLabels reads its colour when the enemy wins, so
        /// StartCombat must run first.
        /// </summary>
        private EnemyCombatInfo cachedEnemyInfo;
        /// <summary>
        /// One handle per sliding area, so a new move can stop the one still running on that same
        /// area.
        /// </summary>
        private Coroutine infoMoveCoroutine;
        private Coroutine hintMoveCoroutine;
        private Coroutine inputMoveCoroutine;
        private Coroutine optionsMoveCoroutine;

        public delegate void ActionSelectEvent(CombatAction action);
        public delegate void ItemSelectionEvent(Item item);
        public delegate void ViewEvent();
        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers doesn't
        /// throw.
        /// </summary>
        public event ActionSelectEvent ActionSelected = new ActionSelectEvent((a) => { });
        public event ItemSelectionEvent ItemSelected = new ItemSelectionEvent((a) => { });
        public event ViewEvent ItemSelectionCanceled = new ViewEvent(() => { });

        // INITIALIZATION METHODS

        [ContextMenu("Refresh")]
        public void Refresh()
        {
            // Lists are emptied first, so running Refresh twice doesn't duplicate words; with no
            // JSON asset assigned they stay empty.
            battleWords.Clear();
            itemWords.Clear();
            fleeWords.Clear();

            if (combatWordsJson)
            {
                JsonObject file = JsonParser.Parse(combatWordsJson.text);
                JsonArray battleJsonArray = file.GetArray("Battle");
                JsonArray itemJsonArray = file.GetArray("Item");
                JsonArray fleeJsonArray = file.GetArray("Flee");

                // Each element's WORD value is lowercased to match CheckInput, which lowercases
                // the typed text before comparing.
                foreach (var item in battleJsonArray.ObjectValues)
                {
                    battleWords.Add(item.GetStringValue("WORD").ToLower());
                }
                foreach (var item in itemJsonArray.ObjectValues)
                {
                    itemWords.Add(item.GetStringValue("WORD").ToLower());
                }
                foreach (var item in fleeJsonArray.ObjectValues)
                {
                    fleeWords.Add(item.GetStringValue("WORD").ToLower());
                }
            }
        }

        // PUBLIC METHODS

        public override void Open(bool closeOthers = true)
        {
            base.Open(closeOthers);
            // In this class only ShowInput shows the cursor again.
            UI.HideCursor();
        }

        public override void OnSubmit()
        {
            // Surrounding spaces are trimmed, so " flee " matches "flee".
            CheckInput(input.text.Trim());
            StartCoroutine(SelectDelay());
        }

        public void StartActionSelect()
        {
            currentPhase = CombatPhase.ActionSelect;
        }

        public void StartCombat(int playerHealth, EnemyCombatInfo enemyInfo)
        {
            // Opened with closeOthers false, unlike the default of true.
            Open(false);
            cachedEnemyInfo = enemyInfo;
            // With FillDirection.None, the fill started in HealthLabel.Initialize runs without
            // yielding, so each label's Index is already at its end when the next lines run. The
            // DecreaseHealth calls then empty letters at once: playerHealth 5 spells VITAL, and
            // all five letters end empty.
            InitializeHealthLabels(playerHealth, enemyInfo, HealthLabel.FillDirection.None, HealthLabel.FillDirection.None);
            playerHealthLabel.DecreaseHealth(playerHealth);
            enemyHealthLabel.DecreaseHealth(enemyInfo.HealthPoints);
            infoLabel.text = string.Empty;
            // Duration 0 makes t infinite after the first step, so the loop ends after one frame
            // and the area snaps to the hidden anchor.
            HideInput(0);
        }

        public void ShowItemSelect()
        {
            // Submitted text goes to the item menu until HideItemSelect or StartActionSelect
            // switches the phase back.
            currentPhase = CombatPhase.ItemSelect;
            itemSelectMenu.Show();
        }

        public void HideItemSelect()
        {
            currentPhase = CombatPhase.ActionSelect;
            itemSelectMenu.Hide();
        }
            

        public void HideDeclaration()
        {
            combatInfoArea.SetActive(false);
        }

        public void ShowDeclaration(string content, float duration = 3f, Action callback = null)
        {
            declarationLabel.text = content;
            combatInfoArea.SetActive(true);
            // A duration of 0 or less leaves the declaration up until HideDeclaration is called,
            // and the callback is never invoked.
            if (duration > 0)
                StartCoroutine(ShowDeclarationCoroutine(duration, callback));
        }

        public void HideInfo(float duration = 2)
        {
            // Stopping the running move keeps two coroutines from driving the same area. The new
            // move always starts from the fixed start anchor, not from wherever the area was
            // stopped.
            if (infoMoveCoroutine != null)
                StopCoroutine(infoMoveCoroutine);
            infoMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, infoArea, infoShownPos, infoHiddenPos));
        }

        public void ShowInfo(float duration = 1)
        {
            if (infoMoveCoroutine != null)
                StopCoroutine(infoMoveCoroutine);
            infoMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, infoArea, infoHiddenPos, infoShownPos));
        }

        public void HideHint(float duration = 2)
        {
            if (hintMoveCoroutine != null)
                StopCoroutine(hintMoveCoroutine);
            hintMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, hintArea, hintShownPos, hintHiddenPos));
        }

        public void ShowHint(string content, float duration = 1)
        {
            infoLabel.text = content;
            if (hintMoveCoroutine != null)
                StopCoroutine(hintMoveCoroutine);
            hintMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, hintArea, hintHiddenPos, hintShownPos));
        }

        public void HideInput(float duration = 2)
        {
            // Also clears infoLabel, which ShowHint writes, so the hint text goes away with the
            // input.
            UI.HideCursor();
            infoLabel.text = string.Empty;
            if (inputMoveCoroutine != null)
                StopCoroutine(inputMoveCoroutine);
            inputMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, inputArea, inputShownPos, inputHiddenPos));
            input.DeselectField();
        }

        public void ShowInput(float duration = 1)
        {
            UI.ShowCursor();
            // Options slide in together with the input, but HideInput leaves them where they are.
            ShowOptions(duration);
            if (inputMoveCoroutine != null)
                StopCoroutine(inputMoveCoroutine);
            inputMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, inputArea, inputHiddenPos, inputShownPos));
            input.ActivateInputField();
            SelectInput();
        }

        public void HideOptions(float duration = 2)
        {
            if (optionsMoveCoroutine != null)
                StopCoroutine(optionsMoveCoroutine);
            optionsMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, optionsArea, optionsShownPos, optionsHiddenPos));
        }
        public void ShowOptions(float duration = 1)
        {
            if (optionsMoveCoroutine != null)
                StopCoroutine(optionsMoveCoroutine);
            optionsMoveCoroutine = StartCoroutine(MoveViewAreaCoroutine(duration, optionsArea, optionsHiddenPos, optionsShownPos));
        }

        public void HideComboLabels()
        {
            comboLabelArea.SetActive(false);
        }

        public void ShowComboLabels()
        {
            // Resets the scale and colour that ResolveComboLabels changed last time, and empties
            // both texts.
            comboLabelArea.SetActive(true);
            playerComboBackground.localScale = Vector3.one;
            enemyComboBackground.localScale = Vector3.one;
            playerComboLabel.color = Color.white;
            enemyComboLabel.color = Color.white;
            RefreshPlayerComboLabel(string.Empty);
            RefreshEnemyComboLabel(string.Empty);
        }

        public void ResolveComboLabels(bool playerVictory, bool perfect = false, float duration = 2)
        {
            StartCoroutine(ResolveComboLabelCoroutine(playerVictory, perfect, duration));
        }

        public void RefreshPlayerComboLabel(string text)
        {
            playerComboLabel.text = text;
        }

        public void RefreshEnemyComboLabel(string text)
        {
            enemyComboLabel.text = text;
        }

        public void CheckInput(string input)
        {
            switch (currentPhase)
            {
                case CombatPhase.ActionSelect:
                    // Lists are checked in the order battle, item, flee, so a word in more than
                    // one list picks the first match; unknown words do nothing.
                    if (battleWords.Contains(input.ToLower()))
                        ActionSelected(CombatAction.Battle);
                    else if (itemWords.Contains(input.ToLower()))
                        ActionSelected(CombatAction.Item);
                    else if (fleeWords.Contains(input.ToLower()))
                        ActionSelected(CombatAction.Flee);
                    break;
                case CombatPhase.ItemSelect:
                    // The item menu receives the trimmed text lowercased.
                    itemSelectMenu.CheckInput(input.ToLower());
                    break;
                // Input during item confirmation is ignored.
                case CombatPhase.ItemConfirm:
                    break;
            }
        }

        public void InitializeHealthLabels(int playerHealth, EnemyCombatInfo enemyInfo, HealthLabel.FillDirection enemyFillDirection = HealthLabel.FillDirection.RightToLeft, HealthLabel.FillDirection playerFillDirection = HealthLabel.FillDirection.LeftToRight)
        {
            // The player colour comes from the session's favourite colour. Each label's empty
            // colour is its fill colour scaled by 0.25 in RGB and 0.5 in alpha, so red (1, 0, 0,
            // 1) gives (0.25, 0, 0, 0.5).
            Color color = GlobalVariables.ColorCheck(Session.FavoriteColor).HexToColor();
            string player = string.Empty;
            // The player's letters are the first playerHealth characters of PLAYER_HEALTH_LABEL,
            // so 4 gives VITA and 0 gives an empty label.
            for (int i = 0; i < playerHealth; i++)
            {
                player += PLAYER_HEALTH_LABEL[i];
            }
            enemyHealthLabel.Initialize(enemyInfo.HealthName, enemyInfo.enemyColor, enemyInfo.enemyColor * new Color(0.25f, 0.25f, 0.25f, 0.5f), enemyFillDirection);
            playerHealthLabel.Initialize(player, color, color * new Color(0.25f, 0.25f, 0.25f, 0.5f), playerFillDirection);
        }

        public void ChangePlayerHealth(int amount)
        {
            // Zero changes nothing. Negative amounts go to DecreaseHealth, which takes the
            // absolute value, so -2 empties two letters.
            if (amount == 0)
                return;

            if (amount > 0)
                playerHealthLabel.IncreaseHealth(amount);
            else
                playerHealthLabel.DecreaseHealth(amount);
        }

        public void ChangeEnemyHealth(int amount)
        {
            if (amount == 0)
                return;

            if (amount > 0)
                enemyHealthLabel.IncreaseHealth(amount);
            else
                enemyHealthLabel.DecreaseHealth(amount);
        }

        // EVENT CALLBACKS

        protected void OnItemSelected(Item item)
        {
            // The phase is left as it was; callers switch it with HideItemSelect or
            // StartActionSelect.
            ItemSelected(item);
            itemSelectMenu.Hide();
        }

        protected void OnItemBack()
        {
            ItemSelectionCanceled();
            itemSelectMenu.Hide();
        }
            

        // COROUTINES

        private IEnumerator ResolveComboLabelCoroutine(bool playerVictory, bool perfect, float duration)
        {
            // The winner's background grows to winLabelScale and its text takes the winner's
            // colour, while the loser shrinks to loseLabelScale and fades to loseLabelColor. With
            // duration 2, t rises by deltaTime / 2 each frame, so the loop runs about two seconds.
            RectTransform winRect = playerVictory ? playerComboBackground : enemyComboBackground;
            RectTransform loseRect = playerVictory ? enemyComboBackground : playerComboBackground;
            TextMeshProUGUI winLabel = playerVictory ? playerComboLabel : enemyComboLabel;
            TextMeshProUGUI loseLabel = playerVictory ? enemyComboLabel : playerComboLabel;

            Color startLabelColor = Color.white;
            // Player wins use the session's favourite colour; enemy wins use the colour cached by
            // StartCombat.
            Color winColor = playerVictory ? GlobalVariables.ColorCheck(Session.FavoriteColor).HexToColor() : cachedEnemyInfo.enemyColor;

            float t = 0;
            while (t < 1)
            {
                winRect.localScale = Vector3.Lerp(Vector3.one, new Vector3(winLabelScale, winLabelScale, winLabelScale), t);
                loseRect.localScale = Vector3.Lerp(Vector3.one, new Vector3(loseLabelScale, loseLabelScale, loseLabelScale), t);
                winLabel.color = Color.Lerp(startLabelColor, winColor, t);
                loseLabel.color = Color.Lerp(startLabelColor, loseLabelColor, t);
                t += Time.deltaTime / duration;

                yield return null;
            }
            // The perfect message replaces the winner's combo text only after the animation has
            // finished.
            if (perfect)
                winLabel.text = perfectComboMessage;
        }

        private IEnumerator ShowDeclarationCoroutine(float duration, Action callback)
        {
            yield return new WaitForSeconds(duration);
            HideDeclaration();
            if (callback != null)
                callback();
        }

        private IEnumerator MoveViewAreaCoroutine(float duration, RectTransform target, RectTransform startPos, RectTransform endPos)
        {
            float t = 0;
            while (t < 1)
            {
                // The eased fraction comes from inputMovementCurve for every area. Anchor world
                // positions are read every frame, so anchors that move are followed.
                target.position = Vector3.Lerp(startPos.position, endPos.position, inputMovementCurve.Evaluate(t));
                t += Time.deltaTime / duration;

                yield return null;
            }
            // Snaps exactly to the end anchor, because the last frame's t is still below 1.
            target.position = endPos.position;
        }

        protected override void Awake()
        {
            base.Awake();
            // Subscribed once here, so the menu's callbacks reach this view from the moment it
            // exists.
            itemSelectMenu.OnItemSelected += OnItemSelected;
            itemSelectMenu.OnBack += OnItemBack;
        }
    }

    /// <summary>
    /// Shows health as a row of pooled letters. Index is where the filled letters end and the
    /// empty ones begin.
    /// </summary>
    public class HealthLabel : MonoBehaviour
    {
        public enum FillDirection : byte
        {
            None,
            LeftToRight,
            RightToLeft
        }

        public RectTransform letterGrid;
        public HealthLetter letterPrefab;
        public Color filledColor = Color.red;
        public Color emptyColor = new Color(0.5f, 0, 0);
        public float multiLetterDelay = 0.25f;

        private string content = string.Empty;
        /// <summary>
        /// Filled letters lie before Index for None and LeftToRight, and at or after Index for
        /// RightToLeft.
        /// </summary>
        private int index = 0;
        private FillDirection fillDirection;
        private List<HealthLetter> letters = new List<HealthLetter>();

        private int Index
        {
            get
            {
                return index;
            }

            // Clamps to 0 through length.
            set
            {
                index = value;
                if (index > content.Length)
                    index = content.Length;
                if (index < 0)
                    index = 0;
            }
        }

        public void Initialize(string content, FillDirection fillDirection = FillDirection.None)
        {
            Initialize(content, filledColor, emptyColor, fillDirection);
        }

        public void Initialize(string content, Color filledColor, Color emptyColor, FillDirection fillDirection = FillDirection.None)
        {
            // Old letters go back to the pool before new ones are requested, and the list is
            // emptied so its indexes match the new content.
            RecycleLetters();
            this.filledColor = filledColor;
            this.emptyColor = emptyColor;
            this.content = content;
            // Index starts at the empty end: 0 for None and LeftToRight, content.Length for
            // RightToLeft. The full fill that follows then walks across every letter; with 8
            // letters in RightToLeft it fills 7 down to 0 and leaves Index at 0.
            Index = fillDirection == FillDirection.RightToLeft ? content.Length : 0;
            this.fillDirection = fillDirection;
            GenerateLetters();
            // With None this runs to completion inside StartCoroutine; the other directions fill
            // one letter per multiLetterDelay.
            StartCoroutine(HealthChangeCoroutine(content.Length, true));
        }

        /// <summary>
        /// Decreases the health by an amount and empties the letters based on FillDirection.
        /// </summary>
        public void DecreaseHealth(int amount = 1)
        {
            // Abs lets callers pass a negative change, as CombatView does.
            StartCoroutine(HealthChangeCoroutine(Mathf.Abs(amount), false));
        }

        /// <summary>
        /// Increases the health by an amount and fills the letters based on FillDirection.
        /// </summary>
        public void IncreaseHealth(int amount = 1)
        {
            StartCoroutine(HealthChangeCoroutine(amount, true));
        }

        private void GenerateLetters()
        {
            for (int i = 0; i < content.Length; i++)
            {
                // Letters are requested in content order under letterGrid, and each takes this
                // label's colours.
                HealthLetter letter = PoolManager.Request<HealthLetter>(letterPrefab, letterGrid);
                letter.SetLetter(content[i].ToString());
                letter.filledColor = filledColor;
                letter.emptyColor = emptyColor;
                letters.Add(letter);
            }
        }

        private void RecycleLetters()
        {
            for (int i = letters.Count - 1; i >= 0; i--)
            {
                PoolManager.Recycle(letters[i].gameObject);
            }
            letters.Clear();
        }

        private IEnumerator HealthChangeCoroutine(int amount, bool positiveValue)
        {
            // Only as many letters as are on the side being changed can change.
            amount = Mathf.Min(amount, positiveValue != (fillDirection == FillDirection.RightToLeft) ? content.Length - Index : Index);
            switch (fillDirection)
            {
                // None changes every letter in the same frame and reads the raw field.
                case FillDirection.None:
                    if (positiveValue)
                    {
                        for (int i = 0; i < amount; i++)
                        {
                            // Letters are changed first and Index is moved afterwards. With a fill
                            // of 3 from index 2, letters 2, 3 and 4 change and Index moves to 5.
                            letters[index + i].Filled = positiveValue;
                        }
                        Index += amount;
                    }
                    else
                    {
                        for (int i = 0; i < amount; i++)
                        {
                            letters[index - 1 - i].Filled = positiveValue;
                        }
                        Index -= amount;
                    }
                    break;
                // Index is moved only after every letter has changed, so a change started before
                // then reads the earlier Index.
                case FillDirection.LeftToRight:
                    if (positiveValue)
                    {
                        for (int i = 0; i < amount; i++)
                        {
                            letters[Index + i].Filled = positiveValue;
                            // With a multiLetterDelay of 0.25, changing 4 letters takes about a
                            // second.
                            yield return new WaitForSeconds(multiLetterDelay);
                        }
                        Index += amount;
                    }
                    else
                    {
                        // Emptying takes from the top of the filled run: Index 5 with amount 2
                        // empties letters 4 and 3 and leaves Index at 3.
                        for (int i = 0; i < amount; i++)
                        {
                            letters[Index - 1 - i].Filled = positiveValue;
                            yield return new WaitForSeconds(multiLetterDelay);
                        }
                        Index -= amount;
                    }
                    break;
                case FillDirection.RightToLeft:
                    if (positiveValue)
                    {
                        // Filling grows the filled run leftward: Index 5 with amount 2 fills
                        // letters 4 and 3 and leaves Index at 3.
                        for (int i = 0; i < amount; i++)
                        {
                            letters[Index - 1 - i].Filled = positiveValue;
                            yield return new WaitForSeconds(multiLetterDelay);
                        }
                        Index -= amount;
                    }
                    else
                    {
                        // Emptying works from the left end of the filled run: with 8 letters,
                        // Index 2 and amount 3, letters 2, 3 and 4 empty and Index becomes 5.
                        for (int i = 0; i < amount; i++)
                        {
                            letters[Index + i].Filled = positiveValue;
                            yield return new WaitForSeconds(multiLetterDelay);
                        }
                        Index += amount;
                    }
                    break;
            }
        }
    }

    public class HealthLetter : MonoBehaviour
    {
        public TextMeshProUGUI label;
        public Color filledColor = Color.red;
        public Color emptyColor = new Color(0.5f, 0, 0);
        public AnimationCurve curve = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) });
        public float fillDuration = 1;
        public float emptyDuration = 3;

        private Animator cachedAnimator;
        /// <summary>
        /// New letters start filled, so setting Filled to true on one does nothing until it has
        /// been emptied.
        /// </summary>
        private bool filled = true;

        public bool Filled
        {
            get
            {
                return filled;
            }

            set
            {
                // Setting the current value is ignored, so repeated calls don't restart the
                // animation.
                if (filled != value)
                {
                    filled = value;
                    // An animation still running would end on the old colour.
                    StopAllCoroutines();
                    StartCoroutine(FillCoroutine(filled));
                }
            }
        }

        private Animator CachedAnimator
        {
            get
            {
                // While no Animator is found, the lookup runs again on each access.
                if (cachedAnimator == null)
                    cachedAnimator = GetComponent<Animator>();
                return cachedAnimator;
            }
        }

        public void SetLetter(string letter)
        {
            label.text = letter;
        }

        private IEnumerator FillCoroutine(bool fill)
        {
            // The start colour is the opposite colour at a tenth of its alpha: filling from
            // emptyColor (0.5, 0, 0, 1) starts at (0.5, 0, 0, 0.1).
            Color startColor = (fill ? emptyColor : filledColor) * new Color(1, 1, 1, 0.1f);
            Color endColor = fill ? filledColor : emptyColor;
            // Filling shrinks the letter from scale 3 to 1 over fillDuration; emptying grows it
            // from 1 to 3 over emptyDuration.
            float startScale = fill ? 3 : 1;
            float endScale = fill ? 1 : 3;
            float duration = fill ? fillDuration : emptyDuration;
            float t = 0;
            while (t < 1)
            {
                label.color = Color.Lerp(startColor, endColor, curve.Evaluate(t));
                label.rectTransform.localScale = Vector3.Lerp(new Vector3(startScale, startScale, startScale), new Vector3(endScale, endScale, endScale), curve.Evaluate(t));

                t += Time.deltaTime / duration;
                yield return null;
            }
            label.color = endColor;
            // Scale is reset to 1 in both cases, so an emptied letter ends at normal size in
            // emptyColor after growing.
            label.rectTransform.localScale = Vector3.one;
        }
    }
}
