/*
 * Holds a CSV-loaded record pairing an id with an image string. A non-null row passed to the
 * constructor is read through FromCsv by its ID and IMAGE columns. ToCsv writes nothing and
 * returns an empty string.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	[Serializable]
	public class SubErrorTextImage : ICsvSerializable
	{
        const string ID = "ID";
        const string IMAGE = "IMAGE";
        public string id = string.Empty;
        public string image = string.Empty;

        public SubErrorTextImage(Dictionary<string,string> row = null)
        {
            if (row != null)
                FromCsv(row);
        }

		#region ICsvSerializable implementation

		public void FromCsv (Dictionary<string, string> row)
		{
			id = row[ID];
            image = row[IMAGE];
        }

		public string ToCsv ()
		{
			return string.Empty;
		}

		#endregion
	}
}
