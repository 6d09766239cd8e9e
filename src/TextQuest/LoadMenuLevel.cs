/*
 * When the menu starts with a continue save, reads the save's session level and, for a playable
 * level, loads the session and additively loads that level behind the menu. The level stays
 * unactivated while the splash view is open, and then its LevelManager's menu-load hook runs with
 * the level scene active.
 */
using System.Collections;
using FendaTo.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FendaTo.TextQuest
{
	public class LoadMenuLevel : MonoBehaviour
	{
		public bool loadMenuLevel = true;

		private void LoadLevel(LevelId id)
		{
			StartCoroutine(LoadLevelCoroutine(id));
		}

		private IEnumerator LoadLevelCoroutine(LevelId id)
		{
			AsyncOperation load = SceneManager.LoadSceneAsync(Scenes.GetLevelName(id), LoadSceneMode.Additive);
			// Holding activation keeps the loaded level from activating until the splash view has
			// closed.
			load.allowSceneActivation = false;
			
			while (UI.Get<SplashView>().IsOpen)
			{
				yield return null;
			}
			
			load.allowSceneActivation = true;
			
			// Waits until the load is done so the LevelManager in the new scene can be found.
			yield return load;

			LevelManager manager = FindObjectOfType<LevelManager>();
			if (manager != null)
			{
				// Items spawned now belong to the level, not to the menu scene that Continue unloads.
				Scene menu = SceneManager.GetActiveScene();
				SceneManager.SetActiveScene(manager.gameObject.scene);
				manager.OnMenuLoadComplete();
				SceneManager.SetActiveScene(menu);
			}
		}

		void Start()
		{
			UI.Close<HUDView>();

			if (loadMenuLevel && !SessionUtility.ContinueSaveFile.IsNullOrEmpty())
			{
				JsonObject json = JsonParser.Parse(FileManager.ReadEncryptedFile(SessionUtility.ContinueSaveFile));
				JsonObject sessionObject = json.GetObject("session");

				string levelString = sessionObject.GetStringValue("level");
				LevelId loadLevel = levelString.ToEnum<LevelId>();

				// None, MainMenu and Demo_End are not resumed, so the menu stays as it is.
				if (loadLevel != LevelId.None && loadLevel != LevelId.MainMenu && loadLevel != LevelId.Demo_End)
				{
					Session.LoadSession(SessionUtility.ContinueSaveFile);
					this.LoadLevel(loadLevel);
				}
			}
		}
	}
}
