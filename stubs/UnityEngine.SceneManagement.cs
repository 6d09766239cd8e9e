// Plain stand-in for the Unity engine: scenes and their loading. Scene files are not read: when a
// scene loads, EngineHost.SceneBuilder builds its content, and new objects go into that scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
		public int priority { get; set; }
		/// <summary>
		/// This is a plain event, so a handler added after Complete has run is never called. Unity
		/// calls a handler registered on an already finished operation straight away.
		/// </summary>
		public event Action<AsyncOperation> completed;
		internal void Complete() { isDone = true; progress = 1f; completed?.Invoke(this); }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single = 0, Additive = 1 }

	internal sealed class SceneData
	{
		public readonly string name;
		public bool loaded = true;
		public SceneData(string name) { this.name = name; }
	}

	public struct Scene
	{
		internal readonly SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name { get { return data?.name; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public int buildIndex { get { return -1; } }
		public int handle { get { return data == null ? 0 : data.GetHashCode(); } }
		public bool IsValid() { return data != null; }
		public GameObject[] GetRootGameObjects() { SceneData d = data; return EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.sceneData == d).ToArray(); }
		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
		public override bool Equals(object o) { return o is Scene s && s.data == data; }
		public override int GetHashCode() { return handle; }
	}

	/// <summary>Scenes are built by name and none is in a build list (every buildIndex is -1), so, as the
	/// engine does for an index outside the list, every index gives an empty path.</summary>
	public static class SceneUtility
	{
		public static string GetScenePathByBuildIndex(int buildIndex) { return string.Empty; }
	}

	public static class SceneManager
	{
		sealed class LoadRequest { public string name; public LoadSceneMode mode; public AsyncOperation op; public bool async; }

		static readonly List<SceneData> scenes = new List<SceneData>();
		static readonly List<LoadRequest> requests = new List<LoadRequest>();
		static SceneData active, loading;
		internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");

		public static int sceneCount { get { return scenes.Count; } }
		public static Scene GetActiveScene() { return new Scene(ActiveData); }
		public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; active = scene.data; return true; }
		public static Scene GetSceneAt(int index) { return new Scene(scenes[index]); }
		public static Scene GetSceneByName(string name) { return new Scene(scenes.FirstOrDefault(s => s.name == name)); }
		public static void MoveGameObjectToScene(GameObject go, Scene scene)
		{
			if (go.transform.parent != null) throw new ArgumentException("Gameobject is not a root in a scene");
			go.sceneData = scene.data;
		}

		static SceneData ActiveData
		{
			get
			{
				if (active == null)
				{
					active = new SceneData("Untitled");
					scenes.Add(active);
					EngineHost.Changed();
				}
				return active;
			}
		}

		internal static SceneData SceneForNewObjects() { return loading ?? ActiveData; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		/// <summary>Like the engine, the load completes at the start of the next frame.</summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode)
		{
			requests.Add(new LoadRequest { name = sceneName, mode = mode, op = new AsyncOperation() });
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var request = new LoadRequest { name = sceneName, mode = mode, op = new AsyncOperation(), async = true };
			requests.Add(request);
			return request.op;
		}

		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(Scene scene) { return Unload(scene.data); }
		[Obsolete("Use SceneManager.UnloadSceneAsync.")]
		public static bool UnloadScene(string sceneName) { return Unload(scenes.FirstOrDefault(s => s.name == sceneName)); }
		/// <summary>
		/// Completes before returning, unlike Unity's, which finishes over later frames. Because
		/// the completed event is a plain one, a handler added to the returned operation never
		/// runs.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(Scene scene) { return Done(Unload(scene.data)); }
		public static AsyncOperation UnloadSceneAsync(string sceneName) { return Done(Unload(scenes.FirstOrDefault(s => s.name == sceneName))); }

		static AsyncOperation Done(bool ok)
		{
			if (!ok) return null;
			var op = new AsyncOperation();
			op.Complete();
			return op;
		}

		static bool Unload(SceneData scene)
		{
			if (scene == null || !scenes.Contains(scene) || scenes.Count == 1) return false;
			DestroyContent(scene);
			scenes.Remove(scene);
			scene.loaded = false;
			EngineHost.Changed();
			if (active == scene) active = scenes[0];
			return true;
		}

		static void DestroyContent(SceneData scene)
		{
			foreach (GameObject go in EngineHost.LiveObjects().Where(g => g.transform.parent == null && g.sceneData == scene)) EngineHost.DestroyNow(go);
		}

		/// <summary>Loads are done in request order; one held back by allowSceneActivation holds back the rest.</summary>
		internal static void ProcessLoads()
		{
			while (requests.Count > 0)
			{
				LoadRequest r = requests[0];
				if (r.async && r.op.progress < 0.9f)
				{
					r.op.progress = 0.9f;
					return;
				}
				if (!r.op.allowSceneActivation) return;
				requests.RemoveAt(0);
				Load(r);
				if (r.async) return;
			}
		}

		static void Load(LoadRequest r)
		{
			var scene = new SceneData(r.name);
			if (r.mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in scenes.ToList())
				{
					DestroyContent(old);
					old.loaded = false;
					EngineHost.Changed();
				}
				scenes.Clear();
				active = scene;
				Time.timeSinceLevelLoad = 0f;
			}
			scenes.Add(scene);
			EngineHost.Changed();
			loading = scene;
			try { EngineHost.SceneBuilder?.Invoke(r.name); }
			catch (Exception e) { EngineHost.LogException(e); }
			finally { loading = null; }
			r.op.Complete();
		}

		internal static void Reset()
		{
			scenes.Clear();
			requests.Clear();
			active = loading = null;
			DontDestroyScene.loaded = false;
			DontDestroyScene = new SceneData("DontDestroyOnLoad");
			EngineHost.Changed();
		}
	}
}
