using System.Collections.Generic;
//Disable the "Missing XML comment for publicly visible type or member" warning.
#pragma warning disable 1591

//CSV = Comma Separated Values.

namespace FendaTo.Common
{
	/// <summary>
	/// Contract for types that write themselves as one CSV line and read back from a row keyed by
	/// column name.
	/// </summary>
	public interface ICsvSerializable
	{
		string ToCsv();
		void FromCsv(Dictionary<string, string> row);
	}

	/// <summary>
	/// Contract for types that round-trip through a JsonObject; FromJson fills the existing
	/// instance rather than returning a new one.
	/// </summary>
	public interface IJsonSerializable
	{
		void FromJson(JsonObject json);
		JsonObject ToJson();
	}
}
