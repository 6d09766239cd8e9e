using System;
using System.Collections.Generic;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;

namespace FendaTo.Host
{
	/// <summary>
	/// Scene files are not read: when a scene loads, this builds the plainest content the game's
	/// code needs in it. Each level has its manager, a floor, a spawn point and its objects.
	/// </summary>
	public static partial class SceneContent
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>
		{
			{ HostGame.FirstScene, Boot },
			{ Scenes.MainMenu, MainMenu },
			{ Scenes.Tutorial, Tutorial },
		};

		static SceneContent()
		{
			AddLevelScenes(builders);
			AddCombatScenes(builders);
		}

		/// <summary>Builds the named scene, as loading its file would.</summary>
		public static void Build(string scene)
		{
			if (builders.TryGetValue(scene, out Action build)) build();
			else Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings.");
		}

		/// <summary>More levels (SceneContent.Levels.cs) and the combat scenes (SceneContent.Combat.cs).</summary>
		static partial void AddLevelScenes(Dictionary<string, Action> scenes);
		static partial void AddCombatScenes(Dictionary<string, Action> scenes);

		/// <summary>The first scene: the scene loader, and the splash that loads the main menu.</summary>
		static void Boot()
		{
			new GameObject("_SceneLoader").AddComponent<TextQuestSceneLoader>();
			var camera = new GameObject("Splash Camera").AddComponent<Camera>();
			var splash = new GameObject("Splash").AddComponent<SplashDelay>();
			splash.nextScene = LevelId.MainMenu;
			splash.sceneCamera = camera;
			BootObjects();
		}

		/// <summary>What the first scene keeps for the whole game (SceneContent.Screenshot.cs).</summary>
		static partial void BootObjects();

		static void MainMenu()
		{
			var menu = new GameObject("Menu");
			menu.AddComponent<OpenMenuAtStart>();
			menu.AddComponent<LoadMenuLevel>();
			new GameObject("Menu Camera").AddComponent<Camera>();
			new GameObject("Audio System").AddComponent<SECTR_AudioSystem>();
		}

		/// <summary>A level: its manager, a floor, a menu camera and the spawn points.</summary>
		public static T Level<T>(LevelId id, params SpawnPointId[] spawns) where T : LevelManager
		{
			var go = new GameObject(id + " Manager");
			T manager = go.AddComponent<T>();
			manager.id = id;
			new GameObject("Audio System").AddComponent<SECTR_AudioSystem>();
			var floor = new GameObject("Floor").AddComponent<BoxCollider>();
			floor.size = new Vector3(100f, 1f, 100f);
			floor.center = new Vector3(0f, -0.5f, 0f);
			var menuCamera = new GameObject("Menu Camera").AddComponent<Camera>();
			manager.menuCameras.Add(menuCamera);
			float x = 0f;
			foreach (SpawnPointId spawn in spawns.Length > 0 ? spawns : new[] { SpawnPointId.None })
			{
				var point = new GameObject("Spawn " + spawn).AddComponent<SpawnPoint>();
				point.spawnPointId = spawn;
				point.transform.position = new Vector3(x, 0f, 0f);
				x += 10f;
			}
			return manager;
		}

		/// <summary>An object of the level, from its object JSON (Data/Objects/file).</summary>
		public static T Object<T>(string file, Vector3 position) where T : InteractiveObject
		{
			TextAsset json = GamePrefabs.Data("Objects/" + file);
			var go = new GameObject(json.name);
			go.SetActive(false);
			go.transform.position = position;
			T obj = go.AddComponent<T>();
			obj.objectInfoJson = json;
			var model = new GameObject("Model");
			model.transform.SetParent(go.transform, false);
			model.AddComponent<BoxCollider>();
			model.AddComponent<ModelModule>();
			go.SetActive(true);
			return obj;
		}

		/// <summary>
		/// Puts the object's model where the interaction ray finds it: on the interactable layer,
		/// with a collider of the given height and a collision module.
		/// </summary>
		public static void Reachable(InteractiveObject obj, float height = 2f, float width = 1f, float depth = 1f)
		{
			GameObject model = obj.transform.Find("Model").gameObject;
			model.layer = 9;
			var box = model.GetComponent<BoxCollider>();
			box.center = new Vector3(0f, height / 2f, 0f);
			box.size = new Vector3(width, height, depth);
			model.AddComponent<CollisionModule>();
			obj.Modules = null;
			obj.ActivateModules();
		}

		static void Tutorial()
		{
			Level<LevelManager>(LevelId.Tutorial);
			TutorialObjects();
			TutorialEnemy();
			TutorialExits();
		}

		/// <summary>
		/// The first level's objects (SceneContent.Commands.cs), its enemy (SceneContent.Combat.cs)
		/// and its ways to other levels (SceneContent.Levels.cs).
		/// </summary>
		static partial void TutorialObjects();
		static partial void TutorialEnemy();
		static partial void TutorialExits();
	}
}
