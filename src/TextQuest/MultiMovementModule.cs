/*
 * Movement module that needs every entry in multiListeners to pass before it moves to the end
 * point, and otherwise moves back to the start. Start and OnDataUpdated check the list in order
 * and stop at the first failing check. Both then start a move over the full duration, so
 * moveOnStart is not consulted. Neither override calls its base method, so the inherited listeners
 * array is not evaluated here.
 */
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
    /// <summary>
    /// MovementTransform that waits for all listed data checks to be true in order for it to move to the end point.
    /// </summary>
    public class MultiMovementModule : MovementModule {
        [System.Serializable]
        public class MultiMovementInfo {
            [Tooltip("The Session data id to listen for.")]
            public DataId dataId;
            [Tooltip("The minimum number value that must be set for the listener to activate. Not required for bool checks.")]
            public float numberMinValue;
            [Tooltip("An override object to listen to if the owning actor is not the target.")]
            public InteractiveObject overrideTarget;
            [Tooltip("Type of value the listener will look for.")]
            public ModuleVarListenType type = ModuleVarListenType.Bool;
        }

        /// <summary>
        /// An empty array never sets reverse, so every move goes forward.
        /// </summary>
        public MultiMovementInfo[] multiListeners = new MultiMovementInfo[0];

        #region Functions

        /// <summary>
        /// Moves forward only when no listener fails; a failing check reverses the move. A move
        /// always starts, even when no listener matches the verb.
        /// </summary>
        protected override void OnDataUpdated(InteractiveObject io, Verb verb) {
            // Verbs without an output id are ignored.
            if (verb.outputId == DataId.None || verb.outputId == null) return;
            bool reverse = false;
            for (int i = 0; i < multiListeners.Length; i++) {
                if (reverse) break;
                // Each case sets reverse to whether its check fails. Example: a Bool check reading
                // true leaves reverse false, while an Int check with minimum 2 reading 1 sets it
                // true and the loop stops.
                switch (multiListeners[i].type) {
                    case ModuleVarListenType.Bool:
                        reverse = !Session.GetBool(multiListeners[i].dataId.name);
                        break;
                    case ModuleVarListenType.Bool_Inverted:
                        reverse = Session.GetBool(multiListeners[i].dataId.name);
                        break;
                    case ModuleVarListenType.Int:
                        // ToInt converts the float minimum before the comparison; the session
                        // value must be at least that value to pass.
                        reverse = Session.GetInt(multiListeners[i].dataId.name) < multiListeners[i].numberMinValue.ToInt();
                        break;
                    case ModuleVarListenType.Float:
                        reverse = Session.GetFloat(multiListeners[i].dataId.name) < multiListeners[i].numberMinValue;
                        break;
                }
            }
            // Both directions use the full duration, so the audio uses reverseClip when any check
            // fails.
            StartCoroutine(MoveCoroutine(duration, reverse));
        }

        #endregion

        #region Unity Functions

        protected override void Start() {
            bool reverse = false;
            for (int i = 0; i < multiListeners.Length; i++) {
                // Same target rule as the base Start: the override target if one is set, otherwise
                // the owner.
                InteractiveObject listened = multiListeners[i].overrideTarget != null ? multiListeners[i].overrideTarget : Owner as InteractiveObject;
                if (listened != null && !targets.Contains(listened))
                    targets.Add(listened);
                // Targets are still collected after a failure; only evaluation is skipped.
                if (reverse) continue;
                switch (multiListeners[i].type) {
                    case ModuleVarListenType.Bool:
                        reverse = !Session.GetBool(multiListeners[i].dataId.name);
                        break;
                    case ModuleVarListenType.Bool_Inverted:
                        reverse = Session.GetBool(multiListeners[i].dataId.name);
                        break;
                    case ModuleVarListenType.Int:
                        reverse = Session.GetInt(multiListeners[i].dataId.name) < multiListeners[i].numberMinValue.ToInt();
                        break;
                    case ModuleVarListenType.Float:
                        reverse = Session.GetFloat(multiListeners[i].dataId.name) < multiListeners[i].numberMinValue;
                        break;
                }
            }
            foreach (InteractiveObject target in targets) {
                target.VerbSuccess += OnDataUpdated;
            }
            // A move starts here even when a check fails; in that case it runs from the end point
            // back to the start.
            StartCoroutine(MoveCoroutine(duration, reverse));
        }

        #endregion
    }
}
