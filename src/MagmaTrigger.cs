/*
 * Starts the magma platform once when the player enters, parenting the player so they ride along
 * with it.
 */
using UnityEngine;
using FendaTo.TextQuest;

public class MagmaTrigger : MonoBehaviour
{
	public MagmaPlatform platform;

	private bool active;

	void OnTriggerEnter(Collider col)
	{
		if (col.tag == "Player" && !active)
		{
			active = true;
			col.transform.SetParent(platform.transform);
			platform.Move();
		}
	}

}
