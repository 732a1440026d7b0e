// The server stand-in's events (LogEventRequest): rating infos, leaderboard, search, friends,
// stats, chat messages and the search for a match.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameSparks.Server
{
	public partial class GameSparksServer
	{
		const long OnlineWindow = 5 * 60 * 1000;
		static readonly string[] StatKeys =
		{
			"WON_COUNT", "LOST_COUNT", "DRAWN_COUNT", "SURRENDER_COUNT", "RATING", "MAX_RATING", "PPR", "PPG", "MAX_SPG",
			"STRAIGHT_COUNT", "FLUSH_COUNT", "MASTER_OUT_COUNT", "TRIPLE_OUT_COUNT", "DOUBLE_OUT_COUNT",
		};

		readonly List<string> _waiting = new List<string>();

		JObject LogEvent(Player me, string eventKey, JObject request)
		{
			switch (eventKey)
			{
				case "FIRST_TIME_SETUP":
					UpdateRatingInfo(me, new JObject { ["DISPLAY_NAME"] = request["DISPLAY_NAME"], ["DISPLAY_AVATAR"] = request["DISPLAY_AVATAR"] });
					return new JObject();
				case "GET_PLAYER_RATING_INFO":
					Player player = Require((string)request["PLAYER_ID"], "PLAYER_ID");
					if (player.ratingInfo == null) throw new ServerError("PLAYER_ID", "NO_RATING_INFO");
					return new JObject { ["playerInfo"] = RatingInfo(player) };
				case "UPDATE_PLAYER_RATING_INFO":
					UpdateRatingInfo(me, (JObject)request["INFO"]);
					return new JObject { ["playerRatingInfo"] = RatingInfo(me) };
				case "GET_LEADERBOARD":
					return new JObject { ["LEADERBOARD"] = new JArray(Ranked().OrderByDescending(Rating).Select(RatingInfo)) };
				case "SEARCH_PLAYER":
					string keyword = (string)request["KEYWORD"] ?? string.Empty;
					return new JObject { ["RESULT"] = new JArray(Ranked().Where(p => ((string)p.ratingInfo["DISPLAY_NAME"] ?? string.Empty).IndexOf(keyword, StringComparison.OrdinalIgnoreCase) >= 0).Select(RatingInfo)) };
				case "FRIEND_LIST":
					return new JObject { ["friendList"] = new JArray(me.friends.Select(Find).Where(p => p != null && p.ratingInfo != null).Select(OnlineInfo)) };
				case "ADD_FRIEND":
					Player added = Require((string)request["TARGET_ID"], "TARGET_ID");
					if (!me.friends.Contains(added.id)) me.friends.Add(added.id);
					return new JObject();
				case "REMOVE_FRIEND":
					me.friends.Remove(Require((string)request["TARGET_ID"], "TARGET_ID").id);
					return new JObject();
				case "PLAYER_RATING_ONLINE_INFO":
					Player other = Require((string)request["PLAYER_ID"], "PLAYER_ID");
					JObject info = OnlineInfo(other);
					info["RELATIONSHIP"] = other == me ? "SELF" : me.friends.Contains(other.id) ? "FRIEND" : "NONE";
					return new JObject { ["playerRatingOnlineInfo"] = info };
				case "GET_PLAYER_STAT":
					return new JObject { ["STAT"] = Stat(Require((string)request["PLAYER_ID"], "PLAYER_ID")) };
				case "CHAT_SendMessage":
					Chat(me, (JObject)request["MESSAGE"], ((JObject)request["RECEIVERS"])["playerIds"].Values<string>());
					return new JObject();
				case "FIND_MATCH":
					FindMatch(me, (string)request["MATCH_CODE"]);
					return new JObject();
				case "SURRENDER_FOR_PLAYER":
					Surrender(Require((string)request["PLAYER_ID"], "PLAYER_ID"), (string)request["CHALLENGE_ID"]);
					return new JObject();
			}
			throw new ServerError("eventKey", "INVALID");
		}

		static long Rating(Player p) { return (long)p.ratingInfo["VALUE"]; }

		IEnumerable<Player> Ranked() { return _players.Where(p => p.ratingInfo != null && !p.computer); }

		void UpdateRatingInfo(Player p, JObject info)
		{
			if (p.ratingInfo == null) p.ratingInfo = new JObject { ["VALUE"] = InitialRating };
			foreach (JProperty entry in info.Properties()) p.ratingInfo[entry.Name] = entry.Value;
		}

		JObject RatingInfo(Player p)
		{
			JObject info = (JObject)p.ratingInfo.DeepClone();
			info["playerId"] = p.id;
			info["userName"] = p.userName;
			info["rank"] = 1 + Ranked().Count(other => Rating(other) > Rating(p));
			return info;
		}

		JObject OnlineInfo(Player p)
		{
			JObject info = RatingInfo(p);
			info["isOnline"] = p.computer || Now - p.lastSeen < OnlineWindow;
			return info;
		}

		JObject Stat(Player p)
		{
			JObject stat = new JObject();
			foreach (string key in StatKeys) stat[key] = p.stat[key] ?? 0;
			stat["LAST_ONLINE"] = p.lastSeen;
			stat["ONLINE_AT"] = p.onlineAt;
			stat["MAX_ONLINE_DURATION"] = p.stat["MAX_ONLINE_DURATION"] ?? 0;
			return stat;
		}

		/// Sends the message to each receiver; the computer player answers with the same message.
		void Chat(Player me, JObject message, IEnumerable<string> receivers)
		{
			foreach (Player receiver in receivers.Select(Find).Where(p => p != null))
			{
				Send(receiver.id, "ScriptMessage", new JObject { ["data"] = message.DeepClone() });
				if (!receiver.computer) continue;
				JObject answer = (JObject)message.DeepClone();
				answer["senderId"] = receiver.id;
				Send(me.id, "ScriptMessage", new JObject { ["data"] = answer });
			}
		}

		void FindMatch(Player me, string matchCode)
		{
			_waiting.Remove(me.id);
			if (matchCode == "MATCH_AI")
			{
				StartMatch(me, ComputerPlayer(), matchCode);
				return;
			}
			if (matchCode != "RANK_MATCH") throw new ServerError("MATCH_CODE", "INVALID");
			Player waiting = _waiting.Select(Find).FirstOrDefault(p => p != null);
			if (waiting != null)
			{
				_waiting.Remove(waiting.id);
				StartMatch(me, waiting, matchCode);
				return;
			}
			_waiting.Add(me.id);
			Send(me.id, "MatchNotFoundMessage", new JObject { ["matchShortCode"] = matchCode });
		}

		Player ComputerPlayer()
		{
			Player computer = _players.FirstOrDefault(p => p.computer);
			if (computer == null)
			{
				computer = NewPlayer("Computer", p => p.computer = true);
				UpdateRatingInfo(computer, new JObject { ["DISPLAY_NAME"] = "Computer" });
			}
			return computer;
		}
	}
}
