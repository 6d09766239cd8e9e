/*
 * Opens the splash view once when the scene starts.
 */
using UnityEngine;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class OpenMenuAtStart : MonoBehaviour
	{
		private void Start()
		{
			UI.Open<SplashView>();
		}
	}
}
