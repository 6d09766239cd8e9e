/*
 * Merges combat data from a JSON TextAsset into lists kept in the inspector and looks entries up
 * by id. Refresh reads a Flee object into escapeInfo, and Items and Enemies arrays into playerInfo
 * and enemyInfo. Entries whose id already exists are refilled through FromJson, new ids are
 * appended, and entries absent from the JSON stay. The getters only search these lists, so Refresh
 * has to run before them when the JSON changes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest {
    public class CombatInfoCollection : ScriptableObject {
        private const string SECTION_FLEE = "Flee";
        private const string SECTION_ITEMS = "Items";
        private const string SECTION_ENEMIES = "Enemies";

        public TextAsset info;
        public CombatInfo escapeInfo;
        public List<PlayerCombatInfo> playerInfo;
        public List<EnemyCombatInfo> enemyInfo;

        [ContextMenu("Refresh")]
        public void Refresh() {
            if (info != null) {
                JsonObject json = JsonParser.Parse(info.text);
                JsonObject fleeInfo = json.GetObject(SECTION_FLEE);
                JsonArray items = json.GetArray(SECTION_ITEMS);
                JsonArray enemies = json.GetArray(SECTION_ENEMIES);

                // Updated in place like the other entries, so its attack patterns are kept.
                if (this.escapeInfo == null) {
                    this.escapeInfo = new CombatInfo();
                }
                this.escapeInfo.FromJson(fleeInfo);
                this.escapeInfo.id = SECTION_FLEE;

                foreach (JsonObject item in items.ObjectValues) {
                    // Built from the JSON only to learn its itemId; on a match the existing entry
                    // is refilled instead, so its inspector-only fields stay.
                    PlayerCombatInfo newInfo = new PlayerCombatInfo(item);
                    PlayerCombatInfo existingInfo = playerInfo.FirstOrDefault((PlayerCombatInfo pi) => {
                        return pi.itemId == newInfo.itemId;
                    });
                    if (existingInfo != null) {
                        existingInfo.FromJson(item);
                    } else {
                        playerInfo.Add(newInfo);
                    }
                }

                foreach (JsonObject item in enemies.ObjectValues) {
                    EnemyCombatInfo newInfo = new EnemyCombatInfo(item);
                    EnemyCombatInfo existingInfo = enemyInfo.FirstOrDefault((EnemyCombatInfo ei) => {
                        return ei.enemyId == newInfo.enemyId;
                    });
                    if (existingInfo != null) {
                        existingInfo.FromJson(item);
                    } else {
                        enemyInfo.Add(newInfo);
                    }
                }
            }
        }

        [ContextMenu("Clear")]
        public void Clear() {
            // Leaves escapeInfo untouched.
            playerInfo.Clear();
            enemyInfo.Clear();
        }

        public PlayerCombatInfo GetPlayerCombatInfo(ItemId equippedId) {
            PlayerCombatInfo info = playerInfo.FirstOrDefault((PlayerCombatInfo pi) => {
                return pi.itemId == equippedId;
            });
            // An item with no entry falls back to the Hands entry; the result is null if that is
            // missing too.
            if (info == null) {
                info = playerInfo.FirstOrDefault((PlayerCombatInfo pi) => {
                    return pi.itemId == ItemId.Hands;
                });
            }
            return info;
        }

        public EnemyCombatInfo GetEnemyCombatInfo(EnemyId id) {
            // Returns null when no entry matches.
            return enemyInfo.FirstOrDefault((EnemyCombatInfo ci) => {
                return ci.enemyId == id;
            });
        }
    }
}
