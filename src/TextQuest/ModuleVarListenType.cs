namespace FendaTo.TextQuest
{
	/// <summary>
	/// An enum of all supported player module types such as TextColors.
	/// </summary>
	public enum ModuleVarListenType : byte
	{
		#region -

		Bool = 1,

		Bool_Inverted = 3,

			Int = 5,

			Float = 10,



		#endregion
	}
}
