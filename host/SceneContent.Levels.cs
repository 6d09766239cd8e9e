using System;
using System.Collections.Generic;
using FendaTo.Common;
using FendaTo.TextQuest;
using UnityEngine;

namespace FendaTo.Host
{
	/// <summary>
	/// The levels past the first: the plains the first level leads to, and the first level's ways
	/// there. Exits lie to the sides and behind the spawn, so the hero walks or strafes to them.
	/// </summary>
	public static partial class SceneContent
	{
		static partial void AddLevelScenes(Dictionary<string, Action> scenes)
		{
			scenes.Add(Scenes.Plains, Plains);
			scenes.Add(Scenes.Castle, () => Level<LevelManager>(LevelId.Castle, SpawnPointId.CastleEntrance));
			scenes.Add(Scenes.CastleExit, () => Level<CastleExitManager>(LevelId.CastleExit).message = "You step out of the castle into the light.");
			scenes.Add(Scenes.GetLevelName(LevelId.Demo_End), () => Level<DemoEndManager>(LevelId.Demo_End).message = "Thanks for playing!");
		}

		/// <summary>
		/// Behind the spawn a walkway to the plains; far to the left, past the shelves, a door and
		/// a ladder facing the spawn's view, loading the plains at other spawn points.
		/// </summary>
		static partial void TutorialExits()
		{
			foreach (SpawnPoint point in UnityEngine.Object.FindObjectsOfType<SpawnPoint>())
				point.surroundingZone = CollectionManager.Find<LevelZoneId>("Training Hall");
			Walkway(LevelId.Plains, SpawnPointId.Plains, new Vector3(0f, 1f, -6f));
			Interactable<Door>("TutorialDoor.json", new Vector3(-8f, 0f, 2f), new Vector3(1.5f, 2.5f, 0.2f));
			Interactable<ClimbableObject>("TutorialLadder.json", new Vector3(-12f, 0f, 2f), new Vector3(1f, 3f, 0.2f));
		}

		/// <summary>
		/// The plains: a crate before the spawn, the way back behind it, and two zones.
		/// </summary>
		static void Plains()
		{
			PlainsManager manager = Level<PlainsManager>(LevelId.Plains, SpawnPointId.Plains, SpawnPointId.Plains_Cabin_Entrance, SpawnPointId.Plains_Cabin_Tree);
			manager.hintInfo = GamePrefabs.Data("LevelHints.json");
			manager.UpdateHints();
			Zone(manager, "Crossroads", new Vector3(0f, 1f, 0f), new Vector3(6f, 4f, 8f));
			Zone(manager, "Meadow", new Vector3(16f, 1f, 0f), new Vector3(26f, 4f, 20f));
			foreach (SpawnPoint point in UnityEngine.Object.FindObjectsOfType<SpawnPoint>())
				point.surroundingZone = CollectionManager.Find<LevelZoneId>(point.spawnPointId == SpawnPointId.Plains ? "Crossroads" : "Meadow");
			Walkway(LevelId.Tutorial, SpawnPointId.None, new Vector3(0f, 1f, -6f));
			Interactable<Container>("PlainsCrate.json", new Vector3(0f, 0f, 2f), new Vector3(1f, 2f, 1f));
		}

		/// <summary>A wide trigger strip that loads the target level when the hero walks in.</summary>
		static SceneTransition Walkway(LevelId target, SpawnPointId spawn, Vector3 center)
		{
			var go = new GameObject("Walkway to " + target);
			go.transform.position = center;
			var box = go.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(60f, 3f, 2f);
			SceneTransition transition = go.AddComponent<SceneTransition>();
			transition.targetLevel = target;
			transition.targetSpawnPoint = spawn;
			return transition;
		}

		/// <summary>An object from its object JSON that the interaction ray finds, with an animation module.</summary>
		static T Interactable<T>(string file, Vector3 position, Vector3 size) where T : InteractiveObject
		{
			T obj = Object<T>(file, position);
			obj.gameObject.AddComponent<Animator>();
			obj.gameObject.AddComponent<AnimationModule>();
			Reachable(obj, size.y, size.x, size.z);
			return obj;
		}

		/// <summary>
		/// A zone as the editor bakes it: a box model under a parent, measured by UpdateZones into
		/// the parent's trigger and LevelZone.
		/// </summary>
		static void Zone(LevelManager manager, string name, Vector3 center, Vector3 size)
		{
			var parent = new GameObject(name + " Zone");
			var model = new GameObject("Bounds");
			model.transform.SetParent(parent.transform, false);
			model.transform.position = center;
			var mesh = new Mesh { vertices = new[] { size * -0.5f, size * 0.5f } };
			mesh.RecalculateBounds();
			model.AddComponent<MeshFilter>().sharedMesh = mesh;
			model.AddComponent<MeshRenderer>();
			manager.zones.Add(new LevelZoneInfo(Vector3.zero, Vector3.zero) { zoneParent = parent.transform, id = CollectionManager.Find<LevelZoneId>(name) });
			manager.UpdateZones();
		}
	}
}
