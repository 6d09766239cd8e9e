/*
 * Holds an editable grid description of the woods. Initialize discards the current rows and builds
 * size.y rows of size.x elements. Each row is labelled with its index and each element with its
 * coordinates, and the size used is stored in CachedSize. Each element names a section id and the
 * section ids connected on its four sides.
 */
using System.Collections.Generic;
using UnityEngine;

namespace FendaTo.TextQuest
{
	[System.Serializable]
	public class WoodsLayoutCollection
	{
		public string label = string.Empty;
		public List<WoodsLayoutElement> elements = new List<WoodsLayoutElement> ();
	}
	
	[System.Serializable]
	public class WoodsLayoutElement
	{
		public string label = string.Empty;
		
		public Vector2 index = Vector2.zero;
		
		/// <summary>
		/// A write-only setter that also rewrites label; for example, Index = (2, 1) gives the
		/// label "2 x 1".
		/// </summary>
		public Vector2 Index {
			set {
				index = value;
				label = string.Format ("{0} x {1}", value.x, value.y);
			}
		}
		
		public WoodsSectionId id;
		
		public WoodsSectionId leftConnectionId;
		public WoodsSectionId rightConnectionId;
		public WoodsSectionId upConnectionId;
		public WoodsSectionId downConnectionId;
	}
	
	public class WoodsLayout : MonoBehaviour 
	{
		[SerializeField, HideInInspector]
		private Vector2 cachedSize = Vector2.zero;
		
		public Vector2 CachedSize {
			get {
				return cachedSize;
			}
			
			set {
				cachedSize = value;
			}
		}
		
		public Vector2 size = Vector2.zero;
		
		public List<WoodsSection> sections = new List<WoodsSection> ();
		
		public List<WoodsLayoutCollection> elements = new List<WoodsLayoutCollection> ();
		
		public void Initialize ()
		{
			Debug.Log (size.y + " | " + size.x);
			
			elements = new List<WoodsLayoutCollection> ();
			
			// The loops compare ints against float sizes, so a size.y of 2.5 builds three rows.
			for (int i = 0; i < size.y; i++) 
			{
				elements.Add (new WoodsLayoutCollection ());
				elements [i].label = i.ToString ();
				
				for (int k = 0; k < size.x; k++) 
				{
					Debug.Log (i + " | " + k);
					
					elements [i].elements.Add (new WoodsLayoutElement ());
					// The element's x is the column k and its y is the row i.
					elements [i].elements [k].Index = new Vector2 (k, i);
				}
			}
			
			CachedSize = size;
		}
		
		/// <summary>
		/// Rebuilds the grid from size through Initialize, replacing whatever elements held.
		/// </summary>
		public void Reinitialize (List<WoodsLayoutCollection> elements)
		{
			Initialize ();
		}
	}
}
