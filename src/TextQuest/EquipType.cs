using System;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// An enum flag used for merging clothing and body part visibility into equipment and clothing itself respectively.
	/// </summary>
	[Flags]
	public enum EquipType : int
	{
		#region -

		Empty = 0,

		Visible = 1,

		Overlay = 2,
			
		#endregion
	};
}
