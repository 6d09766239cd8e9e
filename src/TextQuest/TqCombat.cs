/*
 * Runs one typed combat encounter as a phase machine on the level's manager. StartCombat loads
 * enemy and equipment data, and the intro cutscene, or InitializeHealthLabels called at once,
 * leads into action selection. CombatView events drive OnActionSelected, which starts paired
 * coroutines where the player's keys from Update and a simulated enemy typist feed two attack
 * patterns for a fixed time. EndRealTimeAction compares combo counts, applies damage or queues the
 * item, and plays a cutscene whose CutsceneFinished handler, wired in Awake, picks the next step;
 * when that cutscene is unset, the matching follow-up is called directly. EndCombat or FleeCombat
 * raise the outcome event, reload the base level, stop the music and unhook the view listeners.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using FendaTo.Common;
using CinemaDirector;

namespace FendaTo.TextQuest
{
    public class TqCombat : LevelManager
    {
        private CombatView cachedView;
        public delegate void CombatEvent();

        /// <summary>
        /// Looks the view up through UI.Get only while the cache is null, then keeps the result for
        /// later calls.
        /// </summary>
        protected CombatView CombatView
        {
            get
            {
                return cachedView != null ? cachedView : (cachedView = UI.Get<CombatView>());
            }
        }

        /// <summary>
        /// The first hand-slot entry in currentPlayerInfo decides the attack; with none, the combat
        /// info for bare hands is used, so a player with no weapon still has an attack pattern.
        /// </summary>
        protected PlayerCombatInfo PlayerAttackInfo
        {
            get
            {
                var attack = currentPlayerInfo.FirstOrDefault(pi => pi.equipPoint == CombatEquipPoint.Hand);
                return attack == null ? Global.CombatData.GetPlayerCombatInfo(ItemId.Hands) : attack;
            }
        }
        /// <summary>
        /// Level and spawn point loaded again when combat ends or the player flees.
        /// </summary>
        public LevelId baseLevel;
        public SpawnPointId spawnId;

        public PlayerCombatCharacter player;
        public CombatCharacter enemy;
        public Transform rightEquip;
        public Transform leftEquip;
        public Transform headEquip;
        /// <summary>
        /// The first two areas parent the spawned attack patterns; currentAttackArea is passed to
        /// both StartAttack calls.
        /// </summary>
        public RectTransform playerAttackArea;
        public RectTransform enemyAttackArea;
        public RectTransform currentAttackArea;

        [Tooltip("Plays as soon as combat starts.")]
        public Cutscene introCutscene;
        [Tooltip("Plays at end of combat, when the player 'leaves' the combat area.")]
        public Cutscene victoryCutscene;
        [Tooltip("Plays when the player's HP reaches zero.")]
        public Cutscene playerDefeatedCutscene;
        [Tooltip("Plays when the enemy's HP reaches zero.")]
        public Cutscene enemyDefeatedCutscene;
        [Tooltip("Plays when using an item.")]
        public Cutscene itemCutscene;
        [Tooltip("Plays when running from combat.")]
        public Cutscene fleeCutscene;
        [Tooltip("Plays when a special condition has been met.")]
        public Cutscene specialCutscene;
        [Tooltip("Plays during the battle phase.")]
        public Cutscene combatCutscene;
        [Tooltip("Plays if the player wins the battle phase skirmish.")]
        public Cutscene combatPlayerWinCutscene;
        [Tooltip("Plays if the enemy wins the battle phase skirmish.")]
        public Cutscene combatEnemyWinCutscene;

        /// <summary>
        /// Gates the flow: OnActionSelected acts only in ActionSelect, EndCombat branches on it,
        /// and the enemy typing loop runs only while Battling.
        /// </summary>
        protected CombatPhase currentPhase;
        protected CombatStartInfo combatInfo;
        protected EnemyCombatInfo currentEnemyInfo;
        protected CombatInfo currentAttackInfo;
        protected AttackPattern playerAttackPattern;
        protected EnemyAttackPattern enemyAttackPattern;
        /// <summary>
        /// Pooled models spawned by RefreshEquipment, recycled before each replacement.
        /// </summary>
        protected CombatItem heldItem;
        protected CombatItem headItem;
        /// <summary>
        /// Combat info for each equipped item; the hand and head entries decide the attack and the
        /// spawned models. Filled in StartCombat and edited when items are equipped or removed.
        /// </summary>
        protected List<PlayerCombatInfo> currentPlayerInfo = new List<PlayerCombatInfo>();
        /// <summary>
        /// Set after each round when a side's combo reached its pattern's total attack count; a
        /// perfect winning player combo deals 2 damage instead of 1.
        /// </summary>
        protected bool perfectPlayerCombo;
        protected bool perfectEnemyCombo;
        /// <summary>
        /// Incremented once per finished attack through the patterns' OnAttackStopped, and reset to
        /// zero at the end of every round.
        /// </summary>
        protected int playerCombo;
        protected int enemyCombo;
        protected int playerHP;
        protected int enemyHP;
        /// <summary>
        /// Item held while the item cutscene plays, so OnItemUseFinished can apply it; cleared when
        /// used or when the enemy wins the round.
        /// </summary>
        protected Item targetItem;
        /// <summary>
        /// Format for the combo labels; with the default, a combo of 3 shows as x3.
        /// </summary>
        public string comboText = "x{0}";

        /// <summary>
        /// Each event starts with an empty handler, so raising it with no subscribers does not
        /// throw.
        /// </summary>
        public event CombatEvent CombatStart = () => { };
        public event CombatEvent CombatVictory = () => { };
        public event CombatEvent CombatLost = () => { };
        public event CombatEvent CombatFled = () => { };
        public event CombatEvent CombatSpecial = () => { };

        /// <summary>
        /// Combat setup does not run on level load; it waits for StartCombat.
        /// </summary>
        public override void OnLevelLoadComplete(bool autosave = false) { }

        public virtual void StartCombat(CombatStartInfo info)
        {
            combatInfo = info;
            currentPhase = CombatPhase.Start;
            currentEnemyInfo = Global.CombatData.GetEnemyCombatInfo(info.enemy);
            // HP comes from the session, so damage taken earlier carries into the fight.
            playerHP = Session.HP;
            enemyHP = currentEnemyInfo.HealthPoints;

            // Each filled inventory slot adds its combat info only if the combat data has an entry
            // for it; slots without one add nothing.
            if (Global.Get<Inventory>().Equipment != null)
            {
                var equippedInfo = Global.CombatData.GetPlayerCombatInfo(Global.Get<Inventory>().EquipmentId);
                if (equippedInfo != null)
                    currentPlayerInfo.Add(equippedInfo);
            }

            if (Global.Get<Inventory>().Clothing != null)
            {
                var equippedInfo = Global.CombatData.GetPlayerCombatInfo(Global.Get<Inventory>().ClothingId);
                if (equippedInfo != null)
                    currentPlayerInfo.Add(equippedInfo);
            }

            if (Global.Get<Inventory>().Accessory != null)
            {
                var equippedInfo = Global.CombatData.GetPlayerCombatInfo(Global.Get<Inventory>().AccessoryId);
                if (equippedInfo != null)
                    currentPlayerInfo.Add(equippedInfo);
            }

            // Tints the player from the session's favorite color after passing it through
            // GlobalVariables.ColorCheck.
            player.SetColor(ColorExtensions.HexToColor(GlobalVariables.ColorCheck(Session.FavoriteColor)));
            // Must follow the slot loading above, since it spawns models from currentPlayerInfo.
            RefreshEquipment();

            CombatView.StartCombat(Session.HP, currentEnemyInfo);
            // The declaration lasts the intro's length plus 3 seconds, e.g. a 7 s intro shows it
            // for 10 s; without an intro it lasts 5 s.
            CombatView.ShowDeclaration(currentEnemyInfo.GetBattleStartMessage(), introCutscene ? introCutscene.Duration + 3 : 5f);
            CombatView.HideInfo();
            CombatView.HideHint();
            CombatView.HideInput();
            CombatView.HideOptions();
            CombatView.HideComboLabels();
            
            // With an intro, OnIntroFinished later calls InitializeHealthLabels; without one it
            // runs at once, opening action selection.
            if (introCutscene)
                introCutscene.Play();
            else
                InitializeHealthLabels();

            CombatStart();
        }

        public virtual void EndCombat()
        {
            // Victory and Special set a session flag named by the start info so the outcome is
            // remembered; Defeat only raises its event, and any other phase raises nothing.
            switch (currentPhase)
            {
                case CombatPhase.Victory:
                    CombatVictory();
                    Session.SetBool(combatInfo.defeatId.name, true);
                    break;
                case CombatPhase.Defeat:
                    CombatLost();
                    break;
                case CombatPhase.Special:
                    CombatSpecial();
                    Session.SetBool(combatInfo.specialId.name, true);
                    break;
            }
            TextQuestSceneLoader.LoadScene(baseLevel, spawnId, true);

            Global.Get<MusicManager>().StopMusic();
            // Removes the view handlers added in Awake so later view events no longer reach this
            // manager.
            CleanupListeners();
            CombatView.Close();
        }

        public virtual void FleeCombat()
        {
            // Unlike EndCombat, fleeing sets no session flag.
            CombatFled();
            TextQuestSceneLoader.LoadScene(baseLevel, spawnId, true);

            Global.Get<MusicManager>().StopMusic();
            CleanupListeners();
            CombatView.Close();
        }

        public void RefreshEquipment()
        {
            // If several entries share an equip point, only the first is used.
            var currentAttack = currentPlayerInfo.FirstOrDefault(pi => pi.equipPoint == CombatEquipPoint.Hand);
            var currentHead = currentPlayerInfo.FirstOrDefault(pi => pi.equipPoint == CombatEquipPoint.Head);

            // When the slot has info, any old model is recycled before a new one is requested; an
            // entry with no prefab leaves the slot empty.
            if (currentAttack != null)
            {
                if (heldItem != null)
                {
                    PoolManager.Recycle(heldItem.gameObject);
                    heldItem = null;
                }

                if (currentAttack.prefab != null)
                {
                    // For left-handed players the model goes under leftEquip with its x offset
                    // mirrored, e.g. (0.2, 0, 0) becomes (-0.2, 0, 0).
                    var offset = currentAttack.offset;
                    if (!Session.RightHanded)
                        offset.x *= -1;
                    heldItem = PoolManager.Request<CombatItem>(currentAttack.prefab,
                        Session.RightHanded ? rightEquip : leftEquip, offset,
                        Quaternion.Euler(currentAttack.rotation));
                }
            }
            else if (heldItem != null)
            {
                PoolManager.Recycle(heldItem.gameObject);
                heldItem = null;
            }

            // The head slot follows the same steps, with no handedness mirroring.
            if (currentHead != null)
            {
                if (headItem != null)
                {
                    PoolManager.Recycle(headItem.gameObject);
                    headItem = null;
                }

                if (currentHead.prefab != null)
                {
                    headItem = PoolManager.Request<CombatItem>(currentHead.prefab, headEquip, currentHead.offset,
                        Quaternion.Euler(currentHead.rotation));
                }
            }
            else if (headItem != null)
            {
                PoolManager.Recycle(headItem.gameObject);
                headItem = null;
            }
        }

        /// <summary>
        /// Returns both characters to idle, reopens the option and input UI and moves to
        /// ActionSelect, the only phase in which OnActionSelected reacts.
        /// </summary>
        protected virtual void SelectAction()
        {
            player.Idle();
            enemy.Idle();
            CombatView.ShowOptions();
            CombatView.ShowInput();
            CombatView.HideDeclaration();
            CombatView.StartActionSelect();
            currentPhase = CombatPhase.ActionSelect;
        }

        /// <summary>
        /// When the special cutscene ends, OnSpecialFinished calls OnSpecialAction; with no
        /// cutscene it is called at once.
        /// </summary>
        protected virtual void ActivateSpecial()
        {
            if (specialCutscene)
                specialCutscene.Play();
            else
                OnSpecialAction();
        }

        /// <summary>
        /// Subclasses can override this; here the special outcome ends combat, and EndCombat reads
        /// the Special phase set in FinishUsingItem.
        /// </summary>
        protected virtual void OnSpecialAction()
        {
            EndCombat();
        }

        /// <summary>
        /// Called when the player selects an action.
        /// If the action is not to open the items menu, will proceed
        /// with the selected action. Otherwise, shows the item selection menu.
        /// </summary>
        /// <param name="action">Action.</param>
        protected void OnActionSelected(CombatAction action)
        {
            // Selections arriving in any other phase, such as during a round, are ignored.
            if (currentPhase == CombatPhase.ActionSelect)
            {
                switch (action)
                {
                    case CombatAction.Battle:
                        currentPhase = CombatPhase.Battling;
                        break;
                    case CombatAction.Item:
                        currentPhase = CombatPhase.ItemSelect;
                        CombatView.ShowItemSelect();
                        break;
                    case CombatAction.Flee:
                        currentPhase = CombatPhase.Fleeing;
                        break;
                }

                // Battle and Flee start the typing round at once; Item waits for OnItemSelected,
                // which starts the round with the chosen item.
                if (action != CombatAction.Item)
                {
                    StartRealTimeTextBasedAction(action);
                }
            }
        }

        /// <summary>
        /// Starts a real-time combat quick time typing event.
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="itemToUse">Item to use.</param>
        protected void StartRealTimeTextBasedAction(CombatAction action, Item itemToUse = null)
        {
            CombatView.HideInput(2f);
            CombatView.HideOptions(2f);
            // RealTimeTextBasedActionCoroutine runs up to its first wait inside StartCoroutine,
            // setting Battling and spawning enemyAttackPattern, so the enemy loop started next
            // finds its condition true on its first check; started in the other order it would
            // stop at once.
            StartCoroutine(RealTimeTextBasedActionCoroutine(action, itemToUse));
            StartCoroutine(EnemyTypeAttacksCoroutine());
        }

        /// <summary>
        /// Called after intro-cutscene has finished or initial combat layout has completed.
        /// Initializes the health labels to create animations.
        /// </summary>
        protected void InitializeHealthLabels()
        {
            // Action selection opens at once, while the health bars fill only after the 1.5 s
            // delay in InitializeHealthCoroutine.
            SelectAction();
            CombatView.ShowInfo();
            StartCoroutine(InitializeHealthCoroutine());
        }

        /// <summary>
        /// Called after the declaration is complete and the item select menu has closed.
        /// Uses the item based on its combatEffect type, turning it into the proper amount
        /// via the CombatView to animate the change.
        /// </summary>
        /// <param name="item">Item.</param>
        protected void UseItem(Item item)
        {
            // Cleared first, so a later OnItemUseFinished finds nothing left to apply.
            targetItem = null;
            string message = string.Empty;

            switch (item.combatEffect)
            {
                case ItemCombatEffect.Heal:
                    message = string.Format("Recovered {0} HP!", item.combatAmount);
                    // HP is capped at the length of the health label, and the view gets the HP
                    // gained.
                    int healed = Mathf.Min(playerHP + item.combatAmount.ToInt(), CombatView.PLAYER_HEALTH_LABEL.Length) - playerHP;
                    // Example: at 8 HP with a 10-character label, a 5 HP heal gives min(13, 10) -
                    // 8 = 2.
                    playerHP += healed;
                    CombatView.ChangePlayerHealth(healed);
                    break;
                case ItemCombatEffect.Damage:
                    message = string.Format("Damaged enemy by {0} HP!", item.combatAmount);
                    // Enemy HP is floored at 0, e.g. 2 HP hit for 5 becomes 0.
                    enemyHP = Mathf.Max(enemyHP - item.combatAmount.ToInt(), 0);
                    CombatView.ChangeEnemyHealth(-item.combatAmount.ToInt());
                    break;
                case ItemCombatEffect.Equip:
                    // Both branches keep currentPlayerInfo in step with the inventory before
                    // RefreshEquipment rebuilds the models from it.
                    if (item.IsEquipped)
                    {
                        var combatInfo = currentPlayerInfo.FirstOrDefault(pi => pi.itemId == item.Id);
                        if (combatInfo != null)
                            currentPlayerInfo.Remove(combatInfo);
                        // A custom reverse message takes priority over the default text.
                        message = !item.combatMessageReverse.IsNullOrEmpty() ? item.combatMessageReverse : string.Format("Unequipped {0}!", item.Name);
                        if (item is Clothing)
                            Global.Get<Inventory>().UnequipClothes();
                        else
                            Global.Get<Inventory>().UnequipItem();
                    }
                    else
                    {
                        var combatInfo = Global.CombatData.GetPlayerCombatInfo(item.ItemId);
                        // The item worn in the same slot is unequipped below, so its entry goes.
                        Item worn = item is Clothing ? Global.Get<Inventory>().Clothing : Global.Get<Inventory>().Equipment;
                        if (worn != null)
                            currentPlayerInfo.Remove(Global.CombatData.GetPlayerCombatInfo(worn.ItemId));
                        if (combatInfo != null)
                            currentPlayerInfo.Add(combatInfo);
                        message = !item.combatMessage.IsNullOrEmpty() ? item.combatMessage : string.Format("Equipped {0}!", item.Name);
                        // Clothing goes to the clothing slot; any other item is handled as
                        // equipment.
                        if (item is Clothing)
                            Global.Get<Inventory>().EquipClothes(item as Clothing);
                        else
                            Global.Get<Inventory>().EquipItem(item);
                    }
                    RefreshEquipment();
                    break;
            }

            // FinishUsingItem runs after the 3 s declaration.
            CombatView.ShowDeclaration(message, 3f, () => FinishUsingItem(item));
        }

        protected void FinishUsingItem(Item item)
        {
            // Items listed in the enemy's special items switch to the Special phase and the
            // special ending instead of returning to action selection.
            if (currentEnemyInfo.specialItems.Contains(item.ItemId))
            {
                currentPhase = CombatPhase.Special;
                CombatView.ShowDeclaration(currentEnemyInfo.GetSpecialMessage(), 3f, ActivateSpecial);
            }
            else
            {
                CombatView.HideDeclaration();
                SelectAction();
            }
        }

        /// <summary>
        /// Plays the flee cutscene if there is one,
        /// otherwise calls FleeCombat directly.
        /// </summary>
        protected void Flee()
        {
            if (fleeCutscene)
                fleeCutscene.Play();
            else
                FleeCombat();
        }

        /// <summary>
        /// Called when an item is selected from the once-rendered item list.
        /// Starts real-time text based attack with the item selection's action type
        /// and passes the selected item in so it can be completed upon attack finish.
        /// </summary>
        /// <param name="item">Item.</param>
        private void OnItemSelected(Item item)
        {
            // The phase stays ItemSelect here; RealTimeTextBasedActionCoroutine switches it to
            // Battling as it starts.
            StartRealTimeTextBasedAction(CombatAction.Item, item);
        }

        private void OnItemSelectCancel()
        {
            // Returns to the option menu without spending a round.
            currentPhase = CombatPhase.ActionSelect;
            CombatView.HideItemSelect();
            CombatView.StartActionSelect();
        }

        /// <summary>
        /// Counts a finished player attack; EndRealTimeAction compares this total with enemyCombo.
        /// </summary>
        private void OnPlayerAttackComplete()
        {
            playerCombo++;
            CombatView.RefreshPlayerComboLabel(string.Format(comboText, playerCombo));
        }

        private void OnEnemyAttackComplete()
        {
            enemyCombo++;
            CombatView.RefreshEnemyComboLabel(string.Format(comboText, enemyCombo));
        }

        /// <summary>
        /// CinemaDirector Callback for intro cutscene
        /// </summary>
        private void OnIntroFinished(object sender, CutsceneEventArgs e)
        {
            InitializeHealthLabels();
        }

        /// <summary>
        /// CinemaDirector Callback for victory cutscene
        /// </summary>
        private void OnVictoryFinished(object sender, CutsceneEventArgs e)
        {
            currentPhase = CombatPhase.Victory;
            EndCombat();
        }

        /// <summary>
        /// CinemaDirector Callback for player defeated cutscene
        /// </summary>
        private void OnPlayerDefeatFinished(object sender, CutsceneEventArgs e)
        {
            currentPhase = CombatPhase.Defeat;
            EndCombat();
        }

        /// <summary>
        /// CinemaDirector Callback for enemy defeated cutscene
        /// </summary>
        private void OnEnemyDefeatFinished(object sender, CutsceneEventArgs e)
        {
            // Victory goes through the victory cutscene when one is set, else straight to the
            // Victory phase and EndCombat.
            if (victoryCutscene)
                victoryCutscene.Play();
            else
                OnVictoryFinished(null, null);
        }

        /// <summary>
        /// CinemaDirector Callback for flee cutscene
        /// </summary>
        private void OnFleeFinished(object sender, CutsceneEventArgs e)
        {
            FleeCombat();
        }

        /// <summary>
        /// CinemaDirector Callback for special action cutscene
        /// </summary>
        private void OnSpecialFinished(object sender, CutsceneEventArgs e)
        {
            OnSpecialAction();
        }

        /// <summary>
        /// CinemaDirector Callback for item use cutscene
        /// </summary>
        private void OnItemUseFinished(object sender, CutsceneEventArgs e)
        {
            if (targetItem != null)
                UseItem(targetItem);
            CombatView.HideComboLabels();
        }

        /// <summary>
        /// CinemaDirector Callback for player winning the
        /// real-time text typing minigame
        /// </summary>
        private void OnPlayerWinFinished(object sender, CutsceneEventArgs e)
        {
            // An enemy at 0 HP leads to the defeat and victory cutscenes; otherwise the next
            // round's choices open.
            if (enemyHP <= 0)
            {
                // The declaration spans both cutscenes plus 2 s, e.g. 4 s and 6 s give 12 s; a
                // missing cutscene counts as 0.
                float victoryTime = (enemyDefeatedCutscene ? enemyDefeatedCutscene.Duration : 0) +
                (victoryCutscene ? victoryCutscene.Duration : 0) + 2f;
                CombatView.ShowDeclaration(currentEnemyInfo.GetVictoryMessage(), victoryTime);
                if (enemyDefeatedCutscene)
                    enemyDefeatedCutscene.Play();
                else
                    OnEnemyDefeatFinished(null, null);
            }
            else
            {
                SelectAction();
            }
            CombatView.HideComboLabels();
        }

        /// <summary>
        /// CinemaDirector Callback for enemy winning the
        /// real-time text typing minigame
        /// </summary>
        private void OnEnemyWinFinished(object sender, CutsceneEventArgs e)
        {
            // A pending item is dropped, so OnItemUseFinished will not apply it after a lost
            // round.
            if (targetItem != null)
                targetItem = null;

            if (playerHP <= 0)
            {
                // Example: a 5 s defeat cutscene keeps the message up for 7 s.
                float defeatTime = (playerDefeatedCutscene ? playerDefeatedCutscene.Duration : 0f) +
                2f;
                CombatView.ShowDeclaration(currentEnemyInfo.GetDefeatMessage(), defeatTime);
                if (playerDefeatedCutscene)
                    playerDefeatedCutscene.Play();
                else
                    OnPlayerDefeatFinished(null, null);
            }
            else
            {
                SelectAction();
            }
            CombatView.HideComboLabels();
        }

        /// <summary>
        /// Cleanups the listeners for the CombatView events.
        /// </summary>
        private void CleanupListeners()
        {
            // Undoes the three subscriptions made in Awake; both EndCombat and FleeCombat call it.
            CombatView.ActionSelected -= OnActionSelected;
            CombatView.ItemSelected -= OnItemSelected;
            CombatView.ItemSelectionCanceled -= OnItemSelectCancel;
        }

        /// <summary>
        /// Initializes the health labels by animating the player's HP
        /// from right to left and the enemy's from left to right.
        /// </summary>
        protected IEnumerator InitializeHealthCoroutine()
        {
            // Waits 1.5 s of scaled time before the labels animate in.
            float t = 0f;
            while (t < 1.5f)
            {
                t += Time.deltaTime;
                yield return null;
            }

            CombatView.InitializeHealthLabels(playerHP, currentEnemyInfo,
                HealthLabel.FillDirection.RightToLeft, HealthLabel.FillDirection.LeftToRight);
        }

        /// <summary>
        /// Coroutine that initiates the real-time text typing event(s).
        /// Spawns the AttackPatterns for the player and enemy combat prefabs
        /// and begins the real-time combat.
        /// </summary>
        /// <param name="action">Action.</param>
        protected virtual IEnumerator RealTimeTextBasedActionCoroutine(CombatAction action, Item itemToUse = null)
        {
            // Fleeing uses the shared escape pattern; other actions use the player's hand attack.
            CombatInfo playerAttackInfo = action == CombatAction.Flee ? Global.CombatData.escapeInfo : PlayerAttackInfo;
            currentPhase = CombatPhase.Battling;
            CombatView.ShowComboLabels();
            // The typing window is the combat cutscene's length minus 3 s, e.g. 13 s becomes 10 s;
            // without a cutscene it is 10 s.
            float duration = combatCutscene ? combatCutscene.Duration - 3f : 10;

            CombatView.ShowHint(playerAttackInfo.hint);
            player.Attack();
            enemy.Attack();

            if (combatCutscene)
            {
                combatCutscene.Play();
            }

            // Patterns come from the pool, parented under each side's attack area.
            playerAttackPattern = PoolManager.Request<AttackPattern>(playerAttackInfo.GetAttackPattern<AttackPattern>(), playerAttackArea);
            enemyAttackPattern = PoolManager.Request<EnemyAttackPattern>(currentEnemyInfo.GetAttackPattern<EnemyAttackPattern>(), enemyAttackArea);
            enemyAttackPattern.playerPosition = player.transform;
            // Each finished attack raises OnAttackStopped and adds to that side's combo;
            // ResetListeners below drops these handlers before the fields are cleared.
            playerAttackPattern.OnAttackStopped += OnPlayerAttackComplete;
            enemyAttackPattern.OnAttackStopped += OnEnemyAttackComplete;

            playerAttackPattern.StartAttack(playerAttackArea, currentAttackArea, playerAttackInfo.attackMessages);
            enemyAttackPattern.StartAttack(enemyAttackArea, currentAttackArea, currentEnemyInfo.attackMessages);
            // Typing counts for the whole window; StopAttack then ends both patterns.
            yield return new WaitForSeconds(duration);
            playerAttackPattern.StopAttack();
            enemyAttackPattern.StopAttack();

            // The loop exits as soon as either pattern reports Finished.
            while (!playerAttackPattern.Finished && !enemyAttackPattern.Finished)
                yield return null;

            // A side is perfect when its combo reached the pattern's total attack count, e.g. 6 of
            // 6.
            perfectPlayerCombo = playerAttackPattern.TotalAttackCount <= playerCombo;
            perfectEnemyCombo = enemyAttackPattern.TotalAttackCount <= enemyCombo;

            playerAttackPattern.ResetListeners();
            enemyAttackPattern.ResetListeners();
            // Clearing the fields stops Update from forwarding keys and ends the enemy typing
            // loop.
            playerAttackPattern = null;
            enemyAttackPattern = null;

            EndRealTimeAction(action, itemToUse);
        }

        /// <summary>
        /// Called after the real-time text typing is complete.
        /// Calculates who has won based on the combo count and plays
        /// the appropriate cutscene, where the proper effects can be triggered
        /// by animation events.
        /// </summary>
        /// <param name="action">Action.</param>
        /// <param name="item">Item.</param>
        protected virtual void EndRealTimeAction(CombatAction action, Item item)
        {
            currentPhase = CombatPhase.Battle_End;
            // Ties go to the player: equal combos count as a player win.
            bool playerWin = playerCombo >= enemyCombo;
            // The perfect flag shown is the winner's.
            CombatView.ResolveComboLabels(playerWin, playerWin ? perfectPlayerCombo : perfectEnemyCombo);
            CombatView.HideHint(2f);

            Cutscene cutscene = null;
            System.Action finishAction = null;
            switch (action)
            {
                // On a win the item cutscene plays and OnItemUseFinished applies targetItem; with
                // no cutscene, UseItem runs directly.
                case CombatAction.Item:
                    cutscene = playerWin ? itemCutscene : combatEnemyWinCutscene;
                    targetItem = item;
                    finishAction = () => UseItem(item);
                    break;
                case CombatAction.Flee:
                    cutscene = fleeCutscene;
                    // Only a successful escape shows the flee message; the flee cutscene's end or
                    // Flee then leads to FleeCombat.
                    if (playerWin)
                    {
                        CombatView.ShowDeclaration(currentEnemyInfo.GetFleeMessage(),
                            fleeCutscene ? fleeCutscene.Duration : 5f, null);
                    }
                    finishAction = Flee;
                    break;
                case CombatAction.Battle:
                    cutscene = playerWin ? combatPlayerWinCutscene : combatEnemyWinCutscene;
                    finishAction = () => OnPlayerWinFinished(null, null);
                    break;
            }

            // A lost round always plays the enemy-win cutscene, whatever the action.
            cutscene = playerWin ? cutscene : combatEnemyWinCutscene;

            // Only a won Battle deals damage: 2 for a perfect combo, else 1, capped at the enemy's
            // remaining HP, e.g. a perfect combo at 1 HP deals 1.
            if (playerWin)
            {
                if (action == CombatAction.Battle)
                {
                    int damage = perfectPlayerCombo ? 2 : 1;
                    damage = Mathf.Min(damage, enemyHP);
                    enemyHP -= damage;
                    CombatView.ChangeEnemyHealth(-damage);
                }
            }
            else
            {
                // Every lost round costs the player 1 HP, and the follow-up becomes
                // OnEnemyWinFinished whatever the action.
                playerHP -= 1;
                CombatView.ChangePlayerHealth(-1);
                finishAction = () => OnEnemyWinFinished(null, null);
            }

            // Combos reset before the follow-up runs, so the next round starts from zero.
            playerCombo = 0;
            enemyCombo = 0;
            // A cutscene takes precedence and its CutsceneFinished handler from Awake does the
            // follow-up; finishAction runs only when that cutscene is unset.
            if (cutscene != null)
                cutscene.Play();
            else if (finishAction != null)
                finishAction();
        }

        /// <summary>
        /// Coroutine that calculates whether or not the enemy should
        /// get an attack in, based on the enemy's speed and current
        /// combatAttackPattern. Triggered after the real-time text typing initiates.
        /// </summary>
        protected virtual IEnumerator EnemyTypeAttacksCoroutine()
        {
            // Simulates the enemy typing one keystroke per wait; the loop stops once the phase
            // leaves Battling or the pattern field is cleared.
            while (currentPhase == CombatPhase.Battling && enemyAttackPattern != null)
            {
                // The wait is the inverse of a random letters-per-second rate, scaled up on Sierra
                // difficulty, e.g. 4 letters per second with a 1.5 multiplier gives 1/6 s.
                float timeBetweenHits = 1f / (UnityEngine.Random.Range(currentEnemyInfo.minLettersPerSecond, currentEnemyInfo.maxLettersPerSecond) * (
                                             Session.Difficulty == GameDifficulty.Sierra ? currentEnemyInfo.sierraLpsMultiplier : 1));
                while (timeBetweenHits > 0)
                {
                    timeBetweenHits -= Time.deltaTime;
                    yield return null;
                }

                // With probability errorChance the enemy submits "1" in place of the expected
                // letter.
                float errorThreshold = UnityEngine.Random.value;
                if (errorThreshold < currentEnemyInfo.errorChance)
                {
                    // The pattern is checked again after the wait, since the round may have ended
                    // meanwhile.
                    if (enemyAttackPattern != null && enemyAttackPattern.TargettedAttack != null)
                        enemyAttackPattern.CheckInput("1");
                }
                else
                {
                    if (enemyAttackPattern != null && enemyAttackPattern.TargettedAttack != null)
                        enemyAttackPattern.CheckInput(enemyAttackPattern.TargettedAttack.GetExpectedLetter());
                }
            }
        }

        /// <summary>
        /// Routes each assigned cutscene's end to its handler; unassigned cutscenes are bypassed by
        /// direct calls where they would play.
        /// </summary>
        protected virtual void Awake()
        {
            if (introCutscene)
                introCutscene.CutsceneFinished += OnIntroFinished;

            if (victoryCutscene)
                victoryCutscene.CutsceneFinished += OnVictoryFinished;

            if (playerDefeatedCutscene)
                playerDefeatedCutscene.CutsceneFinished += OnPlayerDefeatFinished;

            if (enemyDefeatedCutscene)
                enemyDefeatedCutscene.CutsceneFinished += OnEnemyDefeatFinished;

            if (itemCutscene)
                itemCutscene.CutsceneFinished += OnItemUseFinished;

            if (fleeCutscene)
                fleeCutscene.CutsceneFinished += OnFleeFinished;

            if (specialCutscene)
                specialCutscene.CutsceneFinished += OnSpecialFinished;

            if (combatPlayerWinCutscene)
                combatPlayerWinCutscene.CutsceneFinished += OnPlayerWinFinished;

            if (combatEnemyWinCutscene)
                combatEnemyWinCutscene.CutsceneFinished += OnEnemyWinFinished;

            // These view subscriptions are removed in CleanupListeners when combat ends.
            CombatView.ActionSelected += OnActionSelected;
            CombatView.ItemSelected += OnItemSelected;
            CombatView.ItemSelectionCanceled += OnItemSelectCancel;
        }

        protected virtual void Update()
        {
            // Every character typed in the frame is checked, in order.
            if (playerAttackPattern != null)
            {
                // Keys are ignored outside a round, when playerAttackPattern is null.
                if (Input.anyKeyDown)
                    foreach (char letter in Input.inputString)
                        playerAttackPattern.CheckInput(letter.ToString());
            }
        }
    }
}
