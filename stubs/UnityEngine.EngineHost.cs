// Plain stand-in for the Unity engine: the player loop. The host calls EngineHost.RunFrame to run one
// frame; the engine's messages, coroutines, Invoke, Time and Destroy are driven from here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeSinceLevelLoad { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public virtual void Reset() { }
	}

	public sealed class WaitForSecondsRealtime : CustomYieldInstruction
	{
		readonly float until;
		public WaitForSecondsRealtime(float time) { until = Time.realtimeSinceStartup + time; }
		public override bool keepWaiting { get { return Time.realtimeSinceStartup < until; } }
	}

	public sealed class WaitUntil : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return !predicate(); } }
	}

	public sealed class WaitWhile : CustomYieldInstruction
	{
		readonly Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
		public override bool keepWaiting { get { return predicate(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator Root;
		internal string MethodName;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool done;
		internal object wait;
		internal int yieldFrame;
		internal float readyTime;
	}

	public static class EngineHost
	{
		enum Phase { Fixed, Update, EndOfFrame }

		sealed class Scope : IDisposable
		{
			readonly Action onDispose;
			public Scope(Action onDispose) { this.onDispose = onDispose; }
			public void Dispose() { onDispose(); }
		}

		sealed class InvokeCall { public MonoBehaviour owner; public string method; public float time; public float repeat; }

		static readonly List<GameObject> live = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<InvokeCall> invokes = new List<InvokeCall>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static int assetDepth, suspendDepth;

		/// <summary>Builds the content of a scene when it loads; new objects go into that scene.</summary>
		public static Action<string> SceneBuilder;

		/// <summary>Exceptions thrown by game code inside messages and coroutines, as logged.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		internal static bool BuildingAssets { get { return assetDepth > 0; } }
		internal static bool MessagesSuspended { get { return suspendDepth > 0; } }

		internal static IDisposable AssetScope() { assetDepth++; return new Scope(() => assetDepth--); }
		internal static IDisposable SuspendMessages() { suspendDepth++; return new Scope(() => suspendDepth--); }

		internal static SceneData SceneForNewObjects() { return SceneManager.SceneForNewObjects(); }
		internal static void Register(GameObject go) { live.Add(go); Changed(); }

		static int version, liveVersion = -1, behavioursVersion = -1;
		static List<GameObject> liveObjects;
		static List<Behaviour> activeBehaviours;

		/// <summary>Objects, components, activity, parents or scenes changed: the cached lists are rebuilt.</summary>
		internal static void Changed() { version++; }

		internal static List<GameObject> LiveObjects()
		{
			if (liveVersion != version)
			{
				liveObjects = live.Where(g => !g.destroyed && g.RootScene != null && g.RootScene.loaded).ToList();
				liveVersion = version;
			}
			return liveObjects;
		}

		/// <summary>Runs one frame of deltaTime seconds.</summary>
		public static void RunFrame(float deltaTime = 1f / 60f)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			Time.unscaledTime += deltaTime;
			Time.timeSinceLevelLoad += Time.deltaTime;
			// realtimeSinceStartup moves on by the frame's given deltaTime rather than by
			// wall-clock time as in Unity, so WaitForSecondsRealtime counts simulated seconds.
			Time.realtimeSinceStartup += deltaTime;
			Input.BeginFrame();

			SceneManager.ProcessLoads();
			RunStarts();
			// FixedUpdate and the physics step run exactly once per frame, and only while scaled
			// time advances, with deltaTime set to fixedDeltaTime for the call. Unity instead runs
			// them zero or more times per frame, so that they keep pace with fixedDeltaTime.
			if (Time.deltaTime > 0f)
			{
				float dt = Time.deltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Physics.Simulate();
				Time.deltaTime = dt;
				ResumeCoroutines(Phase.Fixed);
			}
			RunStarts();
			Broadcast("Update");
			ResumeCoroutines(Phase.Update);
			RunInvokes();
			Broadcast("LateUpdate");
			ResumeCoroutines(Phase.EndOfFrame);
			ProcessDestroyQueue();
			Input.EndFrame();
		}

		/// <summary>Runs frames until the given game time has passed.</summary>
		public static void RunFor(float seconds, float deltaTime = 1f / 60f)
		{
			for (float t = 0f; t < seconds; t += deltaTime) RunFrame(deltaTime);
		}

		/// <summary>Destroys every object and clears the loop, time, input and scenes (for a fresh start).</summary>
		public static void Reset()
		{
			foreach (GameObject go in live.ToList()) if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
			live.Clear(); Changed(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); Exceptions.Clear();
			SceneManager.Reset();
			Input.Reset();
			PlayerPrefs.Forget();
			Time.timeScale = 1f;
			Time.time = Time.unscaledTime = Time.timeSinceLevelLoad = 0f;
			Application.isQuitting = false;
		}

		static void RunStarts()
		{
			foreach (Behaviour b in ActiveBehaviours())
			{
				if (b.started || !b.awoken || !b.isActiveAndEnabled) continue;
				b.started = true;
				object result = Send(b, "Start", null);
				if (result is IEnumerator routine && b is MonoBehaviour mb) StartCoroutine(mb, routine, null);
			}
		}

		static List<Behaviour> ActiveBehaviours()
		{
			if (behavioursVersion != version)
			{
				var list = new List<Behaviour>();
				foreach (GameObject go in LiveObjects())
				{
					if (!go.activeInHierarchy) continue;
					foreach (Component c in go.components) if (c is Behaviour b) list.Add(b);
				}
				activeBehaviours = list;
				behavioursVersion = version;
			}
			return activeBehaviours;
		}

		static void Broadcast(string message)
		{
			foreach (Behaviour b in ActiveBehaviours())
			{
				if (b.started && b.isActiveAndEnabled && !b.destroyed) Send(b, message, null);
			}
		}

		internal static object Send(Component target, string name, object arg)
		{
			MethodInfo m = FindMethod(target.GetType(), name, arg);
			if (m == null) return null;
			try
			{
				return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException ?? e);
				return null;
			}
		}

		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		static MethodInfo FindMethod(Type type, string name, object arg)
		{
			var key = (type, name + (arg == null ? "" : "/" + arg.GetType().FullName));
			lock (methods)
			{
				if (methods.TryGetValue(key, out MethodInfo cached)) return cached;
				MethodInfo found = null, fallback = null;
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name != name || m.IsAbstract || m.ContainsGenericParameters) continue;
						ParameterInfo[] ps = m.GetParameters();
						if (arg == null ? ps.Length == 0 : ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)) { found = m; break; }
						if (ps.Length == 0 && fallback == null) fallback = m;
					}
				}
				found = found ?? fallback;
				return methods[key] = found;
			}
		}

		internal static void ComponentAdded(Component c)
		{
			if (!c.go.IsLive || MessagesSuspended || !c.go.activeInHierarchy) return;
			Awaken(c);
		}

		static void Awaken(Component c)
		{
			if (!c.awoken)
			{
				c.awoken = true;
				Send(c, "Awake", null);
			}
			if (c is Behaviour b && b.enabledValue && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) Enable(b);
		}

		internal static void Enable(Behaviour b)
		{
			b.enableCalled = true;
			Send(b, "OnEnable", null);
		}

		internal static void Disable(Behaviour b)
		{
			if (!b.enableCalled) return;
			b.enableCalled = false;
			Send(b, "OnDisable", null);
		}

		/// <summary>Awake and OnEnable for an object that has become active in the hierarchy.</summary>
		internal static void Activate(GameObject go)
		{
			if (!go.IsLive || MessagesSuspended || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToList())
			{
				if (c.destroyed || !go.activeInHierarchy) return;
				Awaken(c);
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				if (child.gameObject.activeSelfValue) Activate(child.gameObject);
			}
		}

		/// <summary>OnDisable for an object that is no longer active in the hierarchy; its coroutines stop.</summary>
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToList())
			{
				if (c is Behaviour b) Disable(b);
				if (c is MonoBehaviour mb) StopCoroutines(mb, r => true);
			}
			foreach (Transform child in go.transform.children.ToList())
			{
				if (child.gameObject.activeSelfValue) Deactivate(child.gameObject);
			}
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (obj.destroyQueued) return;
			obj.destroyQueued = t <= 0f;
			destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void ProcessDestroyQueue()
		{
			foreach (var pair in destroyQueue.ToList())
			{
				if (pair.Value > Time.time) continue;
				destroyQueue.Remove(pair);
				if (pair.Key) DestroyNow(pair.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go)
			{
				bool wasActive = go.IsLive && go.activeInHierarchy;
				foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToList()) DestroyComponent(c, wasActive);
				go.transform.SetParentRaw(null);
				go.destroyed = true;
				live.Remove(go);
				Changed();
			}
			else if (obj is Component c)
			{
				if (c is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
				DestroyComponent(c, c.go.IsLive && c.go.activeInHierarchy);
				c.go.components.Remove(c);
				Changed();
			}
			else obj.destroyed = true;
		}

		static void DestroyComponent(Component c, bool active)
		{
			if (c.destroyed) return;
			if (active && c is Behaviour b) Disable(b);
			if (c.awoken) Send(c, "OnDestroy", null);
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb, r => true);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null) return null;
			if (!owner.go.IsLive || !owner.go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, Root = routine, MethodName = methodName };
			c.stack.Push(routine);
			coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Stand-in only: whether coroutines started on the behaviour are still running.</summary>
		public static bool HasCoroutines(MonoBehaviour owner)
		{
			return coroutines.Any(c => c.owner == (object)owner && !c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.owner == (object)owner && match(c))
				{
					c.done = true;
					coroutines.Remove(c);
				}
			}
		}

		static void Step(Coroutine c)
		{
			while (!c.done)
			{
				if (c.stack.Count == 0) { Finish(c); return; }
				IEnumerator e = c.stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { LogException(ex); Finish(c); return; }
				if (c.done) return;
				if (!moved) { c.stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
				c.wait = y;
				c.yieldFrame = Time.frameCount;
				if (y is WaitForSeconds ws) c.readyTime = Time.time + ws.seconds;
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			coroutines.Remove(c);
		}

		static bool Ready(Coroutine c, Phase phase)
		{
			switch (c.wait)
			{
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Phase.Fixed && Time.frameCount > c.yieldFrame;
				case WaitForSeconds _: return phase == Phase.Update && Time.frameCount > c.yieldFrame && Time.time >= c.readyTime;
				case Coroutine other: return phase == Phase.Update && other.done;
				case AsyncOperation op: return phase == Phase.Update && op.isDone;
				default: return phase == Phase.Update && Time.frameCount > c.yieldFrame;
			}
		}

		static void ResumeCoroutines(Phase phase)
		{
			foreach (Coroutine c in coroutines.ToList())
			{
				if (c.done || !Ready(c, phase)) continue;
				if (!c.owner || !c.owner.go.activeInHierarchy) { Finish(c); continue; }
				Step(c);
			}
		}

		internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
		{
			invokes.Add(new InvokeCall { owner = owner, method = method, time = Time.time + delay, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string method)
		{
			return invokes.Any(i => i.owner == (object)owner && (method == null || i.method == method));
		}

		static void RunInvokes()
		{
			foreach (InvokeCall call in invokes.ToList())
			{
				if (call.time > Time.time) continue;
				if (call.repeat > 0f) call.time += call.repeat;
				else invokes.Remove(call);
				if (call.owner) Send(call.owner, call.method, null);
			}
		}

		internal static void SendToAll(string message)
		{
			foreach (Behaviour b in ActiveBehaviours()) if (b is MonoBehaviour) Send(b, message, null);
		}
	}
}
