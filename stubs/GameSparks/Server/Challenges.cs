// The server stand-in's versus matches: the challenge and its rules (select, shoot, fish, turns,
// time-up, surrender, the end of the game with ratings and stats), the computer player, whose turn
// fails when its 60 seconds of game time run out, and the RT room of a match.
using System;
using System.Collections.Generic;
using System.Linq;
using GameSparks.RT;
using Newtonsoft.Json.Linq;

namespace GameSparks.Server
{
	public class RealTimeRoom
	{
		const int TimeStamp = 101, GameStart = 111;
		internal readonly int[] Peers;

		internal RealTimeRoom(int[] peers) { Peers = peers; }

		/// A time stamp is answered to its sender with the sent time in slot 1 and the server's time
		/// in slot 2; a game start goes to every peer, the sender too; anything else to the others.
		internal IEnumerable<(int peer, RTPacket packet)> Send(int sender, int opCode, RTData data)
		{
			if (opCode == TimeStamp)
			{
				RTData reply = RTData.Get().SetLong(1, data.GetLong(1) ?? 0).SetLong(2, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
				return new[] { (sender, new RTPacket { OpCode = opCode, Data = reply }) };
			}
			return Peers.Where(p => opCode == GameStart || p != sender).Select(p => (p, new RTPacket { OpCode = opCode, Data = data, Sender = sender })).ToList();
		}
	}

	public partial class GameSparksServer
	{
		const int Rounds = 27, DartsPerTurn = 3, FishScore = 1500, EloFactor = 32;
		const float ComputerTurnSeconds = 60f;
		/// The marks around a dartboard, clockwise from the top.
		static readonly int[] BoardOrder = { 20, 1, 18, 4, 13, 6, 10, 15, 2, 17, 3, 19, 7, 16, 8, 11, 14, 9, 12, 5 };

		class Match
		{
			public JObject challenge;
			public string[] players;
			public float turnStarted;
			public bool ended;
			public JObject Data { get { return (JObject)challenge["scriptData"]; } }
			public JObject Stat(string playerId) { return (JObject)Data["playerStat"][playerId]; }
			public string Next { get { return (string)challenge["nextPlayer"]; } }
			public string Other(string playerId) { return players[0] == playerId ? players[1] : players[0]; }
		}

		readonly Dictionary<string, Match> _challenges = new Dictionary<string, Match>();
		readonly Dictionary<string, RealTimeRoom> _rooms = new Dictionary<string, RealTimeRoom>();

		internal RealTimeRoom Room(string matchId) { return _rooms[matchId]; }

		void StartMatch(Player first, Player second, string matchCode)
		{
			string matchId = NewId();
			_rooms[matchId] = new RealTimeRoom(new[] { 1, 2 });
			JArray participants = new JArray(
				new JObject { ["id"] = first.id, ["displayName"] = first.displayName, ["peerId"] = 1 },
				new JObject { ["id"] = second.id, ["displayName"] = second.displayName, ["peerId"] = 2 });
			Match m = NewChallenge(first, second, matchCode);
			_challenges[(string)m.challenge["challengeId"]] = m;
			foreach (string id in m.players) Send(id, "MatchFoundMessage", new JObject { ["matchId"] = matchId, ["matchShortCode"] = matchCode, ["participants"] = participants });
			foreach (string id in m.players) Send(id, "ChallengeIssuedMessage", new JObject { ["challenge"] = m.challenge.DeepClone() });
			foreach (string id in m.players) Send(id, "ChallengeStartedMessage", new JObject { ["challenge"] = m.challenge.DeepClone() });
		}

		Match NewChallenge(Player first, Player second, string name)
		{
			JObject fields = new JObject();
			foreach (int mark in BoardOrder)
				foreach (string type in new[] { "S1", "TRIPLE", "S2", "DOUBLE" })
					fields[type + "_" + mark] = new JObject { ["id"] = type + "_" + mark, ["mark"] = mark, ["type"] = type, ["value"] = mark * (type == "DOUBLE" ? 2 : type == "TRIPLE" ? 3 : 1), ["status"] = "active" };
			fields["BULL"] = new JObject { ["id"] = "BULL", ["mark"] = 50, ["type"] = "BULL", ["value"] = 50, ["status"] = "active" };

			List<JToken> pool = fields.Properties().Select(p => p.Value).ToList();
			JArray rounds = new JArray();
			for (int round = 0; round < Rounds; round++)
			{
				JArray drawn = new JArray();
				for (int i = 0; i < DartsPerTurn; i++)
				{
					int index = UnityEngine.Random.Range(0, pool.Count);
					drawn.Add(pool[index].DeepClone());
					pool.RemoveAt(index);
				}
				rounds.Add(new JObject { ["round"] = round, ["fields"] = drawn });
			}

			int a = UnityEngine.Random.Range(0, BoardOrder.Length), b = (a + 10) % BoardOrder.Length;
			JObject fishes = new JObject { ["FISH_A"] = Fish("FISH_A", "S1", a), ["FISH_B"] = Fish("FISH_B", "S2", b) };

			JObject challenge = new JObject
			{
				["challengeId"] = NewId(),
				["challengeName"] = name,
				["challenger"] = new JObject { ["id"] = first.id, ["name"] = first.displayName },
				["challenged"] = new JArray(new JObject { ["id"] = second.id, ["name"] = second.displayName }),
				["accepted"] = new JArray(new JObject { ["id"] = first.id, ["name"] = first.displayName }, new JObject { ["id"] = second.id, ["name"] = second.displayName }),
				["nextPlayer"] = first.id,
				["turnCount"] = new JObject { [first.id] = 0, [second.id] = 0 },
				["scriptData"] = new JObject
				{
					["globalGameData"] = rounds,
					["globalRoundRecords"] = new JArray(),
					["globalDartboardFields"] = fields,
					["globalFishes"] = fishes,
					["playerStat"] = new JObject { [first.id] = InGameStat(first, true), [second.id] = InGameStat(second, false) },
					["currentRound"] = 0,
					["effect"] = null,
					["shouldEndGame"] = false,
				},
			};
			return new Match { challenge = challenge, players = new[] { first.id, second.id }, turnStarted = _gameTime };
		}

		static JObject Fish(string id, string ring, int at)
		{
			JArray location = new JArray(ring + "_" + BoardOrder[at], ring + "_" + BoardOrder[(at + 1) % BoardOrder.Length]);
			return new JObject { ["id"] = id, ["position_x"] = 0, ["position_y"] = 0, ["score"] = FishScore, ["status"] = "active", ["location"] = location };
		}

		JObject InGameStat(Player p, bool onTheTurn)
		{
			return new JObject
			{
				["overallChance"] = 0, ["currentChance"] = DartsPerTurn, ["playerScore"] = 0, ["onTheTurn"] = onTheTurn, ["roundPlayed"] = 0,
				["ratingInfo"] = RatingInfo(p), ["statLog"] = Stat(p),
			};
		}

		Match Challenge(string challengeId, Player player)
		{
			Match m;
			if (challengeId == null || !_challenges.TryGetValue(challengeId, out m) || !m.players.Contains(player.id))
				throw new ServerError("challengeInstanceId", "INVALID");
			if (m.ended) throw new ServerError("challengeInstanceId", "COMPLETE");
			return m;
		}

		void Surrender(Player player, string challengeId) { Finish(Challenge(challengeId, player), player.id); }

		void ChallengeEvent(Player me, JObject request)
		{
			Match m = Challenge((string)request["challengeInstanceId"], me);
			string eventKey = (string)request["eventKey"];
			if (eventKey == "ACTION_Surrender")
			{
				Finish(m, me.id);
				return;
			}
			if (m.Next != me.id) throw new ServerError("challengeInstanceId", "NOT_YOUR_TURN");
			JObject fields = (JObject)m.Data["globalDartboardFields"];
			switch (eventKey)
			{
				case "ACTION_ClickField":
					JObject clicked = Field(fields, (string)request["FIELD_ID"]);
					foreach (JObject f in fields.Values().Where(f => (string)f["status"] == "selected")) f["status"] = "active";
					clicked["status"] = "selected";
					TurnTaken(m, new JObject { ["action"] = "ACTION_KEY_SelectField", ["field"] = clicked.DeepClone() });
					return;
				case "ACTION_ShootField":
					Shoot(m, me, Field(fields, (string)request["FIELD_ID"]));
					return;
				case "ACTION_GainFish":
					JObject fish = (JObject)m.Data["globalFishes"][(string)request["FISH_ID"] ?? ""];
					if (fish == null || (string)fish["status"] != "active" || fish["location"].Values<string>().Any(id => (string)fields[id]["status"] != "broken"))
						throw new ServerError("FISH_ID", "NOT_GAINED");
					fish["status"] = "inactive";
					m.Stat(me.id)["playerScore"] = (long)m.Stat(me.id)["playerScore"] + (long)fish["score"];
					TurnTaken(m, new JObject { ["action"] = "ACTION_KEY_FishGained", ["fish"] = fish.DeepClone() });
					return;
				case "ACTION_TakeTurn":
					EndTurn(m, me.id, "ACTION_KEY_EndTurnManually", new JObject());
					return;
				case "ACTION_TimesUp":
					EndTurn(m, me.id, "ACTION_KEY_TurnFailed", new JObject());
					return;
				case "ACTION_UseItem":
					return;
			}
			throw new ServerError("eventKey", "INVALID");
		}

		static JObject Field(JObject fields, string id)
		{
			JObject field = fields[id ?? ""] as JObject;
			if (field == null) throw new ServerError("FIELD_ID", "INVALID");
			if ((string)field["status"] == "broken") throw new ServerError("challengeInstanceId", "FIELD_BROKEN");
			return field;
		}

		JArray RoundRecord(Match m, int round)
		{
			JArray records = (JArray)m.Data["globalRoundRecords"];
			while (records.Count <= round) records.Add(new JObject { ["round"] = records.Count, ["fields"] = new JArray() });
			return (JArray)records[round]["fields"];
		}

		void Shoot(Match m, Player me, JObject field)
		{
			field["status"] = "broken";
			int round = (int)m.Data["currentRound"];
			JArray darts = RoundRecord(m, round);
			darts.Add(field.DeepClone());
			JObject stat = m.Stat(me.id);
			stat["playerScore"] = (long)stat["playerScore"] + (long)field["value"];
			stat["currentChance"] = (long)stat["currentChance"] - 1;
			stat["overallChance"] = (long)stat["overallChance"] + 1;

			long sum = darts.Sum(f => (long)f["value"]);
			long target = m.Data["globalGameData"][round]["fields"].Sum(f => (long)f["value"]);
			JObject effect = new JObject { ["field"] = field.DeepClone() };
			if (sum == target)
			{
				var bonus = FinishBonus(darts.Select(f => (string)f["type"]).ToArray());
				if (bonus.type != null)
				{
					stat["playerScore"] = (long)stat["playerScore"] + bonus.value;
					effect["bonus"] = new JObject { ["bonusType"] = bonus.type, ["bonusValue"] = bonus.value };
					string counter = bonus.type.EndsWith("FLUSH") ? "FLUSH_COUNT" : bonus.type + "_COUNT";
					me.stat[counter] = ((long?)me.stat[counter] ?? 0) + 1;
				}
				EndTurn(m, me.id, "ACTION_KEY_TurnDone", effect);
			}
			else if (sum > target || (long)stat["currentChance"] <= 0) EndTurn(m, me.id, "ACTION_KEY_TurnFailed", effect);
			else
			{
				effect["action"] = "ACTION_KEY_EliminateField";
				TurnTaken(m, effect);
			}
		}

		/// Ends the player's turn: the round is recorded and moves on, and the turn passes over; after
		/// the last round the game ends.
		void EndTurn(Match m, string playerId, string action, JObject effect)
		{
			JObject data = m.Data;
			int round = (int)data["currentRound"];
			RoundRecord(m, round);
			foreach (JObject f in ((JObject)data["globalDartboardFields"]).Values().Where(f => (string)f["status"] == "selected")) f["status"] = "active";
			JObject stat = m.Stat(playerId);
			stat["roundPlayed"] = (long)stat["roundPlayed"] + 1;
			stat["onTheTurn"] = false;
			m.challenge["turnCount"][playerId] = (long)m.challenge["turnCount"][playerId] + 1;
			data["currentRound"] = round + 1;
			if (round + 1 >= Rounds) data["shouldEndGame"] = true;
			else
			{
				string other = m.Other(playerId);
				m.challenge["nextPlayer"] = other;
				m.Stat(other)["currentChance"] = DartsPerTurn;
				m.Stat(other)["onTheTurn"] = true;
				m.turnStarted = _gameTime;
			}
			effect["action"] = action;
			TurnTaken(m, effect);
			if ((bool)data["shouldEndGame"]) Finish(m, null);
		}

		void TurnTaken(Match m, JObject effect)
		{
			effect["nextPlayerId"] = m.Next;
			m.Data["effect"] = effect;
			foreach (string id in m.players) Send(id, "ChallengeTurnTakenMessage", new JObject { ["challenge"] = m.challenge.DeepClone() });
		}

		/// Ends the game: the surrendering player loses, else the higher score wins; equal scores draw.
		void Finish(Match m, string surrendered)
		{
			m.ended = true;
			m.Data["shouldEndGame"] = true;
			string first = m.players[0], second = m.players[1];
			long scoreFirst = (long)m.Stat(first)["playerScore"], scoreSecond = (long)m.Stat(second)["playerScore"];
			bool drawn = surrendered == null && scoreFirst == scoreSecond;
			string winner = surrendered != null ? m.Other(surrendered) : scoreFirst >= scoreSecond ? first : second;
			string loser = m.Other(winner);

			Player w = Find(winner), l = Find(loser);
			long previousWinner = Rating(w), previousLoser = Rating(l);
			double expected = 1 / (1 + Math.Pow(10, (previousLoser - previousWinner) / 400.0));
			long change = (long)Math.Round(EloFactor * ((drawn ? 0.5 : 1) - expected));
			w.ratingInfo["VALUE"] = previousWinner + change;
			l.ratingInfo["VALUE"] = previousLoser - change;

			foreach (Player p in new[] { w, l })
			{
				JObject stat = m.Stat(p.id);
				string result = drawn ? "DRAWN_COUNT" : p == w ? "WON_COUNT" : "LOST_COUNT";
				Add(p.stat, result, 1);
				if (p.id == surrendered) Add(p.stat, "SURRENDER_COUNT", 1);
				Add(p.stat, "POINTS", (long)stat["playerScore"]);
				Add(p.stat, "ROUNDS", (long)stat["roundPlayed"]);
				Add(p.stat, "GAMES", 1);
				p.stat["PPR"] = Math.Round((double)p.stat["POINTS"] / Math.Max(1, (long)p.stat["ROUNDS"]), 2);
				p.stat["PPG"] = Math.Round((double)p.stat["POINTS"] / (long)p.stat["GAMES"], 2);
				p.stat["MAX_SPG"] = Math.Max((double?)p.stat["MAX_SPG"] ?? 0, (long)stat["playerScore"]);
				p.stat["RATING"] = Rating(p);
				p.stat["MAX_RATING"] = Math.Max((long?)p.stat["MAX_RATING"] ?? 0, Rating(p));
				stat["ratingInfo"] = RatingInfo(p);
				stat["statLog"] = Stat(p);
			}
			JObject winnerInfo = RatingInfo(w), loserInfo = RatingInfo(l);
			winnerInfo["PREVIOUS_VALUE"] = previousWinner;
			loserInfo["PREVIOUS_VALUE"] = previousLoser;
			m.Data["updatedWinnerInfo"] = winnerInfo;
			m.Data["updatedLoserInfo"] = loserInfo;

			JObject message = new JObject { ["challenge"] = m.challenge };
			if (drawn) foreach (string id in m.players) Send(id, "ChallengeDrawnMessage", (JObject)message.DeepClone());
			else
			{
				Send(winner, "ChallengeWonMessage", (JObject)message.DeepClone());
				Send(loser, "ChallengeLostMessage", (JObject)message.DeepClone());
			}
		}

		static void Add(JObject stat, string key, long amount) { stat[key] = ((long?)stat[key] ?? 0) + amount; }

		/// Moves the game time on; a computer player's turn fails when its time runs out.
		internal void Tick(float gameTime)
		{
			_gameTime = gameTime;
			foreach (Match m in _challenges.Values.Where(m => !m.ended && gameTime - m.turnStarted >= ComputerTurnSeconds).ToList())
			{
				if (_players == null || Find(m.Next) == null || !Find(m.Next).computer) continue;
				Load();
				EndTurn(m, m.Next, "ACTION_KEY_TurnFailed", new JObject());
				Save();
			}
		}
	}
}
