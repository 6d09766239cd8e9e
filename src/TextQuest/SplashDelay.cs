/*
 * Fades the scene camera's background from startColor to endColor over about one second, then
 * loads nextScene either directly or through TextQuestSceneLoader at spawnId, with a loading view
 * and no autosave.
 */
using UnityEngine;
using System.Collections;
using FendaTo.Common;

namespace FendaTo.TextQuest
{
	public class SplashDelay : MonoBehaviour
	{
		public enum LoadType
		{
			Basic,
			Async
		}

		public LoadType loadType = LoadType.Async;
		public LevelId nextScene;
		public SpawnPointId spawnId;
		public Camera sceneCamera;
		public Color startColor = Color.white;
		public Color endColor = Color.black;

		void LoadGame()
		{
		}

		IEnumerator Start()
		{
			LoadGame();
			// Sets the shared LevelManager.initialized flag before any level loads.
			LevelManager.initialized = true;

			float t = 0;
			while (t < 1.0f)
			{
				sceneCamera.backgroundColor = Color.Lerp(startColor, endColor, t);
				t += Time.deltaTime;
				yield return null;
			}

			if (loadType == LoadType.Basic)
			{
				SceneLoader.LoadScene(Scenes.GetLevelName(nextScene));
			}
			else
			{
				TextQuestSceneLoader.LoadScene(nextScene, spawnId, autosave: false, showLoad: true, fadeIn: 0);
			}
		}
	}
}
