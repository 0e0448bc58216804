// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform). Not the engine: only what the game's scripts call,
// with Unity's "destroyed == null" rule, end-of-frame destruction, scene membership and
// Instantiate that deep-clones a hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		internal readonly int id = nextId++;
		internal bool destroyed;
		string objectName = string.Empty;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public int GetInstanceID() { return id; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		// Collections find an object by identity; a destroyed one also equals null.
		public override bool Equals(object other)
		{
			return other == null ? IsNull(this) : ReferenceEquals(this, other);
		}

		public override int GetHashCode() { return id; }

		/// <summary>
		/// This gives only the name, while Unity's ToString adds the type in parentheses after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object obj) { Engine.Destroy(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			// This marks the hierarchy's root for any object given, while Unity keeps only root
			// objects and warns when given a child.
			if (go != null) go.transform.Root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return Engine.Instantiate(original); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool keep;
		internal bool isPrefab;
		internal bool active = true;
		/// <summary>
		/// This is a plain field with no range check, while Unity's layer property accepts only 0
		/// to 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			Add(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal bool InScene { get { return !destroyed && !transform.Root.gameObject.isPrefab; } }

		/// <summary>
		/// Activating here only wakes objects not yet woken, and no OnEnable or OnDisable is sent.
		/// Unity sends them on every change of active state and of a Behaviour's enabled.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			if (value) Engine.AwakeTree(this);
		}

		internal Component Add(Component c)
		{
			c.go = this;
			components.Add(c);
			if (c is Collider2D) Physics2D.colliders.Add((Collider2D)c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			Component c = Add(Engine.Create(componentType));
			if (Engine.ShouldAwake(this)) Engine.Awake(c);
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Engine.Collect<T>(this, false); }
		public Component GetComponentInChildren(Type type) { return Engine.FindInChildren(this, type); }
		public T GetComponentInChildren<T>() { return (T)(object)Engine.FindInChildren(this, typeof(T)); }
		public Component[] GetComponentsInChildren(Type type) { return Engine.Collect<Component>(this, true, type); }
		public T[] GetComponentsInChildren<T>() { return Engine.Collect<T>(this, true); }

		public static GameObject Find(string name)
		{
			foreach (GameObject g in Engine.objects.ToArray())
				if (g.InScene && g.activeInHierarchy && g.name == name) return g;
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
		public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	/// <summary>
	/// This has no effect here, since scripts run only under Step, while Unity also runs marked
	/// scripts in the editor outside play mode.
	/// </summary>
	public class ExecuteInEditMode : Attribute
	{
	}

	public sealed class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform Root { get { return parentTransform == null ? this : parentTransform.Root; } }

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				SetParentKeepingLocal(value);
				position = pos;
				rotation = rot;
				localScale = value == null ? scale : Vector3.Divide(scale, value.lossyScale);
			}
		}

		internal void SetParentKeepingLocal(Transform value)
		{
			if (parentTransform != null) parentTransform.children.Remove(this);
			parentTransform = value;
			if (value != null) value.children.Add(this);
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentTransform == null ? q : parentTransform.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 w)
		{
			Vector3 q = parentTransform == null ? w : parentTransform.InverseTransformPoint(w);
			return Vector3.Divide(Quaternion.Inverse(localRotation) * (q - localPosition), localScale);
		}

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}
	}
}
