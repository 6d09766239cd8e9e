/*
 * Serializable identifier item built from a name, a name and hash, or a CSV row, whose default
 * list holds one Misc entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FendaTo.Common;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class HeatmapId : CollectionItem
	{
		public HeatmapId() : base(string.Empty) {}
		public HeatmapId(string name) : base(name) {}
		public HeatmapId(string name, int hash) : base(name, hash) {}
		public HeatmapId(Dictionary<string,string> csv) : base(string.Empty) { FromCsv(csv); }
		
		public static HeatmapId Misc { get { return new HeatmapId("Misc", 0); } }
		/// <summary>
		/// Each read builds a new list, so edits never reach later reads.
		/// </summary>
		public static List<HeatmapId> DefaultItems { get { 
			List<HeatmapId> list = new List<HeatmapId>();
			list.Add(Misc);
			return list;
		} }
	}
}
