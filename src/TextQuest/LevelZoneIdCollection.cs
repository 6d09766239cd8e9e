/*
 * Collection of level zone ids that builds each LevelZoneId from one CSV row dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using FendaTo.Common;


namespace FendaTo.TextQuest
{
	public class LevelZoneIdCollection : Collection<LevelZoneId>
	{
		public override LevelZoneId Create(Dictionary<string, string> csv)
		{
			LevelZoneId id = new LevelZoneId();
			id.FromCsv(csv);
			return id;
		}
	}
}
