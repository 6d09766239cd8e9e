/*
 * Animation listener for Switch objects. It keys updates on the switch's own id instead of the
 * verb's output id, so any successful verb on a subscribed switch reads the session again and
 * resets the parameters of listeners whose data id name matches that switch id. Unlike the base
 * handler, it does not check the verb's output id at all.
 */
using FendaTo.Common;

namespace FendaTo.TextQuest {
    /// <summary>
    /// Special Animation module for Switch components. Listens for changes made to the switches values to adjust the animation.
    /// </summary>
    public class SwitchAnimationModule : ListeningAnimationModule {
        #region Functions

        protected override void OnDataUpdated(InteractiveObject io, Verb verb) {
            // Every subscribed object must be a Switch: the as-cast yields null for anything else,
            // and reading switchId then throws.
            string switchId = (io as Switch).switchId.name;
            foreach (AnimListener listener in listeners) {
                if (listener.dataId.name == switchId) {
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
    }
}
