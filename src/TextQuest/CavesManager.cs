/*
 * Level manager for the caves level; it adds nothing to the base LevelManager behaviour.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class CavesManager : LevelManager
	{
		
	}
}
