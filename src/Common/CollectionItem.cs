/*
 * Holds a display name and an integer hash, filled from arguments, a CSV row keyed by column name,
 * or a JSON object. Identity rests on the hash alone: Equals, the == and != operators and
 * GetHashCode all compare only hash, while ToString shows the name. Subclasses can override
 * FromCsv and FromJson, which the constructors call before any derived constructor body runs.
 */
using UnityEngine;

using System.Collections.Generic;

namespace FendaTo.Common
{
	public class CollectionItem
	{
		//================================================================================
		// Constants
		//--------------------------------------------------------------------------------
		public const string FIELD_NAME = "Name";
		public const string FIELD_HASH = "Hash";
		
		//================================================================================
		// Variables
		//--------------------------------------------------------------------------------
		public int hash = 0;
		public string name = string.Empty;
		
		//================================================================================
		// Constructor
		//--------------------------------------------------------------------------------
		public CollectionItem(string name = "", int hash = 0) 
		{
			this.name = name;
			this.hash = hash;
		}
		/// <summary>
		/// A null row leaves the defaults, an empty name and hash 0.
		/// </summary>
		public CollectionItem(Dictionary<string, string> csv) 
		{
			if (csv != null)
			{
				FromCsv(csv);
			}
		}
		public CollectionItem(JsonObject json)
		{
			if (json != null)
			{
				FromJson(json);
			}
		}

		//================================================================================
		// Methods
		//--------------------------------------------------------------------------------		
		public virtual void FromCsv(Dictionary<string, string> csv) 
		{
			// The dictionary indexer throws KeyNotFoundException when the Name or Hash column is
			// absent.
			name = csv[FIELD_NAME];
			
			hash = csv[FIELD_HASH].ToInt();
		}
		
		public virtual void FromJson(JsonObject json)
		{
			name = json.GetStringValue(FIELD_NAME);
			
			hash = json.GetNumber(FIELD_HASH).IntValue;
		}

		// COMPARE EQUAL
		//--------------------------------------------------------------------------------
		public override bool Equals(object obj)
		{
			if (obj == null)
			{
				return false;
			}
			
			CollectionItem item = obj as CollectionItem;			
			// The cast to object checks the reference directly instead of going through the
			// overloaded operator.
			if ((System.Object)item == null)
			{
				return false;
			}
			
			// Names are ignored, so ("A", 5) equals ("B", 5).
			return (hash == item.hash);
		}

		// TO STRING
		//--------------------------------------------------------------------------------
		public override string ToString()
		{
			return name;
		}
		
		// GET HASH CODE 
		//--------------------------------------------------------------------------------
		public override int GetHashCode()
		{
			// Built from hash only, so items that are Equals share a hash code as dictionaries
			// require.
			return hash.GetHashCode();
		}
		
		//================================================================================
		// Operator Overloaders
		//--------------------------------------------------------------------------------
		public static bool operator ==(CollectionItem a, CollectionItem b)
		{
			// This also returns true when both sides are null.
			if (ReferenceEquals(a, b))
			{
				return true;
			}
			
			// Exactly one side is null here, since both null was caught above.
			if (((object)a == null) || ((object)b == null))
			{
				return false;
			}
			
			return (a.hash == b.hash);
		}
		public static bool operator !=(CollectionItem a, CollectionItem b)
		{
			return !(a == b);
		}
		// END OF CLASS
	}
}
