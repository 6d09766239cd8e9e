// Plain stand-in for UnityAnalyticsHeatmap.HeatmapEvent (the heatmap analytics asset): no analytics
// service is rebuilt; each event is kept in HeatmapEvent.Sent (readable by tests) and logged.
using System.Collections.Generic;
using UnityEngine;

namespace UnityAnalyticsHeatmap
{
	public class HeatmapEventRecord
	{
		public string name;
		public Vector3 position;
		public Vector3? destination;
		public float? time;
		public float? rotation;
		public Dictionary<string, object> options;
	}

	public static class HeatmapEvent
	{
		/// <summary>
		/// Unlike the heatmap asset, which keeps no record, every event stays in this list until a
		/// caller clears it.
		/// </summary>
		public static readonly List<HeatmapEventRecord> Sent = new List<HeatmapEventRecord>();

		public static void Send(string eventName, Vector3 v, Dictionary<string, object> options) =>
			Add(new HeatmapEventRecord { name = eventName, position = v, options = options });

		public static void Send(string eventName, Vector3 v, float time, Dictionary<string, object> options) =>
			Add(new HeatmapEventRecord { name = eventName, position = v, time = time, options = options });

		public static void Send(string eventName, Vector3 v, float time, float rotation, Dictionary<string, object> options) =>
			Add(new HeatmapEventRecord { name = eventName, position = v, time = time, rotation = rotation, options = options });

		public static void Send(string eventName, Vector3 v, Vector3 destination, Dictionary<string, object> options) =>
			Add(new HeatmapEventRecord { name = eventName, position = v, destination = destination, options = options });

		public static void Send(string eventName, Vector3 v, Vector3 destination, float time, Dictionary<string, object> options) =>
			Add(new HeatmapEventRecord { name = eventName, position = v, destination = destination, time = time, options = options });

		public static void Send(string eventName, Transform trans, Dictionary<string, object> options) =>
			Send(eventName, trans.position, options);

		public static void Send(string eventName, Transform trans, float time, Dictionary<string, object> options) =>
			Send(eventName, trans.position, time, options);

		private static void Add(HeatmapEventRecord e)
		{
			Sent.Add(e);
			Debug.Log(string.Format("Heatmap event {0} at {1}{2}{3}", e.name, e.position,
				e.destination.HasValue ? " to " + e.destination.Value : "", e.time.HasValue ? " t=" + e.time.Value : ""));
		}
	}
}
