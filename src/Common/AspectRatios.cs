namespace FendaTo.Common
{
	/// <summary>
	/// The enumerator by name type of aspect ratios and custom for each well known standard type.
	/// </summary>
	public enum AspectRatios : byte
	{
		_3x2 = 10,
		_4x3 = 20,
		_5x4 = 30,

		_16x9 = 40,
		_16x10 = 50,

		Custom = 60
	}
}
