/*
 * Animation module that mirrors Session values into animation parameters. Each AnimListener ties a
 * data id to an animation id and a value kind. At Start every listener's parameter is set from the
 * current session, and then OnDataUpdated is subscribed to VerbSuccess on the owner and on every
 * distinct override target. When a verb succeeds with an output id, each listener whose data id
 * name matches reads the session again and sets its parameter again.
 */
using System.Collections.Generic;
using FendaTo.Common;
using UnityEngine;

namespace FendaTo.TextQuest {
    public class ListeningAnimationModule : AnimationModule {
        [System.Serializable]
        public class AnimListener {
            [Tooltip("The Session data id to listen for.")]
            public DataId dataId;
            [Tooltip("An override object to listen to if the owning actor is not the target.")]
            public InteractiveObject overrideTarget;
            [Tooltip("Type of value the listener will look for.")]
            public ModuleVarListenType type = ModuleVarListenType.Bool;
            [Tooltip("The animation id to adjust")]
            public string animId = string.Empty;
            [Tooltip("Evaluate other listeners only if the data id matches the desired value.")]
            public EvaluationType evaluateOthersAfter = EvaluationType.Do_Not_Evaluate;
        }

        public enum EvaluationType {
            Do_Not_Evaluate = 1, 
            True = 5, 
            False = 10,
        }

        /// <summary>
        /// Evaluated in list order; several listeners may name the same data id, and each of them
        /// is applied.
        /// </summary>
        public List<AnimListener> listeners = new List<AnimListener>();

        /// <summary>
        /// Built in Start with the owner first and then the override targets not already present,
        /// so each object is subscribed once.
        /// </summary>
        private List<InteractiveObject> targets = new List<InteractiveObject>();

        #region Override Functions

        public override void Activate(bool reset = false, Actor forcedOwner = null) {
            base.Activate(reset, forcedOwner);
        }

        #endregion

        #region Functions

        protected virtual void OnDataUpdated(InteractiveObject io, Verb verb) {
            // Verbs with no output id change no listened data, so they are ignored.
            if(verb.outputId == DataId.None || verb.outputId == null) return;
            string dataName = verb.outputId.name;
            foreach (AnimListener listener in listeners) {
                // Matching is by name only and the io argument is not checked, so a listener
                // reacts to a success from any subscribed target, not only its own override
                // target.
                if (listener.dataId.name == dataName) {
                    switch (listener.type) {
                        case ModuleVarListenType.Bool:
                            if (listener.dataId != DataId.None)
                                SetBool(listener.animId, Session.GetBool(listener.dataId.name));
                            break;
                        // Bool_Inverted sets the parameter to the negation; for example, a session
                        // value of true gives false.
                        case ModuleVarListenType.Bool_Inverted:
                            if (listener.dataId != DataId.None)
                                SetBool(listener.animId, !Session.GetBool(listener.dataId.name));
                            break;
                        case ModuleVarListenType.Int:
                            if (listener.dataId != DataId.None)
                                SetInt(listener.animId, Session.GetInt(listener.dataId.name));
                            break;
                        case ModuleVarListenType.Float:
                            if (listener.dataId != DataId.None)
                                SetFloat(listener.animId, Session.GetFloat(listener.dataId.name));
                            break;
                    }
                }
            }
        }

        #endregion

        #region Unity Functions

        void Start() {
            // The owner is cast to InteractiveObject and always added first, before any override
            // targets.
            targets.Add(Owner as InteractiveObject);
            foreach (AnimListener listener in listeners) {
                if (listener.overrideTarget != null && !targets.Contains(listener.overrideTarget))
                    targets.Add(listener.overrideTarget);
                switch (listener.type) {
                    case ModuleVarListenType.Bool:
                        if (listener.dataId != DataId.None)
                            SetBool(listener.animId, Session.GetBool(listener.dataId.name));
                        break;
                    case ModuleVarListenType.Bool_Inverted:
                        if (listener.dataId != DataId.None)
                            SetBool(listener.animId, !Session.GetBool(listener.dataId.name));
                        break;
                    case ModuleVarListenType.Int:
                        if (listener.dataId != DataId.None) SetInt(listener.animId, Session.GetInt(listener.dataId.name));
                        break;
                    case ModuleVarListenType.Float:
                        if (listener.dataId != DataId.None)
                            SetFloat(listener.animId, Session.GetFloat(listener.dataId.name));
                        break;
                }
            }
            // Subscribing after the initial sync means the first value comes from the session
            // state read here, and later values come from verb successes.
            foreach (InteractiveObject target in targets) {
                target.VerbSuccess += OnDataUpdated;
            }
        }

        #endregion
    }
}
