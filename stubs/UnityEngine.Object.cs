// Plain stand-in for the Unity engine: the Object base, ScriptableObject, Instantiate's copying and
// the inspector attributes. Nothing renders; it only keeps the objects the game's code works with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	/// <summary>
	/// Unity also names the values 16 and 32 (DontSaveInBuild and DontUnloadUnusedAsset), which
	/// this stub lacks, though DontSave and HideAndDontSave keep Unity's combined values.
	/// </summary>
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSave = 52, HideAndDontSave = 61 }

	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objectName = string.Empty;
		internal bool destroyed;
		internal bool destroyQueued;
		public HideFlags hideFlags;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return instanceId; }

		internal bool IsAlive { get { return !destroyed; } }

		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			EngineHost.QueueDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored: an asset is destroyed at once here, where Unity
		/// refuses with an error unless the flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { if (obj) EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.isAsset) return;
			// Only root objects can be kept across loads, as in the engine.
			if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects."); return; }
			go.sceneData = SceneManagement.SceneManager.DontDestroyScene;
			EngineHost.Changed();
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
		/// <summary>
		/// Only live GameObjects and their components are searched, so a ScriptableObject made with
		/// CreateInstance is never found here, though Unity's search also returns loaded
		/// ScriptableObjects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, false, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Cloner.Clone(original, parent, worldPositionStays, null, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, true, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, true, position, rotation); }
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, false, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, false, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, true, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, true, position, rotation); }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = string.Empty;
			Cloner.InitSerializedFields(so);
			return so;
		}
	}

	/// <summary>
	/// Instantiate's copy: public and [SerializeField] fields, with references into the copied hierarchy
	/// pointed at the copy. The engine's own stand-in types copy all their fields but events.
	/// </summary>
	static class Cloner
	{
		const int MaxDepth = 10;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
		static readonly Assembly engineAssembly = typeof(Object).Assembly;

		internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null)
			{
				Object copy = CopyAsset(original);
				copy.name = original.name + "(Clone)";
				return copy;
			}

			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root;
			using (EngineHost.SuspendMessages())
			{
				root = CreateShells(sourceGo, map);
				foreach (var pair in map.ToList())
				{
					if (pair.Key is Component src && !(src is Transform)) CopyFields(src, pair.Value, map);
				}
				root.name = sourceGo.name + "(Clone)";
			}

			Transform t = root.transform;
			if (parent != null) t.SetParent(parent, worldPositionStays);
			else { root.sceneData = EngineHost.SceneForNewObjects(); EngineHost.Changed(); }
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			if (parent == null && !position.HasValue)
			{
				t.localPosition = sourceGo.transform.localPosition;
				t.localRotation = sourceGo.transform.localRotation;
			}

			EngineHost.Activate(root);
			return original is GameObject ? (Object)root : map[original];
		}

		static GameObject CreateShells(GameObject source, Dictionary<Object, Object> map)
		{
			var go = new GameObject(source.name, source.transform is RectTransform);
			go.activeSelfValue = source.activeSelf;
			go.tag = source.tag;
			go.layer = source.layer;
			map[source] = go;
			Transform st = source.transform, t = go.transform;
			map[st] = t;
			t.CopyLocalFrom(st);
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(copy);
				if (c is Behaviour b) ((Behaviour)copy).enabledValue = b.enabledValue;
				map[c] = copy;
			}
			foreach (Transform child in st.children)
			{
				GameObject childCopy = CreateShells(child.gameObject, map);
				childCopy.transform.SetParentRaw(t);
			}
			return go;
		}

		internal static Object CopyAsset(Object original)
		{
			Object copy;
			// A constructor taking the object's own type is used as the copy when there is one;
			// Unity never calls a constructor of the game's types this way, it copies serialized
			// fields.
			ConstructorInfo copyCtor = original.GetType().GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { original.GetType() }, null);
			if (copyCtor != null) copy = (Object)copyCtor.Invoke(new object[] { original });
			else
			{
				copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, null);
			}
			return copy;
		}

		static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0)
		{
			foreach (FieldInfo f in SerializedFields(source.GetType()))
			{
				f.SetValue(target, CopyValue(f.GetValue(source), f.GetValue(target), map, depth));
			}
		}

		static object CopyValue(object value, object fresh, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			Type type = value.GetType();
			if (value is Object obj) return map != null && map.TryGetValue(obj, out Object mapped) ? mapped : obj;
			if (type.IsPrimitive || type.IsEnum || type.IsValueType || value is string) return value;
			if (depth >= MaxDepth || value is Delegate) return fresh;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), null, map, depth + 1), i);
				return copy;
			}
			if (value is IList list && type.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(type);
				foreach (object item in list) copy.Add(CopyValue(item, null, map, depth + 1));
				return copy;
			}
			// An event field keeps the copy's freshly constructed instance, so listeners saved on
			// the original are not carried over, whereas Unity's Instantiate copies an event's
			// persistent listeners.
			if (IsEvent(type)) return fresh ?? Activator.CreateInstance(type, true);
			if (type.IsDefined(typeof(SerializableAttribute), false) || type.Assembly == engineAssembly)
			{
				object copy = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return fresh;
		}

		/// <summary>
		/// As the engine's serializer does, serialized fields of the game's own types are never null:
		/// strings become empty, lists and arrays empty, [Serializable] classes default instances.
		/// </summary>
		internal static void InitSerializedFields(object obj, int depth = 0)
		{
			if (obj.GetType().Assembly == engineAssembly || depth >= MaxDepth) return;
			foreach (FieldInfo f in SerializedFields(obj.GetType()))
			{
				if (f.GetValue(obj) != null) continue;
				Type ft = f.FieldType;
				if (ft == typeof(string)) f.SetValue(obj, string.Empty);
				else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
				else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(obj, Activator.CreateInstance(ft));
				else if (ft.IsClass && !typeof(Object).IsAssignableFrom(ft) && !ft.IsAbstract && ft.IsDefined(typeof(SerializableAttribute), false)
					&& ft.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null) != null)
				{
					object value = Activator.CreateInstance(ft, true);
					f.SetValue(obj, value);
					InitSerializedFields(value, depth + 1);
				}
			}
		}

		static bool IsEvent(Type type)
		{
			for (Type t = type; t != null; t = t.BaseType) if (t.Name == "UnityEventBase") return true;
			return false;
		}

		static FieldInfo[] SerializedFields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
				var fields = new List<FieldInfo>();
				for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
				{
					bool engineType = t.Assembly == engineAssembly;
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
						if (engineType ? f.Name == "go" : !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
						if (!engineType && typeof(IDictionary).IsAssignableFrom(f.FieldType)) continue;
						fields.Add(f);
					}
				}
				return fieldCache[type] = fields.ToArray();
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	public abstract class PropertyAttribute : Attribute { }
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public sealed class TooltipAttribute : PropertyAttribute { public readonly string tooltip; public TooltipAttribute(string tooltip) { this.tooltip = tooltip; } }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : PropertyAttribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
	/// <summary>
	/// The height given here is dropped, as are the line counts of MultilineAttribute and
	/// TextAreaAttribute below; Unity keeps them in readonly fields (height, lines, minLines,
	/// maxLines).
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class MultilineAttribute : PropertyAttribute { public MultilineAttribute() { } public MultilineAttribute(int lines) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class TextAreaAttribute : PropertyAttribute { public TextAreaAttribute() { } public TextAreaAttribute(int minLines, int maxLines) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) : this(requiredComponent) { m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) : this(requiredComponent, requiredComponent2) { m_Type2 = requiredComponent3; }
	}
	/// <summary>
	/// The menu name and order are ignored here, as is ContextMenu's item name below; Unity keeps
	/// them for the editor to read.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } public AddComponentMenu(string menuName, int order) { } }
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
}
