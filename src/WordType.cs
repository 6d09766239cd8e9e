using System;
using UnityEngine;

#region Structures and Enums

//Word Types
/// <summary>
/// An enum of all supported word types.
/// </summary>
[Flags]
public enum WordType : int
{
	#region -

	Noun = 1,
		
	Verb = 2,
		
	Adjective = 4,

	Adverb = 8,

	Preposition = 16,
		
	Conjunction = 32,
		
	Determiner = 64,
		
	Other = 128,
		
	Command = 256,
		
	Homage = 512,
		
	Obscenity = 1024,

	Number = 2048,

	#endregion
};

#endregion
