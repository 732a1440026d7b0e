// Stand-in for the GameSparks real-time SDK (GameSparks.RT): the RT session of a match, talking
// to the server stand-in's RT room; connections, readiness and packets reach the scripts on a
// later frame.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.Server;
using UnityEngine;

namespace GameSparks.RT
{
	public static class GameSparksRT
	{
		public enum DeliveryIntent { RELIABLE, UNRELIABLE, UNRELIABLE_SEQUENCED }
	}

	public interface IGameSparksTimer { }

	public class RTData : IDisposable
	{
		internal readonly Dictionary<uint, long> longs = new Dictionary<uint, long>();

		public static RTData Get() { return new RTData(); }
		public RTData SetLong(uint index, long value) { longs[index] = value; return this; }
		public long? GetLong(uint index) { long v; return longs.TryGetValue(index, out v) ? v : (long?)null; }
		public void Dispose() { }
	}

	public class RTPacket
	{
		public int OpCode { get; internal set; }
		public RTData Data { get; internal set; }
		public int Sender { get; internal set; }
	}

	public class GameSparksRTUnity : MonoBehaviour
	{
		RealTimeRoom _room;
		int _peerId;
		Action<int> _onPlayerConnect, _onPlayerDisconnect;
		Action<bool> _onReady;
		Action<RTPacket> _onPacket;

		public void Configure(MatchFoundMessage message, Action<int> onPlayerConnect, Action<int> onPlayerDisconnect, Action<bool> onRTReady, Action<RTPacket> onPacket)
		{
			_room = GameSparksServer.Instance.Room(message.BaseData.GetString("matchId"));
			_peerId = message.Participants.First(p => p.Id == GS.connection.PlayerId).PeerId.Value;
			_onPlayerConnect = onPlayerConnect;
			_onPlayerDisconnect = onPlayerDisconnect;
			_onReady = onRTReady;
			_onPacket = onPacket;
		}

		public void Connect()
		{
			foreach (int peer in _room.Peers) GS.Post(() => _onPlayerConnect(peer));
			GS.Post(() => _onReady(true));
		}

		/// <summary>
		/// This stub ignores intent and targetPlayers, which the GameSparks RT SDK uses to choose
		/// delivery and the receiving peers. Here the room alone chooses the receivers.
		/// </summary>
		public void SendData(int opCode, GameSparksRT.DeliveryIntent intent, RTData data, int[] targetPlayers)
		{
			foreach (RTPacket packet in _room.Send(_peerId, opCode, data).Where(p => p.Item1 == _peerId).Select(p => p.Item2))
				GS.Post(() => _onPacket(packet));
		}
	}
}
