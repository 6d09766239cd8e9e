//Disable the "Missing XML comment for publicly visible type or member" warning.
#pragma warning disable 1591

namespace FendaTo.Common
{
	/// <summary>
	/// Stored as a byte, so every value must stay within 0 to 255; gaps of ten leave room for new
	/// states.
	/// </summary>
	public enum ActorState : byte
	{
		Spawning = 10,
		Alive = 20,
		Dying = 30,
		Dead = 40,
	}

	/// <summary>
	/// Byte-backed; None is zero, so a default-initialised field reads as no type.
	/// </summary>
	public enum ActorType : byte
	{
		None = 0,
		Neutral = 10,
		Player = 20,
		Ally = 30,
		Enemy = 40,
	}
}
