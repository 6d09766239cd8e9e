namespace FendaTo.TextQuest
{
	/// <summary>
	/// Special DataIDs for DataValueTypes.
	/// </summary>
	public enum DataValueType : byte
	{
		True = 5,
		False = 10,
		Toggle = 15,
	}
}
