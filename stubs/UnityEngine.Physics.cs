// Plain stand-in for the Unity engine: colliders as axis-aligned boxes, Raycast and OverlapBox against
// them, and the trigger and collision messages sent when boxes start, keep and stop overlapping (one of
// the pair needs a Rigidbody, as in the engine). There is no real physics engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

	public struct Ray
	{
		Vector3 dir;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }
		public Vector3 origin;
		public Vector3 direction { get { return dir; } set { dir = value.normalized; } }
		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}

	public struct RaycastHit
	{
		public Collider collider { get; internal set; }
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
		public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
	}

	public class Collider : Component
	{
		[SerializeField] bool enabledValue = true;
		public bool isTrigger;
		public bool enabled { get { return enabledValue; } set { enabledValue = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public Vector3 ClosestPointOnBounds(Vector3 position)
		{
			Bounds b = bounds;
			return Vector3.Max(b.min, Vector3.Min(b.max, position));
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 half = Vector3.Scale(size, transform.lossyScale) * 0.5f;
				Quaternion r = transform.rotation;
				Vector3 ax = r * new Vector3(half.x, 0, 0), ay = r * new Vector3(0, half.y, 0), az = r * new Vector3(0, 0, half.z);
				var extents = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
				return new Bounds(transform.TransformPoint(center), extents * 2f);
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public bool useGravity = true;
		public Vector3 velocity;
	}

	public class Collision
	{
		internal Collision(Collider collider) { this.collider = collider; }
		public Collider collider { get; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}

	public class Collision2D
	{
		public Collider2D collider { get; internal set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public const int AllLayers = ~0;
		public static bool queriesHitTriggers = true;
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> colliders;
		static List<GameObject> collidersFrom;

		static IEnumerable<Collider> Colliders()
		{
			List<GameObject> live = EngineHost.LiveObjects();
			if (collidersFrom != live)
			{
				colliders = new List<Collider>();
				foreach (GameObject go in live)
					if (go.activeInHierarchy)
						foreach (Component c in go.components)
							if (c is Collider col) colliders.Add(col);
				collidersFrom = live;
			}
			return colliders.Where(c => c.enabled && !c.destroyed);
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray.origin, ray.direction, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask); }
		public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray.origin, ray.direction, out _, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, out _, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(origin, direction, out hitInfo, maxDistance, DefaultRaycastLayers); }

		/// <summary>The nearest box the ray enters within maxDistance; boxes that hold the origin are not hit.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction query = QueryTriggerInteraction.UseGlobal)
		{
			hitInfo = default(RaycastHit);
			Vector3 dir = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				if (c.isTrigger && (query == QueryTriggerInteraction.Ignore || (query == QueryTriggerInteraction.UseGlobal && !queriesHitTriggers))) continue;
				Bounds b = c.bounds;
				if (b.Contains(origin)) continue;
				if (Enter(b, origin, dir, out float dist, out Vector3 normal) && dist <= best)
				{
					best = dist;
					found = true;
					hitInfo = new RaycastHit { collider = c, distance = dist, point = origin + dir * dist, normal = normal };
				}
			}
			return found;
		}

		static bool Enter(Bounds b, Vector3 o, Vector3 d, out float dist, out Vector3 normal)
		{
			float tMin = 0f, tMax = float.MaxValue;
			normal = Vector3.zero;
			float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, lo = { b.min.x, b.min.y, b.min.z }, hi = { b.max.x, b.max.y, b.max.z };
			dist = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(dd[axis]) < 1e-8f)
				{
					if (oo[axis] < lo[axis] || oo[axis] > hi[axis]) return false;
					continue;
				}
				float t1 = (lo[axis] - oo[axis]) / dd[axis], t2 = (hi[axis] - oo[axis]) / dd[axis];
				float sign = -1f;
				if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; sign = 1f; }
				if (t1 > tMin)
				{
					tMin = t1;
					normal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
				}
				tMax = Math.Min(tMax, t2);
				if (tMin > tMax) return false;
			}
			dist = tMin;
			return true;
		}

		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents)
		{
			var box = new Bounds(center, halfExtents * 2f);
			return Colliders().Where(c => c.bounds.Intersects(box)).ToArray();
		}

		/// <summary>Sends OnTriggerEnter/Stay/Exit (a trigger in the pair) or OnCollisionEnter/Stay/Exit to both objects.</summary>
		internal static void Simulate()
		{
			List<Collider> all = Colliders().ToList();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
			{
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || (a.attachedRigidbody == null && b.attachedRigidbody == null)) continue;
					if (a.attachedRigidbody != null && a.attachedRigidbody == b.attachedRigidbody) continue;
					if (a.bounds.Intersects(b.bounds)) now.Add((a, b));
				}
			}
			foreach (var pair in now) Notify(pair, touching.Contains(pair) ? "Stay" : "Enter");
			foreach (var pair in touching.ToList())
				if (!now.Contains(pair) && pair.Item1 && pair.Item2) Notify(pair, "Exit");
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Notify((Collider a, Collider b) pair, string phase)
		{
			bool trigger = pair.a.isTrigger || pair.b.isTrigger;
			Send(pair.a, pair.b, trigger, phase);
			Send(pair.b, pair.a, trigger, phase);
		}

		static void Send(Collider self, Collider other, bool trigger, string phase)
		{
			if (!self) return;
			object arg = trigger ? (object)other : new Collision(other);
			foreach (Component c in self.gameObject.components.ToList())
				if (c is MonoBehaviour && !c.destroyed) EngineHost.Send(c, (trigger ? "OnTrigger" : "OnCollision") + phase, arg);
		}
	}
}
