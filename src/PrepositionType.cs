using UnityEngine;

/// <summary>
/// Enumerator for prepositions.
/// </summary>
public enum PrepositionType : int
{
	/// <summary>
	/// None is zero and is the default.
	/// </summary>
	None = 0,

	After = 1,

	Before = 2,
}
