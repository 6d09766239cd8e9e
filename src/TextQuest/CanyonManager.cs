/*
 * A LevelManager that adds nothing; all its behaviour comes from the base class.
 */
using UnityEngine;

namespace FendaTo.TextQuest
{
	public class CanyonManager : LevelManager { }
}
