using System;
using UnityEngine;

namespace FendaTo {
	namespace Common {

		/// <summary>
		/// Marks an enum field as a set of flags of the given enum type; only carries data.
		/// </summary>
		public class BitMaskAttribute : PropertyAttribute {
		//--------------------------------
			public readonly Type propType;
		//--------------------------------
			public BitMaskAttribute(Type enumType){
				propType = enumType;
			}
		
		}

	}

}
