/*
 * Switches the inherited trigger collider on or off from one session boolean, so the light/dark
 * zone only acts while the stored flag allows it. Start subscribes to Session.BoolUpdated and
 * applies the current stored value at once, and OnDestroy unsubscribes.
 */
using UnityEngine;
using FendaTo.Common;
using FendaTo.Common.Collections;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// The ContexturalLightDarkZone class is a LightDarkTriggerZone whose trigger
	/// is enabled or disabled according to a session value.
	/// </summary>
    public class ContexturalLightDarkZone : LightDarkTriggerZone
    {
        [Tooltip("The zone will be enabled if the data value is true.")]
        public bool enableIfTrue = false;
        public DataId dataId = DataId.None;

        /// <summary>
        /// The collider ends up enabled exactly when value equals enableIfTrue. For example,
        /// enableIfTrue false with value true disables the zone. Updates for any other id are
        /// ignored.
        /// </summary>
        private void OnTargetUpdated(string id, bool value)
        {
            if (id == dataId.name)
            {
                if (value)
                {
                    CachedCollider.enabled = enableIfTrue ? true : false;
                }
                else
                {
                    CachedCollider.enabled = enableIfTrue ? false : true;
                }
            }
        }

        void OnDestroy()
        {
            Session.BoolUpdated -= OnTargetUpdated;
        }

        void Start()
        {
            Session.BoolUpdated += OnTargetUpdated;
            OnTargetUpdated(dataId.name, Session.GetBool(dataId.name));
        }
    }

}
