// Stand-in for the Unity engine: objects, components and the transform hierarchy of the one scene.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Keeps every GameObject of the one scene in a list, each with its components and its
	/// Transform first. When an object is made, reparented or switched on, the frame loop is told
	/// so that its scripts awake. Null checks and comparisons treat a removed object as null, as
	/// Unity does.
	/// </summary>
	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool IsGone { get { return destroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsGone; }

		public static bool operator ==(Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : IsNull(this) && other == null; }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Copies a GameObject, or the GameObject of a component, with its children, components and field values
		public static T Instantiate<T>(T original) where T : Object {
			GameObject source = original as GameObject ?? ((Component)(object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Clone(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			copy.transform.localRotation = source.transform.rotation;
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields((Component)pair.Key, (Component)pair.Value, map);
			EngineLoop.Wake(copy);
			return (T)map[original];
		}

		static GameObject Clone(GameObject source, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(source.name) { layer = source.layer, tag = source.tag, activeSelf = source.activeSelf };
			copy.transform.parentTransform = parent;
			if (parent != null) parent.children.Add(copy.transform);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components) {
				if (c is Transform) continue;
				var clone = (Component)Activator.CreateInstance(c.GetType());
				clone.gameObject = copy;
				copy.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in source.transform.children)
				Clone(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map) {
			for (Type t = source.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					// Every instance field is copied, private and unserialised ones included, and
					// a list or other reference that is not an Object is shared with the original.
					// Unity copies only serialised fields and gives the copy its own lists.
					object value = f.GetValue(source);
					if (value is Object o && map.ContainsKey(o)) value = map[o];
					else if (value is Object[] array && typeof(Object).IsAssignableFrom(f.FieldType.GetElementType())) {
						var mapped = (Object[])array.Clone();
						for (int i = 0; i < mapped.Length; i++)
							if (!ReferenceEquals(mapped[i], null) && map.ContainsKey(mapped[i])) mapped[i] = map[mapped[i]];
						value = mapped;
					}
					f.SetValue(copy, value);
				}
			}
		}

		/// <summary>
		/// Only a GameObject can be destroyed here: a component throws on the cast, unlike Unity,
		/// which removes just that component. The object also goes at once, without OnDisable or
		/// OnDestroy, whereas Unity destroys it after the frame's update and calls them.
		/// </summary>
		public static void Destroy(Object obj) {
			((GameObject)obj).Remove();
		}

		/// <summary>
		/// Does nothing here, so the next NewScene removes the object with the rest, whereas Unity
		/// keeps it across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static T FindObjectOfType<T>() where T : Object {
			T[] found = FindObjectsOfType<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			var found = new List<T>();
			foreach (GameObject go in GameObject.all.ToArray())
				if (go.activeInHierarchy)
					found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();

		public int layer;
		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name) {
			this.name = name;
			all.Add(this);
			components.Add(new Transform { gameObject = this });
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy {
			get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			// Only scripts not yet awoken get Awake and OnEnable. Switching an object off or back
			// on calls no OnDisable or OnEnable on its other scripts, as Unity would.
			if (!was) EngineLoop.Wake(this);
		}

		public static GameObject Find(string name) {
			return all.Find(go => go.name == name && go.activeInHierarchy);
		}

		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			EngineLoop.Wake(this);
			return c;
		}

		public T GetComponent<T>() {
			T[] found = GetComponents<T>();
			return found.Length > 0 ? found[0] : default(T);
		}

		internal T[] GetComponents<T>() {
			var found = new List<T>();
			foreach (Component c in components)
				if (c is T t) found.Add(t);
			return found.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.gameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>() {
			var found = new List<T>();
			if (!activeSelf) return found.ToArray();
			found.AddRange(GetComponents<T>());
			foreach (Transform child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found.ToArray();
		}

		// Calls the named method on every component of this object, with the value when the method takes one
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in components.ToArray())
				received |= EngineLoop.Call(c, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		internal void Remove() {
			foreach (Transform child in transform.children.ToArray())
				child.gameObject.Remove();
			if (transform.parent != null) transform.parent.children.Remove(transform);
			destroyed = true;
			all.Remove(this);
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public enum Space { World, Self }

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;

		internal override bool IsGone { get { return destroyed || gameObject.destroyed; } }

		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void Invoke(string methodName, float time) { EngineLoop.Schedule(this, methodName, Time.time + time); }
		public void CancelInvoke() { EngineLoop.Unschedule(this); }
	}

	public class Transform : Component {
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// Keeps the world position and rotation, as Unity does by default
		public void SetParent(Transform newParent) {
			Vector3 p = position;
			Quaternion r = rotation;
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = newParent;
			if (newParent != null) newParent.children.Add(this);
			position = p;
			rotation = r;
			EngineLoop.Wake(gameObject);
		}

		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
			set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
		}

		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 localEulerAngles { set { localRotation = Quaternion.Euler(value); } }

		public void Rotate(Vector3 axis, float angle, Space relativeTo) {
			if (relativeTo == Space.World) rotation = Quaternion.AngleAxis(angle, axis) * rotation;
			else localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}
	}
}
