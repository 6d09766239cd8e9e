/*
 * A prioritised piece of session info text that applies only when every one of its criteria holds;
 * per its tooltip, the valid entry with the highest priority is the one used.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest {
    [System.Serializable]
    public class CombatSessionInfo {
        [Tooltip("If multiple infos evaluate to true, the one with the highest priority will be used.")]
        public int priority;
        public List<DataIdValue> criteria = new List<DataIdValue>();
        public string info = string.Empty;

        public CombatSessionInfo(string info = "", int priority = 0, params DataIdValue[] criteria) {
            this.info = info;
            this.priority = priority;
            // Criteria are appended to the list created by the field initializer.
            foreach (DataIdValue item in criteria) {
                this.criteria.Add(item);
            }
        }

        public bool IsValid {
            get {
                // An empty criteria list counts as valid.
                foreach (DataIdValue item in criteria) {
                    if (!item.IsValid) {
                        return false;
                    }
                }
                return true;
            }
        }
    }
}
