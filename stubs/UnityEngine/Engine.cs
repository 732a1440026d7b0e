// Stand-in for the Unity engine's player loop. This part is the stand-in's own machinery, not
// Unity API: the host (example/) registers scenes and prefabs, loads the first scene, injects taps
// and runs frames. Lifecycle methods are found and called by reflection, private ones too, and an
// exception from any of them is logged while the frame goes on, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// Game time that one frame advances.
		public const float FrameTime = 1f / 30f;

		static readonly List<GameObject> roots = new List<GameObject>();
		static readonly List<Object> destroyQueue = new List<Object>();
		static readonly List<Behaviour> startQueue = new List<Behaviour>();
		static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static List<GameObject> loadedRoots;
		static string pendingScene;
		static AsyncOperation pendingOperation;
		static GameObject pendingTapTarget;
		static int suspended;

		internal static bool BuildingAsset;
		internal static readonly List<Touch> touches = new List<Touch>();
		internal static bool mouseDown;
		internal static Vector3 mousePosition;

		public static string ActiveScene { get; private set; }

		// ---- registration (the host's part) ----

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }
		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }

		/// Builds an object that is not in any scene, as a prefab or another asset is.
		public static GameObject BuildAsset(Func<GameObject> build)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { return build(); }
			finally { BuildingAsset = was; }
		}

		internal static GameObject Prefab(string path)
		{
			GameObject go;
			if (!prefabs.TryGetValue(path, out go) && prefabBuilders.ContainsKey(path))
				prefabs[path] = go = BuildAsset(prefabBuilders[path]);
			return go;
		}

		/// Loads a scene at once, as the player does with the first scene.
		public static void LoadScene(string name)
		{
			foreach (GameObject go in roots.Where(r => !r.persistent).ToList()) DestroyNow(go);
			loadedRoots = new List<GameObject>();
			try { scenes[name](); }
			finally
			{
				List<GameObject> built = loadedRoots;
				loadedRoots = null;
				ActiveScene = name;
				foreach (GameObject go in built) Refresh(go);
			}
		}

		internal static AsyncOperation RequestScene(string name)
		{
			if (!scenes.ContainsKey(name)) throw new ArgumentException("Scene '" + name + "' is not registered");
			pendingScene = name;
			return pendingOperation = new AsyncOperation();
		}

		/// Destroys every object, persistent ones too, and starts time again (for a fresh run).
		public static void Reset(int? seed = null)
		{
			foreach (GameObject go in roots.ToList()) DestroyNow(go);
			destroyQueue.Clear(); startQueue.Clear(); invokes.Clear(); touches.Clear();
			pendingScene = null; pendingTapTarget = null; mouseDown = false;
			Time.time = 0; Time.frameCount = 0;
			Random.Seed(seed);
		}

		// ---- input ----

		/// Touches the object on the next frame: Input reports a new touch there and the object gets
		/// OnMouseDown, as a collider under the finger does.
		public static void Tap(GameObject target, Vector2 screenPosition)
		{
			pendingTapTarget = target;
			touches.Clear();
			touches.Add(new Touch { phase = TouchPhase.Began, position = screenPosition });
			mouseDown = true;
			mousePosition = screenPosition;
		}

		// ---- frames ----

		public static void Frame()
		{
			// Each frame adds the fixed FrameTime to Time.time, whatever the wall clock says. In
			// Unity, Time.time follows real elapsed time. This loop also never calls FixedUpdate
			// or LateUpdate, which Unity's player loop also runs.
			Time.frameCount++;
			Time.time += FrameTime;

			RunStarts();
			if (pendingTapTarget != null)
			{
				GameObject target = pendingTapTarget;
				pendingTapTarget = null;
				// Every active, enabled behaviour on the target gets OnMouseDown, whether or not
				// the object has a collider. Unity sends OnMouseDown only to objects whose
				// collider is under the pointer.
				foreach (Behaviour b in target.components.OfType<Behaviour>().Where(b => b.isActiveAndEnabled).ToList()) Call(b, "OnMouseDown");
			}
			List<Behaviour> live = LiveBehaviours();
			foreach (Behaviour b in live) if (b.isActiveAndEnabled && b.started) Call(b, "Update");
			foreach (MonoBehaviour m in live.OfType<MonoBehaviour>()) if (m.gameObject.activeInHierarchy) StepCoroutines(m);
			RunInvokes();
			GUI.labels.Clear();
			foreach (Behaviour b in live) if (b.isActiveAndEnabled && b.started) Call(b, "OnGUI");

			foreach (Object o in destroyQueue.ToList()) DestroyNow(o);
			destroyQueue.Clear();
			touches.Clear();
			mouseDown = false;
			if (pendingScene != null)
			{
				string name = pendingScene;
				AsyncOperation op = pendingOperation;
				pendingScene = null;
				LoadScene(name);
				op.isDone = true;
			}
		}

		/// Runs frames until the given game time has passed.
		public static void Run(float seconds)
		{
			float end = Time.time + seconds - FrameTime / 2;
			do Frame(); while (Time.time < end);
		}

		static void RunStarts()
		{
			while (startQueue.Count > 0)
			{
				List<Behaviour> batch = startQueue.ToList();
				startQueue.Clear();
				foreach (Behaviour b in batch)
				{
					if (b.started || !b.isActiveAndEnabled) continue;
					b.started = true;
					Call(b, "Start");
				}
			}
		}

		static void RunInvokes()
		{
			foreach (var inv in invokes.Where(i => i.time <= Time.time).OrderBy(i => i.time).ToList())
			{
				invokes.Remove(inv);
				if (inv.target == null) continue;
				MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
				if (m == null) Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else Call(inv.target, m, null);
			}
		}

		internal static void Invoke(MonoBehaviour target, string method, float delay) { invokes.Add((target, method, Time.time + delay)); }
		internal static void CancelInvoke(MonoBehaviour target) { invokes.RemoveAll(i => ReferenceEquals(i.target, target)); }

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { routine = routine };
			owner.coroutines.Add(c);
			Step(owner, c);
			return c;
		}

		static void StepCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in owner.coroutines.ToList())
			{
				if (!owner.coroutines.Contains(c) || c.startedFrame == Time.frameCount) continue;
				object wait = c.routine.Current;
				if (wait is WaitForSeconds w && Time.time < c.waitStart + w.seconds) continue;
				// The stub's WWW is already done when its constructor returns, so this wait never
				// holds a coroutine back. In Unity it lasts until the download ends.
				if (wait is WWW www && !www.isDone) continue;
				if (wait is AsyncOperation op && !op.isDone) continue;
				Step(owner, c);
			}
		}

		static void Step(MonoBehaviour owner, Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more) { owner.coroutines.Remove(c); return; }
			c.startedFrame = Time.frameCount;
			c.waitStart = Time.time;
		}

		// ---- objects ----

		internal static void AddRoot(GameObject go)
		{
			if (go.isAsset || roots.Contains(go)) return;
			roots.Add(go);
			if (loadedRoots != null) loadedRoots.Add(go);
		}
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		static bool IsLive(GameObject go) { return !go.isAsset && !go.destroyed && roots.Contains(go.transform.root.gameObject); }

		internal static IEnumerable<GameObject> Hierarchy(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToList())
				foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
		}

		/// Every object in the loaded scenes, in hierarchy order.
		public static IEnumerable<GameObject> LiveObjects(bool includeInactive)
		{
			return roots.ToList().SelectMany(Hierarchy).Where(g => !g.destroyed && (includeInactive || g.activeInHierarchy));
		}

		static List<Behaviour> LiveBehaviours() { return LiveObjects(false).SelectMany(g => g.components.OfType<Behaviour>()).ToList(); }

		internal static Component AddComponent(GameObject go, Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.m_Type0) == null) AddComponent(go, r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type);
			c.go = go;
			go.components.Add(c);
			Refresh(go);
			return c;
		}

		/// Calls Awake, OnEnable and OnDisable on the behaviours whose active state has changed.
		internal static void Refresh(GameObject top)
		{
			if (suspended > 0 || loadedRoots != null || !IsLive(top)) return;
			foreach (GameObject go in Hierarchy(top).ToList())
			{
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToList())
				{
					if (b.destroyed) continue;
					if (go.activeInHierarchy && !b.awoken) { b.awoken = true; Call(b, "Awake"); }
					bool on = go.activeInHierarchy && b.enabled && !b.destroyed;
					if (on && !b.enabledCalled)
					{
						b.enabledCalled = true;
						if (!b.started) startQueue.Add(b);
						Call(b, "OnEnable");
					}
					else if (!on && b.enabledCalled)
					{
						b.enabledCalled = false;
						Call(b, "OnDisable");
						if (!go.activeInHierarchy && b is MonoBehaviour m) m.coroutines.Clear();
					}
				}
			}
		}

		internal static void Destroy(Object obj)
		{
			if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
		}

		static void DestroyNow(Object obj)
		{
			if (obj == null) return;
			if (obj is Component c && !(c is Transform))
			{
				DisableAndDestroy(c as Behaviour);
				c.gameObject.components.Remove(c);
				c.destroyed = true;
				return;
			}
			// Passing a Transform here destroys its whole object. Unity refuses to destroy a
			// Transform and logs an error instead.
			GameObject top = obj is GameObject g ? g : ((Component)obj).gameObject;
			List<GameObject> all = Hierarchy(top).ToList();
			foreach (GameObject go in all)
				foreach (Behaviour b in go.components.OfType<Behaviour>().ToList()) DisableAndDestroy(b);
			if (top.transform.parent != null) top.transform.parent.children.Remove(top.transform);
			roots.Remove(top);
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				foreach (Component comp in go.components) comp.destroyed = true;
			}
		}

		static void DisableAndDestroy(Behaviour b)
		{
			if (b == null || b.destroyed) return;
			if (b.enabledCalled) { b.enabledCalled = false; Call(b, "OnDisable"); }
			if (b.awoken) Call(b, "OnDestroy");
			if (b is MonoBehaviour m) { m.coroutines.Clear(); CancelInvoke(m); }
		}

		/// Copies a hierarchy as Unity does: a new instance of each component with its serialized
		/// fields copied, references into the copied hierarchy pointing at the copies.
		internal static Object Instantiate(Object original, Transform parent)
		{
			GameObject source = original is GameObject g ? g : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy;
			suspended++;
			try
			{
				copy = CloneTree(source, map);
				copy.name = source.name + "(Clone)";
				foreach (KeyValuePair<Object, Object> pair in map.ToList())
					if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				if (parent != null) copy.transform.SetParent(parent, false);
			}
			finally { suspended--; }
			Refresh(copy);
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = source.activeSelfValue;
			copy.tag = source.tag;
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			((RectTransform)copy.transform).rect = ((RectTransform)source.transform).rect;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.go = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
			{
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.SetParent(copy.transform, false);
			}
			return copy;
		}

		static readonly Assembly stubs = typeof(Engine).Assembly;

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb) ((Behaviour)to).SetEnabledQuietly(fb.enabled);
			for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Non-public fields of the game's own scripts are never copied, so the clone
					// keeps the values its constructor gave them. Unity also copies private fields
					// marked SerializeField.
					if (!f.IsPublic && t.Assembly != stubs) continue;
					object value = f.GetValue(from);
					Type ft = f.FieldType;
					// Reference fields that are not objects, arrays or events, such as lists and
					// plain serializable classes, fall through every branch and are not copied.
					// Unity copies serializable ones into the clone.
					if (value is Object o) f.SetValue(to, Remap(o, map));
					else if (value is Array a && typeof(Object).IsAssignableFrom(ft.GetElementType()))
					{
						Array na = Array.CreateInstance(ft.GetElementType(), a.Length);
						for (int i = 0; i < a.Length; i++) na.SetValue(Remap((Object)a.GetValue(i), map), i);
						f.SetValue(to, na);
					}
					else if (value is Array pa) f.SetValue(to, pa.Clone());
					else if (value is Events.UnityEvent ue) f.SetValue(to, ue.CopyRemapped(o2 => Remap(o2, map)));
					else if (ft.IsValueType || ft == typeof(string)) f.SetValue(to, value);
				}
			}
		}

		static Object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object mapped;
			return !ReferenceEquals(o, null) && map.TryGetValue(o, out mapped) ? mapped : o;
		}

		// ---- reflection ----

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (methods.TryGetValue((type, name), out m)) return m;
			for (Type t = type; t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			return methods[(type, name)] = m;
		}

		internal static void Call(Behaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m != null) Call(b, m, null);
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args ?? new object[] { null }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal int startedFrame;
		internal float waitStart;
	}
}
