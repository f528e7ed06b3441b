// Stand-in for Unity (UnityEngine): objects, components, transforms, the lifecycle and coroutines.
// It draws nothing; Engine is the host's side, through which the start program and the tests
// register and load scenes, give input and run frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string _name;

		public virtual string name { get { return _name; } set { _name = value; } }

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			return Engine.Clone(original, t =>
			{
				t.position = position;
				t.rotation = rotation;
			});
		}

		public static void Destroy(Object obj, float t = 0) { Engine.destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }
		/// <summary>
		/// This marks the root of whatever tree the object sits in, even when given a child, unlike
		/// Unity, which applies DontDestroyOnLoad only to root GameObjects and warns otherwise.
		/// </summary>
		public static void DontDestroyOnLoad(Object obj) { ((obj as GameObject) ?? ((Component)obj).gameObject).transform.root.gameObject.keep = true; }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var go in Engine.objects)
				if (go.activeInHierarchy)
					foreach (var c in go.components)
						if (c is T && !c.destroyed)
							return (T)(object)c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal List<Component> components = new List<Component>();
		[NonSerialized] internal bool active = true, inWorld = true, keep;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			Attach(new Transform());
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy
		{
			get
			{
				for (var t = transform; t != null; t = t.parentT)
					if (!t.gameObject.active) return false;
				return inWorld && !destroyed;
			}
		}

		void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (typeof(RectTransform).IsAssignableFrom(type) || typeof(EventSystems.UIBehaviour).IsAssignableFrom(type) || type == typeof(CanvasGroup) || type == typeof(Canvas))
				MakeRect();
			if (type == typeof(RectTransform))
				return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (Engine.Live && activeInHierarchy)
				Engine.Enable(c as MonoBehaviour);
			return c;
		}

		internal void MakeRect()
		{
			if (transform is RectTransform) return;
			var old = transform;
			var rt = new RectTransform { lp = old.lp, lr = old.lr, ls = old.ls, go = this };
			components[0] = rt;
			rt.parentT = old.parentT;
			if (old.parentT != null) old.parentT.children[old.parentT.children.IndexOf(old)] = rt;
			rt.children = old.children;
			foreach (var ch in rt.children) ch.parentT = rt;
		}

		public T GetComponent<T>()
		{
			foreach (var c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(transform, includeInactive, list);
			return list.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> list)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy) return;
			foreach (var c in t.gameObject.components)
				if (c is T) list.Add((T)(object)c);
			foreach (var ch in t.children.ToArray())
				Collect(ch, includeInactive, list);
		}

		public void SetActive(bool value)
		{
			if (value == active) return;
			if (value)
			{
				active = true;
				if (Engine.Live && activeInHierarchy) Engine.Activate(this);
			}
			else
			{
				var was = Engine.Live && activeInHierarchy;
				active = false;
				if (was) Engine.Deactivate(this);
			}
		}

		/// <summary>
		/// No receiver is never an error here, unlike Unity, where the default RequireReceiver
		/// option logs one when no script has the method.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
				mb.Send(methodName, value);
		}

		/// <summary>
		/// The options argument is ignored, so a missing receiver is never reported, unlike Unity.
		/// No value is passed to the receivers.
		/// </summary>
		public void BroadcastMessage(string methodName, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			foreach (var mb in GetComponentsInChildren<MonoBehaviour>())
				mb.Send(methodName);
		}
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled == value) return;
				_enabled = value;
				var mb = this as MonoBehaviour;
				if (mb == null || !Engine.Live || !go.activeInHierarchy) return;
				if (value) Engine.Enable(mb);
				else Engine.Disable(mb);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		[NonSerialized] internal bool awoken, started, onEnabled;

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo Find(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo mi;
			if (!messages.TryGetValue(key, out mi))
			{
				// The most derived type that declares it, private or not.
				for (var t = type; mi == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
					mi = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
				messages[key] = mi;
			}
			return mi;
		}

		internal object Send(string name, object arg = null)
		{
			var mi = Find(GetType(), name);
			if (mi == null) return null;
			try
			{
				return mi.Invoke(this, mi.GetParameters().Length == 0 ? null : new[] { arg });
			}
			catch (TargetInvocationException e)
			{
				Console.Error.WriteLine("Exception in {0}.{1}: {2}", GetType().Name, name, e.InnerException);
				return null;
			}
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!go.activeInHierarchy)
			{
				Debug.Log("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = this };
			c.stack.Push(routine);
			Engine.routines.Add(c);
			c.Run();
			return c;
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine((IEnumerator)Send(methodName)); }

		public void StopAllCoroutines()
		{
			foreach (var c in Engine.routines)
				if (c.owner == this) c.done = true;
		}
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction
	{
		public abstract bool keepWaiting { get; }
	}

	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal bool done;

		internal bool Ready()
		{
			if (wait is CustomYieldInstruction) return !((CustomYieldInstruction)wait).keepWaiting;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			return true;
		}

		internal void Run()
		{
			while (!done)
			{
				var top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Console.Error.WriteLine("Exception in a coroutine of {0}: {1}", owner.GetType().Name, e);
					done = true;
					return;
				}
				if (done) return;
				if (!more)
				{
					stack.Pop();
					done = stack.Count == 0;
					continue;
				}
				wait = top.Current;
				if (wait is IEnumerator)
				{
					stack.Push((IEnumerator)wait);
					continue;
				}
				return;
			}
		}
	}

	public class Transform : Component
	{
		internal Vector3 lp;
		internal Quaternion lr = Quaternion.identity;
		internal Vector3 ls = Vector3.one;
		[NonSerialized] internal Transform parentT;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }
		public Transform parent { get { return parentT; } set { SetParent(value); } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 lossyScale { get { return parentT == null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }

		public Vector3 position
		{
			get { return parentT == null ? lp : parentT.localToWorldMatrix.MultiplyPoint(lp); }
			set { lp = parentT == null ? value : parentT.worldToLocalMatrix.MultiplyPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentT == null ? lr : parentT.rotation * lr; }
			set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var m = Matrix4x4.Translate(lp) * Matrix4x4.Rotate(lr) * Matrix4x4.Scale(ls);
				return parentT == null ? m : parentT.localToWorldMatrix * m;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get
			{
				var m = Matrix4x4.Scale(new Vector3(1 / ls.x, 1 / ls.y, ls.z == 0 ? 1 : 1 / ls.z)) * Matrix4x4.Rotate(Quaternion.Inverse(lr)) * Matrix4x4.Translate(-lp);
				return parentT == null ? m : m * parentT.worldToLocalMatrix;
			}
		}

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (!worldPositionStays) return;
			position = pos;
			rotation = rot;
			var ps = p == null ? Vector3.one : p.lossyScale;
			ls = new Vector3(ps.x == 0 ? ls.x : scale.x / ps.x, ps.y == 0 ? ls.y : scale.y / ps.y, ps.z == 0 ? ls.z : scale.z / ps.z);
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.Self ? rotation * translation : translation;
		}

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			var q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) lr = lr * q;
			else rotation = q * rotation;
		}

		public Transform Find(string path)
		{
			var t = this;
			foreach (var part in path.Split('/'))
			{
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public Transform FindChild(string path) { return Find(path); }
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		public Vector2 anchoredPosition { get { return lp; } set { lp = new Vector3(value.x, value.y, lp.z); } }
		/// <summary>
		/// The rect here comes from sizeDelta alone and is centred on the pivot, unlike Unity's
		/// RectTransform, which also takes the anchors and the pivot into account. It matches Unity
		/// only when the anchors coincide and the pivot is at the centre.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); } }
	}

	public enum Space { World, Self }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum SystemLanguage { English, Japanese }
	public enum KeyCode { None, Z }
	public enum TextAnchor { UpperLeft, UpperCenter }

	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	public class ExecuteInEditMode : Attribute { }
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

	/// <summary>
	/// The host's side of the engine: scenes, prefabs, input and frames.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> routines = new List<Coroutine>();
		internal static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		// Per-frame work of the tween libraries; each returns false once it is finished.
		internal static List<Func<bool>> tweens = new List<Func<bool>>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<KeyValuePair<string, AsyncOperation>> loads = new List<KeyValuePair<string, AsyncOperation>>();
		static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		static bool building;
		static bool tapNext;
		static readonly HashSet<KeyCode> keysNext = new HashSet<KeyCode>();

		internal static bool Live { get { return !building; } }

		public static IEnumerable<GameObject> Objects { get { return objects.ToArray(); } }

		/// <summary>Sends a message to every active script, as Unity does on pause and resume.</summary>
		public static void SendAll(string message, object arg)
		{
			foreach (var mb in Behaviours(true)) mb.Send(message, arg);
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>A released touch in the next frame.</summary>
		public static void Tap() { tapNext = true; }
		public static void ReleaseKey(KeyCode key) { keysNext.Add(key); }
		public static void SetAttitude(Quaternion attitude) { Input.gyro.attitude = attitude; }

		/// <summary>Takes a tree out of the scene: it is never updated, and Instantiate copies it in.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (var t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.inWorld = false;
				objects.Remove(t.gameObject);
			}
			return go;
		}

		/// <summary>Empties the world, as a new start of the program.</summary>
		public static void Reset()
		{
			foreach (var go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			routines.Clear();
			destroys.Clear();
			tweens.Clear();
			loads.Clear();
			touching.Clear();
			Camera.all.Clear();
			Time.time = 0;
			Time.timeScale = 1;
		}

		/// <summary>Builds the scene with no Awake running, then wakes what it holds.</summary>
		public static void LoadScene(string name)
		{
			int first = objects.Count;
			building = true;
			try { scenes[name](); }
			finally { building = false; }
			foreach (var go in objects.Skip(first).ToArray())
				if (go.transform.parentT == null && go.activeInHierarchy) Activate(go);
		}

		public static void Step(float dt)
		{
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.mouseUp = tapNext;
			Input.keysUp = new HashSet<KeyCode>(keysNext);
			tapNext = false;
			keysNext.Clear();

			for (var todo = Behaviours(false); todo.Length > 0; todo = Behaviours(false))
				foreach (var mb in todo)
				{
					mb.started = true;
					mb.Send("Start");
				}
			// FixedUpdate runs exactly once per Step, whatever dt is, unlike Unity, which runs it
			// zero or more times a frame at a fixed time step.
			Call("FixedUpdate");
			Physics();
			Call("Update");
			foreach (var c in routines.ToArray())
				if (!c.done && c.Ready()) c.Run();
			routines.RemoveAll(c => c.done);
			Call("LateUpdate");
			foreach (var t in tweens.ToArray())
				if (!t()) tweens.Remove(t);

			foreach (var d in destroys.Where(d => d.Value <= Time.time).ToArray())
			{
				destroys.Remove(d);
				var go = d.Key as GameObject;
				if (go != null) DestroyNow(go);
				else if ((object)d.Key != null) d.Key.destroyed = true;
			}
			foreach (var load in loads.ToArray())
			{
				loads.Remove(load);
				if (load.Value == null)
					foreach (var go in objects.Where(o => o.transform.parentT == null && !o.keep).ToArray()) DestroyNow(go);
				LoadScene(load.Key);
				if (load.Value != null) load.Value.isDone = true;
			}
			Input.mouseUp = false;
			Input.keysUp.Clear();
		}

		internal static void Load(string name, AsyncOperation op) { loads.Add(new KeyValuePair<string, AsyncOperation>(name, op)); }

		static MonoBehaviour[] Behaviours(bool started)
		{
			var list = new List<MonoBehaviour>();
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (var c in go.components)
					{
						var mb = c as MonoBehaviour;
						if (mb != null && mb.awoken && mb.enabled && mb.started == started) list.Add(mb);
					}
			return list.ToArray();
		}

		static void Call(string message)
		{
			foreach (var mb in Behaviours(true))
				if (!mb.destroyed && mb.enabled && mb.go.activeInHierarchy) mb.Send(message);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb == null || !mb.go.activeInHierarchy) return;
			if (!mb.awoken)
			{
				mb.awoken = true;
				mb.Send("Awake");
			}
			if (mb.enabled && !mb.onEnabled && mb.go.activeInHierarchy)
			{
				mb.onEnabled = true;
				mb.Send("OnEnable");
			}
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.onEnabled) return;
			mb.onEnabled = false;
			mb.Send("OnDisable");
		}

		internal static void Activate(GameObject root)
		{
			foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>())
				Enable(mb);
		}

		internal static void Deactivate(GameObject root)
		{
			foreach (var mb in root.GetComponentsInChildren<MonoBehaviour>(true))
			{
				Disable(mb);
				mb.StopAllCoroutines();
			}
		}

		static void DestroyNow(GameObject go)
		{
			if (go.destroyed) return;
			if (go.activeInHierarchy) go.SetActive(false);
			else Deactivate(go);
			foreach (var t in go.GetComponentsInChildren<Transform>(true))
			{
				t.gameObject.destroyed = true;
				foreach (var c in t.gameObject.components) c.destroyed = true;
				objects.Remove(t.gameObject);
			}
			if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
		}

		/// <summary>
		/// Colliders meet only when Overlaps says so for the other's position and WorldRadius.
		/// Triggers get only OnTriggerEnter2D and solid pairs get only OnCollisionStay2D. This
		/// differs from Unity, which also sends the Stay and Exit trigger messages and the Enter
		/// and Exit collision messages.
		/// </summary>
		static void Physics()
		{
			var cols = new List<Collider2D>();
			foreach (var go in objects.ToArray())
				if (go.activeInHierarchy)
					cols.AddRange(go.components.OfType<Collider2D>().Where(c => c.enabled));
			var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < cols.Count; i++)
				for (int j = i + 1; j < cols.Count; j++)
				{
					Collider2D a = cols[i], b = cols[j];
					if (!a.Live || !b.Live || !a.Overlaps(b.transform.position, b.WorldRadius)) continue;
					if (a.isTrigger || b.isTrigger)
					{
						var pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
						now.Add(pair);
						if (touching.Contains(pair)) continue;
						a.go.SendMessage("OnTriggerEnter2D", b);
						b.go.SendMessage("OnTriggerEnter2D", a);
					}
					else
					{
						a.go.SendMessage("OnCollisionStay2D", new Collision2D { collider = b });
						b.go.SendMessage("OnCollisionStay2D", new Collision2D { collider = a });
					}
				}
			touching = now;
		}

		/// <summary>
		/// Copies a whole tree: references inside it point at the copies, arrays and lists are new.
		/// The game's fields are copied where Unity would serialize them.
		/// </summary>
		internal static Object Clone(Object original, Action<Transform> place)
		{
			var srcRoot = (original as GameObject) ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var root = CloneTree(srcRoot, null, map, pairs);
			root.name = srcRoot.name + "(Clone)";
			foreach (var p in pairs)
				for (var t = p.Key.GetType(); t != typeof(Object); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (Serialized(f)) f.SetValue(p.Value, MapValue(f.GetValue(p.Key), map));
			if (place != null) place(root.transform);
			if (Live && root.activeInHierarchy) Activate(root);
			return map[original];
		}

		internal static bool Serialized(FieldInfo f)
		{
			if (f.IsDefined(typeof(NonSerializedAttribute)) || f.Name.Contains("<")) return false;
			return f.DeclaringType.Assembly == typeof(Engine).Assembly || f.IsPublic || f.IsDefined(typeof(SerializeField));
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var dst = new GameObject(src.name) { tag = src.tag, layer = src.layer, active = src.active };
			if (src.transform is RectTransform) dst.MakeRect();
			map[src] = dst;
			map[src.transform] = dst.transform;
			pairs.Add(new KeyValuePair<Component, Component>(src.transform, dst.transform));
			foreach (var c in src.components.Skip(1))
			{
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.go = dst;
				dst.components.Add(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			if (parent != null)
			{
				dst.transform.parentT = parent;
				parent.children.Add(dst.transform);
			}
			foreach (var ch in src.transform.children)
				CloneTree(ch.gameObject, dst.transform, map, pairs);
			return dst;
		}

		static object MapValue(object v, Dictionary<Object, Object> map)
		{
			var o = v as Object;
			if ((object)o != null) return map.ContainsKey(o) ? map[o] : o;
			var arr = v as Array;
			if (arr != null)
			{
				var copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
				for (int i = 0; i < arr.Length; i++) copy.SetValue(MapValue(arr.GetValue(i), map), i);
				return copy;
			}
			var list = v as IList;
			if (list != null && v.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(v.GetType());
				foreach (var e in list) copy.Add(MapValue(e, map));
				return copy;
			}
			// A value that is neither an engine object, an array nor a generic list is shared by
			// reference between the original and the copy, unlike Unity's Instantiate, which gives
			// a serializable class field a new instance of its own.
			return v;
		}
	}
}
