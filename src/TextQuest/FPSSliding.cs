using UnityEngine;
using System;
using FendaTo.TextQuest;

namespace FendaTo.TextQuest {
/// <summary>
/// Settings only, with no logic here; serializable so they are edited in the inspector.
/// </summary>
[System.Serializable]
public class FPSSliding {
	public bool enabled = true; // if false, no sliding.
	
	public float slidingSpeed = 15f; // how fast do we slide?
	public float sidewaysControl = 1f; // how much do we slide downhill? can be near 0 to stop control completely, or any number above.
	public float speedControl = 0.4f; // how much do we control our speed? can be near 0 or any number above.
}

}
