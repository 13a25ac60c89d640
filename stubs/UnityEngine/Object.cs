// Stand-in for Unity (the engine): a plain stand-in that lets the scripts run, not Unity itself.
// Objects, game objects, components and transforms, with the part of Unity's behaviour the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId;
		readonly int _id = ++_nextId;
		internal bool _destroyed;
		string _name = string.Empty;

		public virtual string name { get { return _name; } set { _name = value; } }

		public int GetInstanceID() { return _id; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o._destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		public static bool operator ==(Object a, Object b)
		{
			// Two different destroyed objects compare equal here. Unity compares their instance
			// IDs, so it gives false for them.
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }

		public override int GetHashCode() { return _id; }

		public override string ToString() { return name; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Clone(original); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Host.Clone(original);
			Transform t = copy is GameObject go ? go.transform : (copy as Component)?.transform;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}

		public static void Destroy(Object obj) { Host.DestroyLater(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject._keep = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in Host.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				Component c = go.GetComponent(type);
				if (c != null) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _isAsset;
		internal bool _keep;
		public int layer;

		public GameObject(string name) : this(name, true) { }

		internal GameObject(string name, bool register)
		{
			this.name = name;
			Transform t = new Transform();
			t._go = this;
			_components.Add(t);
			if (register) Host.Register(this);
		}

		public Transform transform { get { return (Transform)_components[0]; } }

		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!_activeSelf || _isAsset || _destroyed) return false;
				Transform p = transform.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			Host.ActivityChanged(this, was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			Host.FillEmptyFields(c);
			c._go = this;
			_components.Add(c);
			if (activeInHierarchy) Host.Wake(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			return _components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (Component c in t.gameObject._components)
				if (c is T item && !c._destroyed) found.Add(item);
			for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), includeInactive, found);
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in _components.ToArray())
				if (!c._destroyed) Host.Send(c, methodName, value);
		}

		/// <summary>
		/// The name is compared whole, so a hierarchy path such as "Parent/Child" matches nothing
		/// here, unlike Unity, which follows the path down the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Host.SceneObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);
		}
	}

	public class Component : Object
	{
		internal GameObject _go;
		internal bool _awake;
		internal bool _started;

		public GameObject gameObject { get { return _go; } }

		public Transform transform { get { return _go.transform; } }

		public override string name { get { return _go.name; } set { _go.name = value; } }

		public T GetComponent<T>() { return _go.GetComponent<T>(); }

		public T GetComponentInChildren<T>() { return _go.GetComponentInChildren<T>(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _go.GetComponentsInChildren<T>(includeInactive); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				if (_go != null && _go.activeInHierarchy && _awake) Host.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { Host.StopCoroutine(routine); }
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour _owner;
		internal IEnumerator _routine;
		internal object _waitFor;
		internal int _frame;
		internal bool _done;
	}

	public class Transform : Component
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return _parent; }
			// Setting the parent keeps localPosition and localRotation, so the world position
			// moves. Unity's parent setter keeps the world position instead.
			set
			{
				bool was = _go.activeInHierarchy;
				_parent?._children.Remove(this);
				_parent = value;
				value?._children.Add(this);
				Host.ActivityChanged(_go, was);
			}
		}

		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public int childCount { get { return _children.Count; } }

		public Transform GetChild(int index) { return _children[index]; }

		public Vector3 position
		{
			// The world position adds only the parent's position and ignores its rotation and
			// scale, which Unity applies.
			get { return _parent == null ? localPosition : _parent.position + localPosition; }
			set { localPosition = _parent == null ? value : value - _parent.position; }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : Quaternion.Euler(_parent.rotation.eulerAngles + localRotation.eulerAngles); }
			set { localRotation = _parent == null ? value : Quaternion.Euler(value.eulerAngles - _parent.rotation.eulerAngles); }
		}

		public void LookAt(Transform target)
		{
			Vector3 d = target.position - position;
			float yaw = (float)(Math.Atan2(d.x, d.z) * 180.0 / Math.PI);
			float pitch = (float)(-Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180.0 / Math.PI);
			rotation = Quaternion.Euler(pitch, yaw, 0f);
		}

		/// <summary>
		/// Only the world position is subtracted here. Unity also undoes the transform's rotation
		/// and scale.
		/// </summary>
		public Vector3 InverseTransformPoint(Vector3 worldPosition) { return worldPosition - position; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}
