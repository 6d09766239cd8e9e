/*
 * Drives the game's scene changes on top of SceneLoader. LoadScene records the target level and
 * spawn point in the session, then the singleton runs a coroutine that darkens the screen with a
 * loading view or fade, loads the scene, waits for Substance materials, runs the LevelManager
 * hooks and fades back in. LoadCombatScene does the same through the combat camera and starts
 * combat. The four static events fire around these fades: the FadeIn pair brackets the darkening
 * and the FadeOut pair brackets the return.
 */
using System.Collections;
using FendaTo.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FendaTo.TextQuest
{
	/// <summary>
	/// TextQuest Specific SceneLoader
	/// </summary>
	public class TextQuestSceneLoader : SceneLoader
	{
		/// <summary>
		/// Each event starts with an empty delegate, so it can be raised with no subscribers.
		/// </summary>
		public delegate void FadeEvent(); 

		/// <summary>
		/// When we are starting our fade to transition scenes.
		/// </summary>
		public static event FadeEvent FadeOutBeginEvent = delegate { };
		
		/// <summary>
		/// When we are ending our fade to transition scenes.
		/// </summary>
		public static event FadeEvent FadeOutEndEvent = delegate { };

		/// <summary>
		/// When we are starting our fade in to transition scenes.
		/// </summary>
		public static event FadeEvent FadeInBeginEvent = delegate { };

		/// <summary>
		/// When we are ending our fade in to transition scenes.
		/// </summary>
		public static event FadeEvent FadeInEndEvent = delegate { };
		
		private static TextQuestSceneLoader TqInstance
		{
			get
			{
				// Null if the base singleton is not a TextQuestSceneLoader.
				return Instance as TextQuestSceneLoader;
			}
		}

		private static LevelId currentLevel = LevelId.None;
		public static LevelId CurrentLevel
		{
			get
			{
				// Before a level is set, or while it is MainMenu, the level comes from the active
				// scene's name.
				return currentLevel == LevelId.None || currentLevel == LevelId.MainMenu ? Scenes.GetLevelId(SceneManager.GetActiveScene().name) : currentLevel;
			}
			set
			{
				currentLevel = value;
				// The session key "level" is what LoadMenuLevel reads back from a continue save.
				Session.SetSessionString("level", value.ToString());
			}
		}

		private static SpawnPointId currentSpawnPoint = SpawnPointId.None;
		public static SpawnPointId CurrentSpawnPoint
		{
			get
			{
				// An unset spawn falls back to the session's "spawn" string, which defaults to
				// None.
				return currentSpawnPoint == SpawnPointId.None ? StringExtensions.ToEnum<SpawnPointId>(Session.GetSessionString("spawn", "None")) : currentSpawnPoint;
			}
			set
			{
				currentSpawnPoint = value;
				Session.SetSessionString("spawn", value.ToString());
			}
		}

		public static void LoadScene(LevelId targetLevel, SpawnPointId targetSpawn, bool autosave = true, bool showLoad = true, float fadeIn = 2.0f, float fadeOut = 2.0f)
		{
			CurrentLevel = targetLevel;
			CurrentSpawnPoint = targetSpawn;
			TqInstance.StartCoroutine(TqInstance.LevelTransitionAsync(Scenes.GetLevelName(targetLevel), fadeIn, fadeOut, showLoad, autosave));
		}

		public static void LoadCombatScene(CombatStartInfo info, float fadeIn = 2.0f, float fadeOut = 2.0f)
		{
			TqInstance.StartCoroutine(TqInstance.CombatTransitionAsync(info, fadeIn, fadeOut));
		}

		/// <summary>
		/// Call when your scene is about to start loading.
		/// </summary>
		protected IEnumerator LevelTransitionAsync(string level, float fadeIn, float fadeOut, bool showLoad, bool autosave)
		{
			FadeInBeginEvent();

			if (showLoad)
			{
				UI.Get<LoadingView>().StartLoad(fadeIn);
				yield return new WaitForSeconds(fadeIn);
			}
			else
			{
				UI.Get<FadeView>().FadeOut(fadeIn);
				yield return new WaitForSeconds(fadeIn);
			}

			FadeInEndEvent();
			yield return null;
			SceneLoadStart();
			// A single-mode load replaces the open scenes; only objects kept with
			// DontDestroyOnLoad, such as Global and the hero, carry over.
			AsyncOperation levelLoad = SceneManager.LoadSceneAsync(level);
			
			while (!levelLoad.isDone)
			{
				if (showLoad)
				{
					UI.Get<LoadingView>().SetLoadAmount(levelLoad.progress, "Loading level...");
				}
				
				yield return null;
			}

			yield return null;

			LevelManager currentManager = FindObjectOfType<LevelManager>();
			if (currentManager)
			{
				
				// Loops until the materials finish or progress reaches 1, mapping build progress
				// onto the last tenth of the bar, so 0.5 shows as 0.95.
				while (!Global.Get<SubstanceManager>().MaterialsGenerated && Global.Get<SubstanceManager>().BuildProgress < 1)
				{
					if (showLoad)
					{
						UI.Get<LoadingView>().SetLoadAmount(0.90f + Mathf.Lerp(0, 0.10f, Global.Get<SubstanceManager>().BuildProgress), "Writing text-ures...");
					}
					yield return null;
				}

				DynamicGI.UpdateEnvironment();
				yield return null;
			}

			if (showLoad)
			{
				UI.Get<LoadingView>().SetLoadAmount(1f, string.Empty);
			}

			SceneLoadEnd();

			if (currentManager)
			{
				// The menu-load hook runs first, then the level-load hook with the autosave
				// choice.
				currentManager.OnMenuLoadComplete();
				currentManager.OnLevelLoadComplete(autosave: autosave);
			}

			FadeOutBeginEvent();

			if (showLoad)
			{
				UI.Get<LoadingView>().FinishLoad(fadeOut);
			}
			else
			{
				UI.Get<FadeView>().FadeIn(fadeOut);
			}

			if (SceneManager.GetActiveScene().name != "Main Menu")
			{
				UI.Open<HUDView>(closeOthers: false);
			}

			FadeOutEndEvent();
			Resources.UnloadUnusedAssets();
		}

		protected IEnumerator CombatTransitionAsync(CombatStartInfo info, float fadeIn, float fadeOut)
		{
			string level = Scenes.GetLevelName(info.level);
			Global.Get<MusicManager>().PlayMusic(info.music, 0, 0);
			Global.Get<CombatCamera>().StartTransition(fadeIn);
			yield return new WaitForSeconds(fadeIn);

			UI.Close<InputView>();
			SceneLoadStart();

			AsyncOperation levelLoad = SceneManager.LoadSceneAsync(level);
			while (!levelLoad.isDone)
			{
				yield return null;
			}

			yield return null;
			
			// Checks HeroReference first so Hero does not spawn and place a hero just to hide it
			// in the combat scene.
			if (Global.HeroReference != null && Global.Hero.gameObject.activeSelf)
			{
				Global.Hero.gameObject.SetActive(false);
			}

			TqCombat currentManager = FindObjectOfType<TqCombat>();
			// Unlike the level path, this waits only on MaterialsGenerated and shows no progress.
			while (!Global.Get<SubstanceManager>().MaterialsGenerated)
			{
				yield return null;
			}
			Global.Get<CombatCamera>().EndTransition(fadeOut);

			UI.Get<CombatStartView>().StartTransition(2f, 2f);

			SceneLoadEnd();

			currentManager.StartCombat(info);
		}
	}
}
