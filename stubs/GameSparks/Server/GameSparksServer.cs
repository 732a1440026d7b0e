// Stand-in for the game's GameSparks backend (a game's server is not rebuilt: this is a plain one
// that runs in the same process). It keeps the players in players.json and the uploaded pictures
// in uploads/ under the folder DARTS_SERVER_DIR names (else "server" under the device's data
// folder), so a second start finds them; DARTS_DEVICE_ID names this device. Requests come in as
// the SDK stand-in's JSON and are answered as JSON; messages wait for their player.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Server
{
	/// This device's connection: who it is and who has signed in on it.
	internal class Connection
	{
		public string PlayerId;
		public string DeviceId
		{
			get
			{
				string id = Environment.GetEnvironmentVariable("DARTS_DEVICE_ID");
				return string.IsNullOrEmpty(id) ? "device-1" : id;
			}
		}
	}

	internal class Player
	{
		public string id, userName, password, displayName, language, facebookUser;
		public List<string> devices = new List<string>();
		public bool computer;
		/// DISPLAY_NAME, DISPLAY_AVATAR, DISPLAY_COVER, DISPLAY_AVATAR_UPLOAD_ID and VALUE (the
		/// rating); null until the player has set up a name.
		public JObject ratingInfo;
		public JObject stat = new JObject();
		public List<string> friends = new List<string>();
		public long onlineAt, lastSeen;
	}

	internal class ServerError : Exception
	{
		public readonly JObject error;
		public ServerError(string key, string value) : base(key + " " + value) { error = new JObject { [key] = value, ["message"] = key + " " + value }; }
	}

	public partial class GameSparksServer
	{
		public const long InitialRating = 1000;
		const string UploadAddress = "gamesparks-upload://";

		/// The finish bonus of a round's darts by their field types: (bonus type, value), or a null
		/// type for none. The host sets it to the game's own rule.
		public static Func<string[], (string type, long value)> FinishBonus = types => (null, 0);

		static GameSparksServer _instance;
		public static GameSparksServer Instance { get { return _instance ?? (_instance = new GameSparksServer()); } }
		internal static void Reset() { _instance = null; }

		readonly string _folder;
		List<Player> _players;
		float _gameTime;
		readonly Dictionary<string, List<JObject>> _outbox = new Dictionary<string, List<JObject>>();
		readonly Dictionary<string, string> _uploadTokens = new Dictionary<string, string>();

		GameSparksServer()
		{
			string folder = Environment.GetEnvironmentVariable("DARTS_SERVER_DIR");
			_folder = Path.GetFullPath(string.IsNullOrEmpty(folder) ? Path.Combine(UnityEngine.Application.persistentDataPath, "server") : folder);
			Directory.CreateDirectory(Path.Combine(_folder, "uploads"));
			UnityEngine.WWW.RegisterHandler(UploadAddress, (url, form) => Instance.Upload(url, form));
		}

		string PlayersFile { get { return Path.Combine(_folder, "players.json"); } }

		void Load()
		{
			_players = File.Exists(PlayersFile) ? JsonConvert.DeserializeObject<List<Player>>(File.ReadAllText(PlayersFile)) : new List<Player>();
		}

		void Save() { File.WriteAllText(PlayersFile, JsonConvert.SerializeObject(_players, Formatting.Indented)); }

		static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(); } }
		static string NewId() { return Guid.NewGuid().ToString("N").Substring(0, 24); }

		Player Find(string id) { return _players.FirstOrDefault(p => p.id == id); }

		Player Require(string id, string key)
		{
			Player p = Find(id);
			if (p == null) throw new ServerError(key, "NOT_FOUND");
			return p;
		}

		internal JObject Handle(Connection connection, JObject request)
		{
			string type = (string)request["@class"];
			JObject response;
			try
			{
				Load();
				Player me = Find(connection.PlayerId);
				if (me != null)
				{
					me.lastSeen = Now;
					me.stat["MAX_ONLINE_DURATION"] = Math.Max((long?)me.stat["MAX_ONLINE_DURATION"] ?? 0, me.lastSeen - me.onlineAt);
				}
				response = Answer(connection, me, type, request);
				Save();
			}
			catch (ServerError e) { response = new JObject { ["error"] = e.error }; }
			catch (Exception e) { response = new JObject { ["error"] = new JObject { ["message"] = e.Message } }; }
			response["@class"] = type.Replace("Request", "Response");
			if (type == ".DeviceAuthenticationRequest" || type == ".FacebookConnectRequest") response["@class"] = ".AuthenticationResponse";
			return response;
		}

		JObject Answer(Connection connection, Player me, string type, JObject request)
		{
			switch (type)
			{
				case ".DeviceAuthenticationRequest":
					string device = (string)request["deviceId"];
					Player onDevice = _players.FirstOrDefault(p => p.devices.Contains(device));
					return SignIn(connection, onDevice ?? NewPlayer((string)request["displayName"], p => p.devices.Add(device)), onDevice == null);
				case ".RegistrationRequest":
					string userName = (string)request["userName"];
					if (_players.Any(p => p.userName == userName)) throw new ServerError("USERNAME", "TAKEN");
					return SignIn(connection, NewPlayer((string)request["displayName"], p => { p.userName = userName; p.password = (string)request["password"]; }), true);
				case ".AuthenticationRequest":
					Player known = _players.FirstOrDefault(p => p.userName != null && p.userName == (string)request["userName"] && p.password == (string)request["password"]);
					if (known == null) throw new ServerError("DETAILS", "UNRECOGNISED");
					return SignIn(connection, known, false);
				case ".FacebookConnectRequest":
					string user = Facebook.Unity.AccessToken.UserOf((string)request["accessToken"]);
					if (user == null) throw new ServerError("accessToken", "NOTAUTHORIZED");
					Player fb = _players.FirstOrDefault(p => p.facebookUser == user);
					if (fb != null && (bool?)request["syncDisplayName"] == true) fb.displayName = user;
					return SignIn(connection, fb ?? NewPlayer(user, p => p.facebookUser = user), fb == null);
			}
			if (me == null) throw new ServerError("authentication", "NOTAUTHORIZED");
			switch (type)
			{
				case ".AccountDetailsRequest":
					return new JObject { ["displayName"] = me.displayName, ["userId"] = me.id, ["userName"] = me.userName, ["language"] = me.language };
				case ".ChangeUserDetailsRequest":
					return ChangeDetails(me, request);
				case ".LogEventRequest":
					return new JObject { ["scriptData"] = LogEvent(me, (string)request["eventKey"], request) };
				case ".LogChallengeEventRequest":
					ChallengeEvent(me, request);
					return new JObject { ["challengeInstanceId"] = request["challengeInstanceId"] };
				case ".GetUploadUrlRequest":
					// The upload address uses a made-up scheme that this stub serves in the same
					// process through the handler registered in the constructor, unlike
					// GameSparks, which hands out a web address to post the file to.
					string token = NewId();
					_uploadTokens[token] = me.id;
					return new JObject { ["url"] = UploadAddress + token };
				case ".GetUploadedRequest":
					string file = UploadFile((string)request["uploadId"]);
					if (!File.Exists(file)) throw new ServerError("uploadId", "INVALID");
					return new JObject { ["url"] = "file://" + file, ["size"] = new FileInfo(file).Length };
			}
			throw new ServerError("@class", "UNKNOWN");
		}

		Player NewPlayer(string displayName, Action<Player> setUp)
		{
			Player p = new Player { id = NewId(), displayName = displayName };
			setUp(p);
			_players.Add(p);
			return p;
		}

		JObject SignIn(Connection connection, Player p, bool isNew)
		{
			connection.PlayerId = p.id;
			p.onlineAt = p.lastSeen = Now;
			return new JObject { ["newPlayer"] = isNew, ["userId"] = p.id, ["displayName"] = p.displayName, ["authToken"] = NewId() };
		}

		JObject ChangeDetails(Player me, JObject request)
		{
			string userName = (string)request["userName"];
			if (userName != null && _players.Any(p => p != me && p.userName == userName)) throw new ServerError("USERNAME", "TAKEN");
			string newPassword = (string)request["newPassword"];
			if (newPassword != null && me.password != null && me.password != (string)request["oldPassword"]) throw new ServerError("DETAILS", "UNRECOGNISED");
			me.userName = userName ?? me.userName;
			me.password = newPassword ?? me.password;
			me.displayName = (string)request["displayName"] ?? me.displayName;
			me.language = (string)request["language"] ?? me.language;
			if (me.ratingInfo != null && request["scriptData"] is JObject scriptData)
				foreach (JProperty entry in scriptData.Properties().Where(e => !string.IsNullOrEmpty((string)e.Value)))
					me.ratingInfo[entry.Name] = entry.Value;
			return new JObject();
		}

		string UploadFile(string uploadId) { return Path.Combine(_folder, "uploads", Path.GetFileName(uploadId ?? "") + ".png"); }

		/// Stores a picture posted to an upload address and tells its player.
		byte[] Upload(string url, UnityEngine.WWWForm form)
		{
			string playerId;
			if (!_uploadTokens.TryGetValue(url.Substring(UploadAddress.Length), out playerId)) throw new Exception("403 Forbidden");
			var posted = form.files[0];
			string uploadId = NewId();
			File.WriteAllBytes(UploadFile(uploadId), posted.data);
			Send(playerId, "UploadCompleteMessage", new JObject
			{
				["uploadId"] = uploadId,
				["uploadData"] = new JObject { ["fileName"] = posted.fileName, ["origFileName"] = posted.fileName, ["playerId"] = playerId },
			});
			return System.Text.Encoding.UTF8.GetBytes(new JObject { ["uploadId"] = uploadId }.ToString(Formatting.None));
		}

		void Send(string playerId, string messageType, JObject message)
		{
			if (_players != null && _players.Any(p => p.id == playerId && p.computer)) return;
			message["@class"] = "." + messageType;
			message["messageId"] = NewId();
			List<JObject> box;
			if (!_outbox.TryGetValue(playerId, out box)) _outbox[playerId] = box = new List<JObject>();
			box.Add(message);
		}

		internal List<JObject> TakeMessages(string playerId)
		{
			List<JObject> box;
			if (playerId == null || !_outbox.TryGetValue(playerId, out box)) return new List<JObject>();
			_outbox.Remove(playerId);
			return box;
		}
	}
}
