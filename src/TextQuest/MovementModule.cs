/*
 * Actor module that moves its owner between two transforms when Session values meet a listener's
 * condition. At Start each listener whose condition already holds starts a move: a gradual one if
 * moveOnStart is set, otherwise a snap. OnDataUpdated is then subscribed to VerbSuccess on the
 * owner or the override targets. On a verb success whose output id matches a listener's data id
 * name and whose condition holds, a move runs over the full duration in that listener's direction.
 * MoveCoroutine drives the position along moveCurve and records progress in currentState.
 */
using System.Collections;
using FendaTo.Common;
using UnityEngine;
using System.Collections.Generic;

namespace FendaTo.TextQuest {
    public class MovementModule : ActorModule {
        [System.Serializable]
        public class MovementInfo {
            [Tooltip("The Session data id to listen for.")]
            public DataId dataId;
            [Tooltip("The minimum number value that must be set for the listener to activate. Not required for bool checks.")]
            public float numberMinValue;
            [Tooltip("An override object to listen to if the owning actor is not the target.")]
            public InteractiveObject overrideTarget;
            [Tooltip("Type of value the listener will look for.")]
            public ModuleVarListenType type = ModuleVarListenType.Bool;
            [Tooltip("Direction to move in.\nForwards: Start to End\nBackwards: End to Start")]
            public MoveDirection moveDirection = MoveDirection.Forwards;
        }

        public enum MoveDirection : byte {
            Forwards = 5, 
            Backwards = 10,
        }

        public enum MoveState : byte {
            AtStart = 5, 
            AtEnd = 10, 
            Moving = 15
        }

        [Tooltip("Point movement starts from.")]
        public Transform startPoint;
        [Tooltip("Target point to move to.")]
        public Transform endPoint;
        [Tooltip("How long moving takes.")]
        public float duration = 3f;
        /// <summary>
        /// Maps normalized time from 0 to 1 onto the interpolation factor. The default curve is
        /// linear, and Vector3.Lerp clamps the factor to 0..1, so curve values outside that range
        /// stop at the end points.
        /// </summary>
        public AnimationCurve moveCurve = new AnimationCurve(new[] {new Keyframe(0, 0), new Keyframe(1, 1)});
        [Tooltip("Should the object move gradually on Start. If not, the object will snap to desired position.")]
        public bool moveOnStart;
        [Tooltip("Audio clip to play when moving from start to end.")]
        public AudioClip forwardClip;
        [Tooltip("Audio clip to play when moving from end to start.")]
        public AudioClip reverseClip;

        public MovementInfo[] listeners = new MovementInfo[0];

        public MoveState CurrentState {
            get { return currentState; }
        }

        /// <summary>
        /// Protected so subclasses and MoveCoroutine share it: it is Moving while a move runs, then
        /// AtStart or AtEnd when the move finishes.
        /// </summary>
        protected MoveState currentState = MoveState.AtStart;

        private AudioSource cachedAudio;

        protected List<InteractiveObject> targets = new List<InteractiveObject>();

        #region Properties

        private AudioSource CachedAudio {
            // Unity's null check on the cached component retries GetComponent on every access
            // while no AudioSource is attached.
            get { return cachedAudio ? cachedAudio : (cachedAudio = GetComponent<AudioSource>()); }
        }

        #endregion

        #region Functions

        protected virtual void OnDataUpdated(InteractiveObject io, Verb verb) {
            if (verb.outputId == DataId.None || verb.outputId == null) return;
            string dataName = verb.outputId.name;
            // Each matching listener whose condition holds starts its own move; a failing
            // condition starts nothing, so the object does not move back.
            for (int i = 0; i < listeners.Length; i++) {
                if (listeners[i].dataId.name == dataName) {
                    switch (listeners[i].type) {
                        case ModuleVarListenType.Bool:
                            if (Session.GetBool(listeners[i].dataId.name))
                                StartCoroutine(MoveCoroutine(duration, listeners[i].moveDirection == MoveDirection.Backwards));
                            break;
                        case ModuleVarListenType.Bool_Inverted:
                            if (!Session.GetBool(listeners[i].dataId.name))
                                StartCoroutine(MoveCoroutine(duration, listeners[i].moveDirection == MoveDirection.Backwards));
                            break;
                        case ModuleVarListenType.Int:
                            if (Session.GetInt(listeners[i].dataId.name) >= listeners[i].numberMinValue.ToInt())
                                StartCoroutine(MoveCoroutine(duration, listeners[i].moveDirection == MoveDirection.Backwards));
                            break;
                        case ModuleVarListenType.Float:
                            if (Session.GetFloat(listeners[i].dataId.name) >= listeners[i].numberMinValue)
                                StartCoroutine(MoveCoroutine(duration, listeners[i].moveDirection == MoveDirection.Backwards));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The duration parameter hides the field, so Start can pass 0 to snap. Each move begins at
        /// the chosen start transform as weighted by the curve at 0, not at the owner's current
        /// position, and a new move is started without stopping one already running.
        /// </summary>
        protected IEnumerator MoveCoroutine(float duration, bool reverse) {
            float t = 0;
            Transform start = reverse ? endPoint : startPoint;
            Transform end = reverse ? startPoint : endPoint;
            currentState = MoveState.Moving;
            // Audio plays only for gradual moves, so a snap with duration 0 is silent.
            if (CachedAudio != null && duration > 0) {
                CachedAudio.clip = reverse ? reverseClip : forwardClip;
                if (CachedAudio.clip != null)
                    CachedAudio.Play();
            }
            while (t < 1) {
                Owner.transform.position = Vector3.Lerp(start.position, end.position, moveCurve.Evaluate(t));
                // With duration 3 and a 1/60 s frame, t grows by about 0.0056 per frame, so the
                // move takes about 180 frames. With duration 0, a positive deltaTime divided by
                // zero is infinity, so the loop ends after one frame.
                t += Time.deltaTime / duration;
                yield return null;
            }
            // Sets the exact end value, since t usually overshoots 1 on the last step.
            Owner.transform.position = Vector3.Lerp(start.position, end.position, moveCurve.Evaluate(1));
            currentState = reverse ? MoveState.AtStart : MoveState.AtEnd;
        }

        #endregion

        #region Unity Functions

        protected virtual void Start() {
            for (int i = 0; i < listeners.Length; i++) {
                // A listener without an override target listens to the owner.
                InteractiveObject listened = listeners[i].overrideTarget != null ? listeners[i].overrideTarget : Owner as InteractiveObject;
                // Each object is added once, so its handler is subscribed once even when several
                // listeners share it.
                if (listened != null && !targets.Contains(listened))
                    targets.Add(listened);
                switch (listeners[i].type) {
                    case ModuleVarListenType.Bool:
                        if (Session.GetBool(listeners[i].dataId.name))
                            StartCoroutine(MoveCoroutine(moveOnStart ? duration : 0, listeners[i].moveDirection == MoveDirection.Backwards));
                        break;
                    case ModuleVarListenType.Bool_Inverted:
                        if (!Session.GetBool(listeners[i].dataId.name))
                            StartCoroutine(MoveCoroutine(moveOnStart ? duration : 0, listeners[i].moveDirection == MoveDirection.Backwards));
                        break;
                    case ModuleVarListenType.Int:
                        if (Session.GetInt(listeners[i].dataId.name) >= listeners[i].numberMinValue.ToInt())
                            StartCoroutine(MoveCoroutine(moveOnStart ? duration : 0, listeners[i].moveDirection == MoveDirection.Backwards));
                        break;
                    case ModuleVarListenType.Float:
                        if (Session.GetFloat(listeners[i].dataId.name) >= listeners[i].numberMinValue)
                            StartCoroutine(MoveCoroutine(moveOnStart ? duration : 0, listeners[i].moveDirection == MoveDirection.Backwards));
                        break;
                }
            }
            foreach (InteractiveObject target in targets) {
                target.VerbSuccess += OnDataUpdated;
            }
        }

        #endregion
    }
}
