// Stand-in for the GameSparks SDK's messages (GameSparks.Api.Messages): the server stand-in's
// pushed JSON, each message type with its static Listener.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json.Linq;

namespace GameSparks.Api.Messages
{
	public abstract class GSMessage
	{
		static readonly Dictionary<string, Action<GSData>> listeners = new Dictionary<string, Action<GSData>>
		{
			{ ".ChallengeIssuedMessage", d => Raise(ChallengeIssuedMessage.Listener, new ChallengeIssuedMessage(d)) },
			{ ".ChallengeStartedMessage", d => Raise(ChallengeStartedMessage.Listener, new ChallengeStartedMessage(d)) },
			{ ".ChallengeTurnTakenMessage", d => Raise(ChallengeTurnTakenMessage.Listener, new ChallengeTurnTakenMessage(d)) },
			{ ".ChallengeWonMessage", d => Raise(ChallengeWonMessage.Listener, new ChallengeWonMessage(d)) },
			{ ".ChallengeLostMessage", d => Raise(ChallengeLostMessage.Listener, new ChallengeLostMessage(d)) },
			{ ".ChallengeDrawnMessage", d => Raise(ChallengeDrawnMessage.Listener, new ChallengeDrawnMessage(d)) },
			{ ".MatchFoundMessage", d => Raise(MatchFoundMessage.Listener, new MatchFoundMessage(d)) },
			{ ".MatchNotFoundMessage", d => Raise(MatchNotFoundMessage.Listener, new MatchNotFoundMessage(d)) },
			{ ".ScriptMessage", d => Raise(ScriptMessage.Listener, new ScriptMessage(d)) },
			{ ".UploadCompleteMessage", d => Raise(UploadCompleteMessage.Listener, new UploadCompleteMessage(d)) },
		};

		static void Raise<T>(Action<T> listener, T message) { if (listener != null) listener(message); }

		internal static void Dispatch(JObject message) { listeners[(string)message["@class"]](new GSData(message)); }

		protected GSMessage(GSData data) { BaseData = data; }
		public GSData BaseData { get; }
		public string MessageId { get { return BaseData.GetString("messageId"); } }
		public override string ToString() { return BaseData.JSON; }

		public class _Challenge
		{
			readonly GSData _data;
			internal _Challenge(GSData data) { _data = data; }
			public string ChallengeId { get { return _data.GetString("challengeId"); } }
			public string JSONString { get { return _data.JSON; } }
			public GSData ScriptData { get { return _data.GetGSData("scriptData"); } }
		}
	}

	public abstract class ChallengeMessage : GSMessage
	{
		protected ChallengeMessage(GSData data) : base(data) { }
		public _Challenge Challenge { get { return new _Challenge(BaseData.GetGSData("challenge")); } }
	}

	public class ChallengeIssuedMessage : ChallengeMessage
	{
		public static Action<ChallengeIssuedMessage> Listener;
		public ChallengeIssuedMessage(GSData data) : base(data) { }
	}

	public class ChallengeStartedMessage : ChallengeMessage
	{
		public static Action<ChallengeStartedMessage> Listener;
		public ChallengeStartedMessage(GSData data) : base(data) { }
	}

	public class ChallengeTurnTakenMessage : ChallengeMessage
	{
		public static Action<ChallengeTurnTakenMessage> Listener;
		public ChallengeTurnTakenMessage(GSData data) : base(data) { }
	}

	public class ChallengeWonMessage : ChallengeMessage
	{
		public static Action<ChallengeWonMessage> Listener;
		public ChallengeWonMessage(GSData data) : base(data) { }
	}

	public class ChallengeLostMessage : ChallengeMessage
	{
		public static Action<ChallengeLostMessage> Listener;
		public ChallengeLostMessage(GSData data) : base(data) { }
	}

	public class ChallengeDrawnMessage : ChallengeMessage
	{
		public static Action<ChallengeDrawnMessage> Listener;
		public ChallengeDrawnMessage(GSData data) : base(data) { }
	}

	public class MatchFoundMessage : GSMessage
	{
		public static Action<MatchFoundMessage> Listener;
		public MatchFoundMessage(GSData data) : base(data) { }

		public class _Participant
		{
			readonly GSData _data;
			internal _Participant(GSData data) { _data = data; }
			public string Id { get { return _data.GetString("id"); } }
			public int? PeerId { get { return (int?)_data.GetLong("peerId"); } }
		}

		public List<_Participant> Participants
		{
			get { return BaseData.GetGSDataList("participants").Select(p => new _Participant(p)).ToList(); }
		}
	}

	public class MatchNotFoundMessage : GSMessage
	{
		public static Action<MatchNotFoundMessage> Listener;
		public MatchNotFoundMessage(GSData data) : base(data) { }
	}

	public class ScriptMessage : GSMessage
	{
		public static Action<ScriptMessage> Listener;
		public ScriptMessage(GSData data) : base(data) { }
		public GSData Data { get { return BaseData.GetGSData("data"); } }
	}

	public class UploadCompleteMessage : GSMessage
	{
		public static Action<UploadCompleteMessage> Listener;
		public UploadCompleteMessage(GSData data) : base(data) { }

		public class _UploadData
		{
			internal _UploadData(GSData data) { BaseData = data; }
			public GSData BaseData { get; }
			public string FileName { get { return BaseData.GetString("fileName"); } }
		}

		public string UploadId { get { return BaseData.GetString("uploadId"); } }
		public _UploadData UploadData { get { return new _UploadData(BaseData.GetGSData("uploadData")); } }
	}
}

namespace GameSparks.Api.Events
{
	// Imported by scripts that use none of its types.
	internal static class NamespaceOnly { }
}
