/*
 * Sends Unity Analytics heatmap events through HeatmapEvent.Send, gated by the static
 * HeatmapEnabled switch. Each overload shape comes in two forms: one takes a ready options
 * dictionary and sends it directly, and the other takes params AnalyticsEventData, turns them into
 * a dictionary with GenerateOptions and forwards it to its dictionary twin. GenerateOptions caps
 * the total at MaxOptionsCount, starting from a different count of built-in parameters for each
 * overload.
 */
using System.Collections.Generic;
using FendaTo.Common;
using UnityEngine;
using UnityAnalyticsHeatmap;

namespace FendaTo.TextQuest {
    public class HeatmapUtility {
        /// <summary>
        /// Static and public, so every caller shares it; setting it false suppresses sending, but
        /// the params overloads still build their options and may still log the cap warning first.
        /// </summary>
        public static bool HeatmapEnabled = true;
        public const int MaxOptionsCount = 10;

        #region Static Functions

        public static void SendHeatmapEvent(string eventName, Vector3 position, params AnalyticsEventData[] eventData) {
            // GenerateOptions has the Dictionary return type, so this call binds to the dictionary
            // overload at compile time even when the value is null, and it does not recurse.
            SendHeatmapEvent(eventName, position, GenerateOptions(3, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, position, options);
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, float time, params AnalyticsEventData[] eventData) {
            // Counting starts at 4; with eight entries, six are added, the warning is logged and
            // the last two are dropped.
            SendHeatmapEvent(eventName, position, time, GenerateOptions(4, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, float time, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, position, time, options);
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, float time, float rotation, params AnalyticsEventData[] eventData) {
            SendHeatmapEvent(eventName, position, time, rotation, GenerateOptions(5, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, float time, float rotation, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, position, time, rotation, options);
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, Vector3 destination, params AnalyticsEventData[] eventData) {
            SendHeatmapEvent(eventName, position, destination, GenerateOptions(6, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, Vector3 destination, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, position, destination, options);
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, Vector3 destination, float time, params AnalyticsEventData[] eventData) {
            SendHeatmapEvent(eventName, position, destination, time, GenerateOptions(7, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Vector3 position, Vector3 destination, float time, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, position, destination, time, options);
        }

        public static void SendHeatmapEvent(string eventName, Transform transform, params AnalyticsEventData[] eventData) {
            // The transform overloads start counting at 6 and 7, the same as the destination
            // overloads.
            SendHeatmapEvent(eventName, transform, GenerateOptions(6, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Transform transform, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, transform, options);
        }

        public static void SendHeatmapEvent(string eventName, Transform transform, float time, params AnalyticsEventData[] eventData) {
            SendHeatmapEvent(eventName, transform, time, GenerateOptions(7, eventData));
        }

        public static void SendHeatmapEvent(string eventName, Transform transform, float time, Dictionary<string, object> options) {
            if (HeatmapEnabled) HeatmapEvent.Send(eventName, transform, time, options);
        }

        /// <summary>
        /// Counting starts at existingOptionCount and the check runs before each add, so up to
        /// MaxOptionsCount minus existingOptionCount extras fit. For example, starting at 4 with a
        /// cap of 10 allows 6.
        /// </summary>
        private static Dictionary<string, object> GenerateOptions(int existingOptionCount, params AnalyticsEventData[] eventData) {
            Dictionary<string, object> options = new Dictionary<string, object>();
            int optionCount = existingOptionCount;
            for (int i = 0; i < eventData.Length; i++) {
                if (optionCount >= MaxOptionsCount) {
                    Debug.LogWarning(string.Format("Can only pass {0} event parameters with Unity's current system. Ignoring extra parameters.", MaxOptionsCount));
                    break;
                }
                // Dictionary.Add throws on a duplicate or null key, so each entry's key must be
                // distinct within one call.
                options.Add(eventData[i].key, eventData[i].value);
                optionCount++;
            }
            // An empty eventData array, or a start count already at the cap, yields null rather
            // than an empty dictionary, and that null is what reaches HeatmapEvent.Send.
            return options.Count > 0 ? options : null;
        }

        #endregion
    }
}
