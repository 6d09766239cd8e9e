/*
 * Holds an enemy's combat data loaded from JSON: typing speed range, error chance, useful items
 * and its name and battle messages. Every name and message list holds a pair of CombatSessionInfo
 * entries conditioned on the nameKnownId data value, one for when it is false and one for when it
 * is true. At runtime the getters keep the entries whose IsValid holds and return text from the
 * lowest priority, with the OBJECTNAME placeholder replaced by the colored title. HealthPoints is
 * derived from the length of the valid name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest
{
    [Serializable]
    public class EnemyCombatInfo : CombatInfo
    {
        public Color enemyColor = Color.white;

        public float minLettersPerSecond = 1f;
        public float maxLettersPerSecond = 3f;
        public float sierraLpsMultiplier = 1f;
        public float errorChance = 0.25f;
        /// <summary>
        /// Index 0 is the name shown while the nameKnownId value is false, and index 1 the name
        /// shown once it is true; FromJson builds both.
        /// </summary>
        public List<CombatSessionInfo> titleName = new List<CombatSessionInfo>();
        public EnemyId enemyId;
        public GameObject enemyPrefab;
        public DataId nameKnownId;
        public List<ItemId> effectiveItems;
        public List<ItemId> specialItems;
        public List<CombatSessionInfo> battleStartMessages;
        public List<CombatSessionInfo> victoryMessages;
        public List<CombatSessionInfo> specialMessages;
        public List<CombatSessionInfo> defeatMessages;
        public List<CombatSessionInfo> fleeMessages;

        public string GetBattleStartMessage()
        {
            return GetMessage(battleStartMessages);
        }

        public string GetVictoryMessage()
        {
            return GetMessage(victoryMessages);
        }

        public string GetSpecialMessage()
        {
            return GetMessage(specialMessages);
        }

        public string GetDefeatMessage()
        {
            return GetMessage(defeatMessages);
        }

        public string GetFleeMessage()
        {
            return GetMessage(fleeMessages);
        }

        public string TitleName
        {
            get
            {
                // Wraps the first valid name in a rich-text color tag built from enemyColor.
                return "<color=#" + ColorExtensions.ColorToHex(enemyColor) + ">" + titleName.FirstOrDefault(tn => tn.IsValid).info + "</color>";
            }
        }
        public string HealthName
        {
            get
            {
                // Uppercased first valid name; this string also sets the health total below.
                return titleName.FirstOrDefault(hl => hl.IsValid).info.ToUpper();
            }
        }
        public int HealthPoints
        {
            get
            {
                // One point per character of the uppercased name, spaces included: a valid name of
                // "Wolf" gives "WOLF" and 4 points.
                return HealthName.Length;
            }
        }

        private const string NAME = "NAME";
        private const string NAME_KNOWN = "NAME_KNOWN";
        private const string MIN_SPEED = "MIN_SPEED";
        private const string MAX_SPEED = "MAX_SPEED";
        private const string ERROR_CHANCE = "ERROR_CHANCE";
        private const string SIERRA_MULTIPLIER = "SIERRA_MULT";
        private const string ITEMS = "EFFECTIVE_ITEMS";
        private const string SPECIAL_ITEMS = "SPECIAL_ITEMS";
        private const string NAME_KNOWN_ID = "NAME_DATA_ID";
        private const string START = "START";
        private const string VICTORY = "VICTORY";
        private const string SPECIAL = "SPECIAL";
        private const string DEFEAT = "DEFEAT";
        private const string FLEE = "FLEE";
        /// <summary>
        /// Appended to each message key to read the variant used once the name is known, for
        /// example "VICTORY" and "VICTORY_NAME".
        /// </summary>
        private const string NAME_SUFFIX = "_NAME";
        /// <summary>
        /// Placeholder in message text that GetMessage replaces with TitleName.
        /// </summary>
        private const string OBJECTNAME = "OBJECTNAME";
        public EnemyCombatInfo(JsonObject json = null) : base(json)
        {
            id = json.GetStringValue("ID");
            // The "ID" string is turned into an EnemyId by the ToEnum extension.
            enemyId = id.ToEnum<EnemyId>();
        }
        public override void FromJson(JsonObject json)
        {
            base.FromJson(json);

            // Item lists are rebuilt on every load, while the message lists below are created only
            // when null, so any entries past the second survive a reload.
            effectiveItems = new List<ItemId>();
            specialItems = new List<ItemId>();

            if (battleStartMessages == null) { battleStartMessages = new List<CombatSessionInfo>(); }
            if (victoryMessages == null) { victoryMessages = new List<CombatSessionInfo>(); }
            if (specialMessages == null) { specialMessages = new List<CombatSessionInfo>(); }
            if (defeatMessages == null) { defeatMessages = new List<CombatSessionInfo>(); }
            if (fleeMessages == null) { fleeMessages = new List<CombatSessionInfo>(); }

            var effectiveItemsJson = json.GetArray(ITEMS);
            var specialItemsJson = json.GetArray(SPECIAL_ITEMS);
            var nameString = json.GetStringValue(NAME);
            var nameKnownString = json.GetStringValue(NAME_KNOWN);
            var startString = json.GetStringValue(START);
            var startListenNameString = json.GetStringValue(START + NAME_SUFFIX);
            var victoryString = json.GetStringValue(VICTORY);
            var victoryListenNameString = json.GetStringValue(VICTORY + NAME_SUFFIX);
            var specialString = json.GetStringValue(SPECIAL);
            var specialListenNameString = json.GetStringValue(SPECIAL + NAME_SUFFIX);
            var defeatString = json.GetStringValue(DEFEAT);
            var defeatListenNameString = json.GetStringValue(DEFEAT + NAME_SUFFIX);
            var fleeString = json.GetStringValue(FLEE);
            var fleeListenNameString = json.GetStringValue(FLEE + NAME_SUFFIX);

            minLettersPerSecond = json.GetFloatValue(MIN_SPEED);
            maxLettersPerSecond = json.GetFloatValue(MAX_SPEED);
            sierraLpsMultiplier = json.GetFloatValue(SIERRA_MULTIPLIER);
            errorChance = json.GetFloatValue(ERROR_CHANCE);
            // This data id decides, for every pair built below, whether the unknown-name or
            // known-name entry is valid.
            nameKnownId = CollectionManager.Find<DataId>(json.GetStringValue(NAME_KNOWN_ID));

            // An empty list gets the unknown/known pair appended; a filled list has its first two
            // slots overwritten with the same pair.
            if (titleName.Count <= 0)
            {
                titleName.Add(new CombatSessionInfo(nameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                titleName.Add(new CombatSessionInfo(nameKnownString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
            else
            {
                titleName[0] = new CombatSessionInfo(nameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) });
                titleName[1] = new CombatSessionInfo(nameKnownString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) });
            }

            foreach (var item in effectiveItemsJson.RawStringValues)
            {
                // Names that resolve to ItemId.None are skipped, so unknown item strings in the
                // JSON are left out.
                if (CollectionManager.Find<ItemId>(item) != ItemId.None)
                {
                    effectiveItems.Add(CollectionManager.Find<ItemId>(item));
                }
            }
            foreach (var item in specialItemsJson.RawStringValues)
            {
                if (CollectionManager.Find<ItemId>(item) != ItemId.None)
                {
                    specialItems.Add(CollectionManager.Find<ItemId>(item));
                }
            }

            // Each message pair uses the base key for the name-unknown case and the key plus
            // "_NAME" for the name-known case.
            if (battleStartMessages.Count <= 0)
            {
                battleStartMessages.Add(new CombatSessionInfo(startString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                battleStartMessages.Add(new CombatSessionInfo(startListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
            else
            {
                battleStartMessages[0] = (new CombatSessionInfo(startString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                battleStartMessages[1] = (new CombatSessionInfo(startListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }

            if (victoryMessages.Count <= 0)
            {
                victoryMessages.Add(new CombatSessionInfo(victoryString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                victoryMessages.Add(new CombatSessionInfo(victoryListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
            else
            {
                victoryMessages[0] = (new CombatSessionInfo(victoryString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                victoryMessages[1] = (new CombatSessionInfo(victoryListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }

            if (specialMessages.Count <= 0)
            {
                specialMessages.Add(new CombatSessionInfo(specialString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                specialMessages.Add(new CombatSessionInfo(specialListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
            else
            {
                specialMessages[0] = (new CombatSessionInfo(specialString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                specialMessages[1] = (new CombatSessionInfo(specialListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }

            if (defeatMessages.Count <= 0)
            {
                defeatMessages.Add(new CombatSessionInfo(defeatString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                defeatMessages.Add(new CombatSessionInfo(defeatListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
            else
            {
                defeatMessages[0] = (new CombatSessionInfo(defeatString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                defeatMessages[1] = (new CombatSessionInfo(defeatListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }

            if (fleeMessages.Count <= 0)
            {
                fleeMessages.Add(new CombatSessionInfo(fleeString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                fleeMessages.Add(new CombatSessionInfo(fleeListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
            else
            {
                fleeMessages[0] = (new CombatSessionInfo(fleeString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, false) }));
                fleeMessages[1] = (new CombatSessionInfo(fleeListenNameString, 0, new DataIdValue[] { new DataIdValue(nameKnownId, SessionInfoType.VALUE, HintNumberOperators.EQUAL, true) }));
            }
        }
        private string GetMessage(List<CombatSessionInfo> messagesInfo)
        {
            var value = string.Empty;
            // Keeps only entries whose conditions hold; with the pairs built in FromJson, usually
            // one of each pair passes.
            var messages = messagesInfo.FindAll(m => m.IsValid);

            if (messages.Count == 1)
            {
                value = messages[0].info;
            }
            else
            {
                // Several valid entries are ordered by ascending priority and the lowest wins. The
                // entries built in FromJson all have priority 0, so among equal priorities the
                // winner depends on the sort.
                messages.Sort((a, b) => a.priority.CompareTo(b.priority));
                value = messages[0].info;
            }

            // For example, "OBJECTNAME attacks!" becomes the colored enemy title followed by "
            // attacks!".
            return value.Replace(OBJECTNAME, TitleName);
        }
    }
}
