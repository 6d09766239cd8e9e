// Plain stand-in for the Unity engine: GameObject, Component, Behaviour, MonoBehaviour, Transform and
// RectTransform. Objects keep their components, hierarchy and pose; EngineHost sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal SceneData sceneData;
		/// <summary>
		/// Any string is accepted as a tag here, whereas Unity throws when a tag that is not
		/// defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool rect)
		{
			this.name = name;
			isAsset = EngineHost.BuildingAssets;
			AttachComponent(rect ? new RectTransform() : new Transform());
			if (!isAsset)
			{
				sceneData = EngineHost.SceneForNewObjects();
				EngineHost.Register(this);
			}
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return (Transform)components[0]; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject.activeSelfValue) return false;
				return true;
			}
		}
		public Scene scene { get { return new Scene(RootScene); } }
		internal SceneData RootScene { get { return transform.root.gameObject.sceneData; } }
		internal bool IsLive { get { return !isAsset && !destroyed; } }

		public bool CompareTag(string tag) { return this.tag == tag; }

		internal void AttachComponent(Component c)
		{
			c.go = this;
			components.Add(c);
			EngineHost.Changed();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		/// <summary>
		/// DisallowMultipleComponent is not checked, so a second copy of such a component is added,
		/// whereas Unity refuses to add it and returns null.
		/// </summary>
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			}
			if (type == typeof(RectTransform) && !(transform is RectTransform))
			{
				var rect = new RectTransform();
				rect.go = this;
				rect.TakeOver(transform);
				components[0] = rect;
				EngineHost.Changed();
				return rect;
			}
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.InitSerializedFields(c);
			AttachComponent(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(components.OfType<T>()); }
		public Component[] GetComponents(Type type) { return components.Where(type.IsInstanceOfType).ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
		public Component GetComponentInChildren(Type type, bool includeInactive) { return Descend(type, includeInactive).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Descend(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return Descend(type, includeInactive).ToArray(); }

		public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
		public Component GetComponentInParent(Type type)
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy && !isAsset) continue;
				Component c = t.gameObject.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			for (Transform t = transform; t != null; t = t.parent)
				if (includeInactive || t.gameObject.activeInHierarchy || isAsset) list.AddRange(t.gameObject.components.OfType<T>());
			return list.ToArray();
		}

		IEnumerable<Component> Descend(Type type, bool includeInactive)
		{
			if (!includeInactive && !isAsset && !activeInHierarchy) yield break;
			foreach (Component c in components) if (type.IsInstanceOfType(c)) yield return c;
			foreach (Transform child in transform.children.ToList())
			{
				if (!includeInactive && !child.gameObject.activeSelfValue) continue;
				foreach (Component c in child.gameObject.Descend(type, includeInactive)) yield return c;
			}
		}

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			bool wasActive = activeInHierarchy;
			activeSelfValue = value;
			EngineHost.Changed();
			if (isAsset) return;
			bool nowActive = activeInHierarchy;
			if (!wasActive && nowActive) EngineHost.Activate(this);
			else if (wasActive && !nowActive) EngineHost.Deactivate(this);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			// The options argument is ignored, so a message that finds no receiver passes
			// silently, whereas Unity logs an error under RequireReceiver.
			foreach (Component c in components.ToList()) if (c is MonoBehaviour) EngineHost.Send(c, methodName, value);
		}
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// As with SendMessage, the options are ignored and a missing receiver is never
			// reported, unlike Unity under RequireReceiver.
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>()) EngineHost.Send(b, methodName, value);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/"))
				{
					Transform root = go.transform.parent == null ? go.transform : null;
					Transform found = root != null && name.TrimStart('/').StartsWith(root.name + "/") ? root.Find(name.TrimStart('/').Substring(root.name.Length + 1)) : null;
					if (found) return found.gameObject;
				}
				else if (go.name == name) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		/// <summary>
		/// A tag that is not defined simply gives an empty array in this stub, unlike Unity, which
		/// throws for it.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) { return EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool awoken;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) { return go.tag == tag; }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public void GetComponents<T>(List<T> results) { go.GetComponents(results); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return go.GetComponentsInParent<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool enabledValue = true;
		[NonSerialized] internal bool enableCalled;
		[NonSerialized] internal bool started;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (go != null && go.IsLive && awoken && go.activeInHierarchy)
				{
					if (value) EngineHost.Enable(this);
					else EngineHost.Disable(this);
				}
			}
		}
		public bool isActiveAndEnabled { get { return enabledValue && go != null && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout = true;

		public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var routine = EngineHost.Send(this, methodName, value) as IEnumerator;
			return routine == null ? null : EngineHost.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(IEnumerator routine) { EngineHost.StopCoroutines(this, c => c.Root == routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.StopCoroutines(this, c => c == routine); }
		public void StopCoroutine(string methodName) { EngineHost.StopCoroutines(this, c => c.MethodName == methodName); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this, c => true); }

		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { EngineHost.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { EngineHost.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return EngineHost.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return EngineHost.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class Transform : Component, IEnumerable
	{
		[NonSerialized] internal Transform parentValue;
		[NonSerialized] internal readonly List<Transform> children = new List<Transform>();
		Vector3 localPositionValue = Vector3.zero;
		Quaternion localRotationValue = Quaternion.identity;
		Vector3 localScaleValue = Vector3.one;
		public bool hasChanged;

		internal void CopyLocalFrom(Transform other)
		{
			localPositionValue = other.localPositionValue;
			localRotationValue = other.localRotationValue;
			localScaleValue = other.localScaleValue;
			if (this is RectTransform rt && other is RectTransform ort) rt.CopyRectFrom(ort);
		}

		internal void TakeOver(Transform old)
		{
			CopyLocalFrom(old);
			parentValue = old.parentValue;
			if (parentValue != null) parentValue.children[parentValue.children.IndexOf(old)] = this;
			children.AddRange(old.children);
			foreach (Transform c in children) c.parentValue = this;
			old.children.Clear();
			old.destroyed = true;
		}

		public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
		public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (p == parentValue) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			SceneData oldScene = go.RootScene;
			bool wasActive = go.activeInHierarchy;
			SetParentRaw(p);
			if (p == null) { go.sceneData = oldScene; EngineHost.Changed(); }
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				localScaleValue = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (go.IsLive)
			{
				bool nowActive = go.activeInHierarchy;
				if (!wasActive && nowActive) EngineHost.Activate(go);
				else if (wasActive && !nowActive) EngineHost.Deactivate(go);
			}
		}

		static float Div(float a, float b) { return b == 0f ? a : a / b; }

		internal void SetParentRaw(Transform p)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
			EngineHost.Changed();
		}

		public int GetSiblingIndex() { return parentValue != null ? parentValue.children.IndexOf(this) : 0; }
		public void SetSiblingIndex(int index)
		{
			if (parentValue == null) return;
			List<Transform> list = parentValue.children;
			list.Remove(this);
			list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }
		public void DetachChildren() { foreach (Transform c in children.ToList()) c.SetParent(null); }
		public bool IsChildOf(Transform p) { for (Transform t = this; t != null; t = t.parentValue) if (t == p) return true; return false; }

		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; hasChanged = true; } }
		public Quaternion localRotation { get { return localRotationValue; } set { localRotationValue = value; hasChanged = true; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; hasChanged = true; } }
		public Vector3 localEulerAngles { get { return localRotationValue.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScaleValue;
				return parentValue == null ? s : Vector3.Scale(parentValue.lossyScale, s);
			}
		}
		public Quaternion rotation
		{
			get { return parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 position
		{
			get { return parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue); }
			set { localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 TransformPoint(float x, float y, float z) { return TransformPoint(new Vector3(x, y, z)); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }
		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }
		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.Self ? TransformDirection(translation) : translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Translate(float x, float y, float z, Space relativeTo) { Translate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
		public void Rotate(Vector3 eulers, Space relativeTo)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(float x, float y, float z, Space relativeTo) { Rotate(new Vector3(x, y, z), relativeTo); }
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotationValue * q;
			else rotation = q * rotation;
		}
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir);
		}
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// anchoredPosition is a plain field that is not tied to localPosition, whereas in Unity
		/// setting either one moves the other.
		/// </summary>
		public Vector2 anchoredPosition = Vector2.zero;
		public Vector2 sizeDelta = new Vector2(100f, 100f);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);

		internal void CopyRectFrom(RectTransform o)
		{
			anchorMin = o.anchorMin; anchorMax = o.anchorMax; anchoredPosition = o.anchoredPosition; sizeDelta = o.sizeDelta; pivot = o.pivot;
		}

		/// <summary>The size is the parent's rect between the anchors plus sizeDelta; a root is the screen.</summary>
		public Rect rect
		{
			get
			{
				Vector2 parentSize = parentValue is RectTransform p ? p.rect.size : new Vector2(Screen.width, Screen.height);
				Vector2 size = new Vector2(parentSize.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, parentSize.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}
	}
}
