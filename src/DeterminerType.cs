/*
 * Determiner kinds: none, single, multiple and all, spaced by ten.
 */
using System;
using UnityEngine;

public enum DeterminerType : int
{
	#region -

	None = 0,
		
	Single = 10,
		
	Multiple = 20,
		
	All = 30,
		
	#endregion
};
