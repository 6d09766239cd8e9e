/// <summary>
/// Appearance identifiers spaced by ten, with Normal at zero.
/// </summary>
public enum AppearanceIds : int
{
	Normal = 0,//nothing equipped/bald

	Wizard = 10,
	Knight = 20,
	Thief = 30,

	Musician = 40,
}
