/*
 * Replaces an object's definition with refreshData once the targetDataId flag is true. Start
 * applies the data at once if the flag is already set; otherwise it listens for the object's
 * success events. When a listed verb succeeds and the flag is then true, the data is applied and
 * the listener removes itself, so the swap happens at most once per listener.
 */
using FendaTo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FendaTo.TextQuest
{
    public class EventRefresh : MonoBehaviour
    {
        public TextAsset refreshData;
        public DataId targetDataId = DataId.None;
        public List<VerbType> verbs = new List<VerbType>();

        InteractiveObject cachedObject;
        /// <summary>
        /// The lookup is cached, and a destroyed component reads as false in Unity, so it triggers
        /// a new lookup.
        /// </summary>
        InteractiveObject CachedObject { get { return (cachedObject) ? cachedObject : cachedObject = GetComponent<InteractiveObject>(); } }

        private void OnVerbEvent(InteractiveObject io, Verb verb)
        {
            // A None target never triggers a refresh from events.
            if (verbs.Contains(verb.verb) && targetDataId != DataId.None && Session.GetBool(targetDataId.name, false))
            {
                CachedObject.FromJson(JsonParser.Parse(refreshData.text));
                CachedObject.VerbSuccess -= OnVerbEvent;
            }
        }

        void Start()
        {
            if (Session.GetBool(targetDataId.name, false))
            {
                CachedObject.FromJson(JsonParser.Parse(refreshData.text));
            }
            else
            {
                CachedObject.VerbSuccess += OnVerbEvent;
            }
        }
    }
}
