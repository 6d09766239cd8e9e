using UnityEngine;
//Disable the "Missing XML comment for publicly visible type or member" warning.
#pragma warning disable 1591

//Music and SFX files

#region Enums
public enum AudioTypes : int
{
	None = 0,
	Music = 10,
	SFX = 20,
}
#endregion
