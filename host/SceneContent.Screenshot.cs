using FendaTo.TextQuest;
using UnityEngine;

namespace FendaTo.Host
{
	public static partial class SceneContent
	{
		/// <summary>
		/// The screenshot key sits on the scene loader, which the loader keeps through every scene
		/// load, so F12 works from the splash on.
		/// </summary>
		static partial void BootObjects()
		{
			UnityEngine.Object.FindObjectOfType<TextQuestSceneLoader>().gameObject.AddComponent<SSAAScreenshotTool>();
		}
	}
}
