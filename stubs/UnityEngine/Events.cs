// Stand-in for Unity's UnityEngine.Events: an event with persistent calls (wired in a scene or
// prefab, copied with it) and runtime listeners (AddListener).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<(Object target, string method, Object argument)> _persistent = new List<(Object, string, Object)>();
		readonly List<UnityAction> _listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { _listeners.Add(call); }
		/// Removes the runtime listeners; the persistent calls stay, as in Unity.
		public void RemoveAllListeners() { _listeners.Clear(); }

		/// Wires a method of an object, with an object argument if it takes one, as the scene editor
		/// does (the stand-in's own).
		public void AddPersistentListener(Object target, string method, Object argument = null) { _persistent.Add((target, method, argument)); }

		public void Invoke()
		{
			foreach (var call in _persistent.ToList())
				if (call.target) Engine.Call(call.target, Engine.FindMethod(call.target.GetType(), call.method), new object[] { call.argument });
			foreach (UnityAction listener in _listeners.ToList())
			{
				try { listener(); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}

		internal UnityEvent CopyRemapped(Func<Object, Object> remap)
		{
			UnityEvent copy = (UnityEvent)Activator.CreateInstance(GetType());
			foreach (var call in _persistent) copy._persistent.Add((remap(call.target), call.method, call.argument == null ? null : remap(call.argument)));
			return copy;
		}
	}
}
