/*
 * Defines a serializable movement-direction identifier on CollectionItem, made from a name and an
 * integer, with ten preset directions numbered 1 to 10 and a DefaultItems list that gathers them
 * in that order.
 */
using UnityEngine;

using System;

using System.Collections.Generic;


using FendaTo.Common;

namespace FendaTo.TextQuest {
	[Serializable]
	public class DirectionId : CollectionItem {
		public DirectionId() : base( string.Empty, 0 ) { }

		/// <summary>
		/// Passes 0 as the number, the same value the parameterless constructor uses.
		/// </summary>
		public DirectionId( string name ) : base( name, 0 ) { }

		public DirectionId( string name, int hash ) : base( name, hash ) { }

		/// <summary>
		/// Each preset getter builds a fresh instance on every read, so two reads of Up give
		/// separate objects with the same name and number.
		/// </summary>
		public static DirectionId Up {
			get { return new DirectionId( "Up", 1 ); }
		}

		public static DirectionId Down {
			get { return new DirectionId( "Down", 2 ); }
		}

		public static DirectionId North {
			get { return new DirectionId( "North", 3 ); }
		}

		public static DirectionId East {
			get { return new DirectionId( "East", 4 ); }
		}

		public static DirectionId South {
			get { return new DirectionId( "South", 5 ); }
		}

		public static DirectionId West {
			get { return new DirectionId( "West", 6 ); }
		}

		public static DirectionId NorthEast {
			get { return new DirectionId( "North East", 7 ); }
		}

		public static DirectionId NorthWest {
			get { return new DirectionId( "North West", 8 ); }
		}

		public static DirectionId SouthEast {
			get { return new DirectionId( "South East", 9 ); }
		}

		public static DirectionId SouthWest {
			get { return new DirectionId( "South West", 10 ); }
		}

		/// <summary>
		/// Builds a new list on every read, holding the ten presets in numeric order from Up (1) to
		/// SouthWest (10).
		/// </summary>
		public static List<DirectionId> DefaultItems {
			get {
				var items = new List<DirectionId>();
				items.Add( Up );
				items.Add( Down );
				items.Add( North );
				items.Add( East );
				items.Add( South );
				items.Add( West );
				items.Add( NorthEast );
				items.Add( NorthWest );
				items.Add( SouthEast );
				items.Add( SouthWest );
				return items;
			}
		}
	}
}
