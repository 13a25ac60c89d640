// Stand-in for Unity (the engine): a plain stand-in that lets the scripts run, not Unity itself.
// The host's part: what Unity's player loop does (messages, frames, coroutines, clones, destroys),
// plus the few members the player and the tests use to drive it (marked "host's").
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static int _frame;
		static bool _quitSent;
		static readonly List<GameObject> _objects = new List<GameObject>();
		static readonly List<Object> _toDestroy = new List<Object>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();
		static readonly MethodInfo _memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		internal static readonly Dictionary<string, Object> _prefabs = new Dictionary<string, Object>();
		internal static readonly List<Touch> _touches = new List<Touch>(), _nextTouches = new List<Touch>();
		internal static readonly HashSet<KeyCode> _keysUp = new HashSet<KeyCode>(), _nextKeysUp = new HashSet<KeyCode>();

		/// <summary>The host's: true once Application.Quit was called.</summary>
		public static bool QuitRequested { get; internal set; }

		internal static void Register(GameObject go) { _objects.Add(go); }

		internal static IEnumerable<GameObject> SceneObjects()
		{
			return _objects.Where(go => !go._destroyed && !go.transform.root.gameObject._isAsset).ToArray();
		}

		static IEnumerable<Component> ActiveComponents()
		{
			return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go._components.ToArray()).Where(c => !c._destroyed).ToArray();
		}

		#region messages
		internal static void Send(Component target, string name, object arg = null)
		{
			MethodInfo method = Find(target.GetType(), name, arg != null);
			if (method == null) return;
			try
			{
				method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
			}
		}

		static MethodInfo Find(Type type, string name, bool withArg)
		{
			string key = type.FullName + "." + name + withArg;
			if (_methods.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
			{
				MethodInfo[] candidates = t.GetMethods(Members).Where(m => m.Name == name && (m.GetParameters().Length == 0 || withArg && m.GetParameters().Length == 1)).ToArray();
				found = candidates.OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
				if (found != null) break;
			}
			_methods[key] = found;
			return found;
		}

		internal static void Wake(Component c)
		{
			if (!c._awake)
			{
				c._awake = true;
				Send(c, "Awake");
			}
			if (c is Behaviour b && b.enabled && !c._destroyed && c._go.activeInHierarchy) Send(c, "OnEnable");
		}

		internal static void ActivityChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (!was && now) Activate(go);
			else if (was && !now) Deactivate(go);
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (!c._destroyed) Wake(c);
			}
			foreach (Transform child in go.transform._children.ToArray())
			{
				if (go.activeInHierarchy && child.gameObject.activeInHierarchy) Activate(child.gameObject);
			}
		}

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go._components.ToArray())
			{
				if (c is Behaviour b && b.enabled && c._awake) Send(c, "OnDisable");
			}
			foreach (Transform child in go.transform._children.ToArray())
			{
				if (child.gameObject._activeSelf) Deactivate(child.gameObject);
			}
		}
		#endregion

		#region frames
		/// <summary>The host's: runs one frame of the given length.</summary>
		public static void Frame(float deltaTime)
		{
			_frame++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			_touches.Clear();
			_touches.AddRange(_nextTouches);
			_nextTouches.Clear();
			_keysUp.Clear();
			_keysUp.UnionWith(_nextKeysUp);
			_nextKeysUp.Clear();

			Component[] components = ActiveComponents().Where(c => c is Behaviour b && b.enabled && c._awake).ToArray();
			foreach (Component c in components)
			{
				if (c._started || !Running(c)) continue;
				c._started = true;
				Send(c, "Start");
			}
			// FixedUpdate is sent exactly once each frame with the frame's own length, while Unity
			// sends it zero or more times per frame at a fixed step.
			foreach (Component c in components)
				if (Running(c)) Send(c, "FixedUpdate");
			foreach (Component c in components)
				if (Running(c)) Send(c, "Update");

			foreach (Coroutine co in _coroutines.ToArray())
			{
				if (co._done) continue;
				if (co._owner._destroyed || !co._owner.gameObject.activeInHierarchy) { co._done = true; continue; }
				if (co._frame < _frame && (co._waitFor == null || IsDone(co._waitFor))) Step(co);
			}
			_coroutines.RemoveAll(co => co._done);

			// Animators tick after coroutines. No LateUpdate is ever sent, while Unity's loop
			// sends LateUpdate to enabled behaviours after Update.
			foreach (Component c in components)
				if (c is Animator animator && Running(c)) animator.Tick(deltaTime);

			DestroyPending();
			_touches.Clear();
			_keysUp.Clear();
			if (QuitRequested) Quit();
		}

		static bool Running(Component c)
		{
			return !c._destroyed && ((Behaviour)c).enabled && c._go.activeInHierarchy;
		}

		/// <summary>The host's: the touches of the next frame.</summary>
		public static void SetTouches(params TouchPhase[] phases)
		{
			_nextTouches.Clear();
			for (int i = 0; i < phases.Length; i++) _nextTouches.Add(new Touch { phase = phases[i] });
		}

		/// <summary>The host's: a key released in the next frame.</summary>
		public static void SetKeyUp(KeyCode key) { _nextKeysUp.Add(key); }

		/// <summary>The host's: a click on an object, as NGUI's camera sends it.</summary>
		public static void Click(GameObject go)
		{
			if (go != null && go.activeInHierarchy) go.SendMessage("OnClick");
		}

		/// <summary>The host's: the application is paused or resumed.</summary>
		public static void Pause(bool isPause)
		{
			foreach (Component c in ActiveComponents()) Send(c, "OnApplicationPause", isPause);
		}

		/// <summary>The host's: the application quits.</summary>
		public static void Quit()
		{
			if (_quitSent) return;
			_quitSent = QuitRequested = true;
			foreach (Component c in ActiveComponents()) Send(c, "OnApplicationQuit");
		}

		/// <summary>The host's: an asset that Resources.Load finds under the path; a GameObject becomes a prefab.</summary>
		public static void RegisterPrefab(string path, Object asset)
		{
			if (asset is GameObject go)
			{
				go._isAsset = true;
				go._activeSelf = true;
			}
			_prefabs[path] = asset;
		}

		/// <summary>The host's: destroys every object in the scene and stops everything running.</summary>
		public static void Reset()
		{
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null) DestroyNow(go);
			_objects.RemoveAll(go => go._destroyed);
			_toDestroy.Clear();
			_coroutines.Clear();
			_nextTouches.Clear();
			_nextKeysUp.Clear();
			QuitRequested = _quitSent = false;
			Time.time = 0f;
		}
		#endregion

		#region coroutines
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine co = new Coroutine { _owner = owner, _routine = routine };
			Step(co);
			if (!co._done) _coroutines.Add(co);
			return co;
		}

		internal static void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine co in _coroutines)
				if (co._routine == routine) co._done = true;
		}

		static bool IsDone(object wait)
		{
			// Any other yielded value, such as a number or a WaitForSeconds, keeps the coroutine
			// waiting forever here. Unity resumes it on a number the next frame and on a
			// WaitForSeconds after its time.
			return wait is WWW www ? www.isDone : wait is AsyncOperation op ? op.isDone : wait is Coroutine co && co._done;
		}

		static void Step(Coroutine co)
		{
			bool more;
			try
			{
				more = co._routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			co._done = !more;
			co._waitFor = more ? co._routine.Current : null;
			co._frame = _frame;
		}
		#endregion

		#region destroy
		internal static void DestroyLater(Object obj)
		{
			if (!ReferenceEquals(obj, null) && !_toDestroy.Contains(obj)) _toDestroy.Add(obj);
		}

		static void DestroyPending()
		{
			Object[] pending = _toDestroy.ToArray();
			_toDestroy.Clear();
			foreach (Object obj in pending)
			{
				// A Transform queued alone is dropped without a message, where Unity refuses with
				// a logged error; a non-component object is only marked destroyed.
				if (obj is GameObject go) DestroyNow(go);
				else if (obj is Component c && !(c is Transform)) DestroyComponent(c);
				else if (!(obj is Component)) obj._destroyed = true;
			}
			_objects.RemoveAll(go => go._destroyed);
		}

		static void DestroyComponent(Component c)
		{
			if (c._destroyed) return;
			if (c is Behaviour b && b.enabled && c._awake && c._go.activeInHierarchy) Send(c, "OnDisable");
			if (c._awake) Send(c, "OnDestroy");
			c._destroyed = true;
			c._go._components.Remove(c);
		}

		static void DestroyNow(GameObject go, bool top = true)
		{
			if (go._destroyed) return;
			if (top && go.activeInHierarchy) Deactivate(go);
			foreach (Transform child in go.transform._children.ToArray()) DestroyNow(child.gameObject, false);
			foreach (Component c in go._components.ToArray())
			{
				if (c._awake) Send(c, "OnDestroy");
				c._destroyed = true;
			}
			go._destroyed = true;
			go.transform._parent?._children.Remove(go.transform);
			go.transform._parent = null;
		}

		/// <summary>Destroys what a single scene load drops (the host's part of SceneManager).</summary>
		internal static void DropScene()
		{
			foreach (GameObject go in SceneObjects())
				if (go.transform.parent == null && !go._keep) DestroyLater(go);
		}
		#endregion

		#region serialized fields and clones
		/// <summary>The fields Unity's serializer keeps: public or [SerializeField], not delegates.</summary>
		internal static FieldInfo[] SerializedFields(Type type)
		{
			if (_fields.TryGetValue(type, out FieldInfo[] fields)) return fields;
			List<FieldInfo> list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
			{
				list.AddRange(t.GetFields(Members).Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
					&& !f.IsDefined(typeof(NonSerializedAttribute), false) && f.FieldType != typeof(object[]) && !f.IsInitOnly && !f.IsLiteral && !typeof(Delegate).IsAssignableFrom(f.FieldType)));
			}
			return _fields[type] = list.ToArray();
		}

		/// <summary>Serialized strings, lists and arrays start empty rather than null, as Unity's serializer leaves them.</summary>
		internal static void FillEmptyFields(Component c)
		{
			foreach (FieldInfo f in SerializedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, string.Empty);
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		internal static Object Clone(Object original)
		{
			if (!(original is GameObject) && !(original is Component))
			{
				// A shallow copy, so the clone shares arrays, lists and class objects with the
				// original, while Unity's Instantiate builds new copies of the serialized data.
				Object copy = (Object)_memberwiseClone.Invoke(original, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = Build(source, map);
			foreach (KeyValuePair<object, object> pair in map.ToArray())
			{
				if (pair.Key is Component)
					foreach (FieldInfo f in SerializedFields(pair.Key.GetType()))
						f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
			}
			root.name = source.name + "(Clone)";
			foreach (object o in map.Values)
				if (o is GameObject go) Register(go);
			if (root.activeInHierarchy) Activate(root);
			return (Object)map[original];
		}

		static GameObject Build(GameObject source, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name, false);
			copy.layer = source.layer;
			copy._activeSelf = source._activeSelf;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source._components.Skip(1))
			{
				if (c._destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc._go = copy;
				if (c is Behaviour b) ((Behaviour)nc)._enabled = b._enabled;
				copy._components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in source.transform._children)
			{
				GameObject childCopy = Build(child.gameObject, map);
				childCopy.transform._parent = copy.transform;
				copy.transform._children.Add(childCopy.transform);
			}
			return copy;
		}

		static object CopyValue(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			if (value is Object obj) return map.TryGetValue(obj, out object mapped) ? mapped : obj;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
			{
				object copy = _memberwiseClone.Invoke(value, null);
				foreach (FieldInfo f in SerializedFields(value.GetType()))
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				return copy;
			}
			return value;
		}
		#endregion
	}
}
