namespace FendaTo.Common
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// One named parameter of an analytics event.
    /// </summary>
    public class AnalyticsEventData
    {
        public string key;
        public object value;

        public AnalyticsEventData(string key, object value)
        {
            this.key = key;
            this.value = value;
        }
    }

    /// <summary>
    /// Records custom analytics events locally: each is logged and kept in Events, and nothing
    /// is sent anywhere.
    /// </summary>
    public static class AnalyticsManager
    {
        /// <summary>
        /// Every event so far, oldest first, as its name and its parameters by key.
        /// </summary>
        public static readonly List<KeyValuePair<string, Dictionary<string, object>>> Events = new List<KeyValuePair<string, Dictionary<string, object>>>();

        /// <summary>
        /// A repeated key keeps its last value.
        /// </summary>
        public static void CreateCustomEvent(string eventName, params AnalyticsEventData[] eventData)
        {
            var parameters = new Dictionary<string, object>();
            var text = new List<string>();
            foreach (AnalyticsEventData data in eventData)
            {
                parameters[data.key] = data.value;
                text.Add(data.key + "=" + data.value);
            }

            Events.Add(new KeyValuePair<string, Dictionary<string, object>>(eventName, parameters));
            Debug.Log(string.Format("Analytics event {0}: {1}", eventName, string.Join(", ", text.ToArray())));
        }
    }
}
