/*
 * Raises OnZoneEnter or OnZoneExit when a Player-tagged collider enters or leaves this trigger;
 * each event starts with an empty handler, so it can be raised without a null check.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class DarkZoneSection : MonoBehaviour 
{	
	public delegate void ZoneEvent();
	public event ZoneEvent 
		OnZoneEnter = delegate {return;},
		OnZoneExit = delegate{return;};

	void OnTriggerEnter(Collider col)
	{
		if(col.tag == "Player")
		{
			OnZoneEnter();
		}
	}

	void OnTriggerExit(Collider col)
	{
		if(col.tag == "Player")
		{
			OnZoneExit();
		}
	}
}
