/*
 * Configures an interactive object at Start from one of two JSON text assets, chosen by the
 * session difficulty. When both override objects are set, the one for the current difficulty is
 * enabled, has its modules activated and is configured. Otherwise the InteractiveObject on this
 * GameObject is configured.
 */
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
    public class DifficultyObject : MonoBehaviour {
        public TextAsset normalInfo;
        public TextAsset sierraInfo;

        public InteractiveObject overrideNormalObject;
        public InteractiveObject overrideSierraObject;

        InteractiveObject cachedObject;

        InteractiveObject CachedObject {
            get {
                if (cachedObject == null) {
                    if (overrideNormalObject && overrideSierraObject) {
                        cachedObject = Session.Difficulty == GameDifficulty.Sierra ? overrideSierraObject : overrideNormalObject;
                        cachedObject.enabled = true;
                        cachedObject.ActivateModules(true);
                    }
                }

                // The object is resolved once and cached, so later reads return the same instance.
                return cachedObject ? cachedObject : cachedObject = GetComponent<InteractiveObject>();
            }
        }

        void Start() {
            if (Session.Difficulty == GameDifficulty.Sierra) {
                CachedObject.FromJson(JsonParser.Parse(sierraInfo.text));
            } else {
                CachedObject.FromJson(JsonParser.Parse(normalInfo.text));
            }
        }
    }
}
