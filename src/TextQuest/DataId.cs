/*
 * Serializable identifier item built from a name, a name and hash, or a CSV row; its default list
 * holds one None entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FendaTo.Common;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class DataId : CollectionItem
	{
		public DataId() : base(string.Empty) {}
		public DataId(string name) : base(name) {}
		public DataId(string name, int hash) : base(name, hash) {}
		public DataId(Dictionary<string,string> csv) : base(string.Empty) { FromCsv(csv); }
		
		/// <summary>
		/// Returns a fresh instance, hash 0, on every read.
		/// </summary>
		public static DataId None { get { return new DataId("None", 0); } }
		public static List<DataId> DefaultItems { get { 
			List<DataId> list = new List<DataId>();
			list.Add(None);
			return list;
		} }
	}
}
