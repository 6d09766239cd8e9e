/*
 * Defines a serializable room identifier on the same CollectionItem pattern, whose only default
 * item is a None preset numbered 0.
 */
using UnityEngine;

using System;

using System.Collections.Generic;


using FendaTo.Common;

namespace FendaTo.TextQuest {
	[Serializable]
	public class RoomId : CollectionItem {
		public RoomId() : base( string.Empty, 0 ) { }

		public RoomId( string name ) : base( name, 0 ) { }

		public RoomId( string name, int hash ) : base( name, hash ) { }

		public static RoomId None {
			get { return new RoomId( "None", 0 ); }
		}

		/// <summary>
		/// Returns a new one-item list on every read.
		/// </summary>
		public static List<RoomId> DefaultItems {
			get {
				var items = new List<RoomId>();
				items.Add( None );
				return items;
			}
		}
	}
}
