// Stand-in for the GameSparks SDK's core (GameSparks.Core): GSData over a JSON object, request
// data, and GS, the connection to the backend. Here the backend is the stand-in server in
// Server/, in the same process; its answers and messages reach the scripts on a later frame
// through the GameSparksUnity component.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Server;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
	public class GSData
	{
		internal readonly JObject obj;

		public GSData() : this(new JObject()) { }
		public GSData(JObject obj) { this.obj = obj ?? new JObject(); }

		public string JSON { get { return obj.ToString(Formatting.None); } }
		public string GetString(string key)
		{
			JToken t = obj[key];
			return t == null || t.Type == JTokenType.Null ? null : t.Type == JTokenType.String ? (string)t : t.ToString(Formatting.None);
		}
		internal long? GetLong(string key) { JToken t = obj[key]; return t == null || t.Type == JTokenType.Null ? (long?)null : (long)t; }
		internal bool? GetBoolean(string key) { JToken t = obj[key]; return t == null || t.Type == JTokenType.Null ? (bool?)null : (bool)t; }
		public GSData GetGSData(string key) { return obj[key] is JObject o ? new GSData(o) : null; }
		public List<GSData> GetGSDataList(string key)
		{
			return obj[key] is JArray a ? a.OfType<JObject>().Select(o => new GSData(o)).ToList() : null;
		}
		public override string ToString() { return JSON; }

		/// A value as the JSON sent to the backend.
		internal static JToken ToJson(object value)
		{
			return value is GSData d ? d.obj.DeepClone() : value == null ? JValue.CreateNull() : JToken.FromObject(value);
		}
	}

	public class GSRequestData : GSData
	{
		public GSRequestData Add(string key, object value)
		{
			obj[key] = ToJson(value);
			return this;
		}
	}

	public static class GS
	{
		/// Raised with true once the SDK is connected (by GameSparksUnity).
		public static Action<bool> GameSparksAvailable;

		static readonly List<Action> pending = new List<Action>();
		internal static readonly Connection connection = new Connection();

		internal static void Send(JObject request, Action<JObject> onResponse)
		{
			JObject response = GameSparksServer.Instance.Handle(connection, request);
			pending.Add(() => onResponse(response));
			CollectMessages();
		}

		internal static void Post(Action action) { pending.Add(action); }

		internal static void CollectMessages()
		{
			foreach (JObject message in GameSparksServer.Instance.TakeMessages(connection.PlayerId))
				pending.Add(() => GSMessage.Dispatch(message));
		}

		/// Hands the answers and messages that arrived before this frame to the scripts.
		internal static void Deliver()
		{
			List<Action> batch = pending.ToList();
			pending.Clear();
			foreach (Action a in batch)
			{
				try { a(); }
				catch (Exception e) { UnityEngine.Debug.LogException(e); }
			}
		}

		/// Drops the connection and what it has not delivered yet (the stand-in's own, for a fresh run).
		public static void Reset()
		{
			pending.Clear();
			connection.PlayerId = null;
			GameSparksAvailable = null;
			GameSparksServer.Reset();
		}
	}
}
