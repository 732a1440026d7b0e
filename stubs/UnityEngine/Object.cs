// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour). Only the members the game's scripts call; the lifecycle itself runs
// in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static long _nextId;
		internal readonly long instanceId = ++_nextId;
		internal bool destroyed;
		string _name;

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return (int)instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		// A destroyed object compares equal to null and is false, as in Unity.
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return instanceId.GetHashCode(); }
		/// <summary>
		/// Gives the short type name, such as "Board (GameObject)", where Unity gives the full one,
		/// such as "Board (UnityEngine.GameObject)".
		/// </summary>
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Instantiate(original, null); }
		public static Object Instantiate(Object original) { return Engine.Instantiate(original, null); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
		{
			Object copy = Engine.Instantiate(original, parent);
			Transform t = copy is GameObject go ? go.transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return (T)copy;
		}
		public static void Destroy(Object obj) { Engine.Destroy(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component c ? c.gameObject : (GameObject)target;
			go.transform.root.gameObject.persistent = true;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.LiveObjects(false).SelectMany(g => g.components).OfType<T>().ToArray(); }
		public static Object FindObjectOfType(Type type)
		{
			return Engine.LiveObjects(false).SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		internal bool persistent;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			isAsset = Engine.BuildingAsset;
			_transform = new RectTransform();
			_transform.go = this;
			components.Add(_transform);
			Engine.AddRoot(this);
		}

		public Transform transform { get { return _transform; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return activeSelfValue && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
		}
		/// <summary>
		/// A new object's tag is null in this stub, where Unity gives "Untagged"; any string is
		/// accepted here, while Unity throws for a tag that is not defined.
		/// </summary>
		public string tag { get; set; }

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			Engine.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }
		public Component AddComponent(Type type) { return Engine.AddComponent(this, type); }
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}

		/// Calls the named method on every behaviour of this object, as Unity's SendMessage.
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Behaviour b in components.OfType<Behaviour>().ToList())
			{
				MethodInfo m = Engine.FindMethod(b.GetType(), methodName);
				if (m == null) continue;
				received = true;
				Engine.Call(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			return Engine.LiveObjects(false).LastOrDefault(g => g.name == name);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }

		public T GetComponent<T>() { return go == null ? default(T) : go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool _enabled = true;
		internal bool awoken, enabledCalled, started;

		public bool enabled
		{
			get { return _enabled; }
			set { if (_enabled == value) return; _enabled = value; if (go != null) Engine.Refresh(go); }
		}
		public bool isActiveAndEnabled { get { return go != null && !destroyed && enabledCalled; } }
		internal void SetEnabledQuietly(bool value) { _enabled = value; }
	}

	public class MonoBehaviour : Behaviour
	{
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.routine == routine); }
		public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }
		public void StopAllCoroutines() { coroutines.Clear(); }

		/// Calls the named method after the delay, even while the object is inactive, as Unity does.
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
		public void CancelInvoke() { Engine.CancelInvoke(this); }
	}

	/// <summary>
	/// This stub takes only one required type, where Unity also has constructors for two and three
	/// types that fill m_Type1 and m_Type2.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }

	public class UnityException : Exception
	{
		public UnityException() { }
		public UnityException(string message) : base(message) { }
	}
}
