/*
 * Declares serializable data types for players, ratings and challenges, plus a small cached login
 * store. UserLogin keeps credentials in PlayerPrefs and memoizes them in a static field that
 * SaveUser clears. Challenge data is nested: GameSparkChallenge holds GameSparkScriptData. Its
 * playerStat dictionary maps player ids to GameSparkInGamePlayerStat, which carries rating info
 * and a GameSparkPlayerStat log. VSGameDataCarrier ties a host and a peer player id to those
 * dictionaries, so callers can fetch either side's rating or stats.
 */
using UnityEngine;

using FacebookSDKUnity = Facebook.Unity.FB;
using GameSparksApiResponses = GameSparks.Api.Responses;
using GameSparksApiRequests = GameSparks.Api.Requests;
using GameSparksRtResponses = GameSparks.RT;

using System;
using System.Text;
using System.Collections.Generic;

using GameSparks.RT;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using Newtonsoft.Json;

#region Defines
[System.Serializable]
public class UserLogin

{
	/// <summary>
	/// PlayerPrefs keys shared by CurrentUser and SaveUser; changing either string makes previously
	/// saved values unreachable.
	/// </summary>
	public const string kPLAYER_PREFS_USER_NAME = "gamesparkusernamekey";
	public const string kPLAYER_PREFS_USER_PASSWORD = "gamesparkuserpassword";
	
	/// <summary>
	/// Filled by CurrentUser on the first successful read and reset to null by SaveUser(string,
	/// string), so the next call re-reads PlayerPrefs.
	/// </summary>
	private static UserLogin _currentUser;

	private string email;
	private string password;

	public UserLogin()
	{
		
	}
	
	/// <summary>
	/// Returns the cached user if there is one. Otherwise it builds one from PlayerPrefs and
	/// returns null when either key is absent or empty, so a half-saved pair never yields a user.
	/// </summary>
	static public UserLogin CurrentUser()
	{
		if (_currentUser != null)
		{
			return _currentUser;
		}
		
		// The null default lets a missing key be told apart from a stored empty string; both are
		// rejected below.
		string email = PlayerPrefs.GetString(kPLAYER_PREFS_USER_NAME, null);
		string password = PlayerPrefs.GetString(kPLAYER_PREFS_USER_PASSWORD, null);
		
		if (email == null || password == null)
		{
			return null;
		}
		
		if (email == string.Empty || password == string.Empty)
		{
			return null;
		}
		
		UserLogin user = new UserLogin();
		user.email = email;
		user.password = password;
		
		_currentUser = user;
		
		return _currentUser;
	}

	static public void SaveUser(string email, string password)
	{
		PlayerPrefs.SetString(kPLAYER_PREFS_USER_NAME, email);
		PlayerPrefs.SetString(kPLAYER_PREFS_USER_PASSWORD, password);
		// The cache is cleared rather than filled, so the next CurrentUser call applies the same
		// empty-value checks to what was just saved: SaveUser("", "x") makes CurrentUser return
		// null.
		_currentUser = null;
	}
	
	static public void SaveUser(AccountDetailsResponse resposne)
	{
		Debug.Log(resposne.ToString());
	}

	public string getEmail()
	{
		return this.email;
	}

	public string getPassword()
	{
		return this.password;
	}
}

[System.Serializable]
public class GameSparkPlayerStat {

	/// <summary>
	/// These counters start at 0 but are nullable, so a deserializer can still assign null; readers
	/// must handle both.
	/// </summary>
	public long? WON_COUNT = 0;
	public long? LOST_COUNT = 0;
	public long? DRAWN_COUNT = 0;
	public long? SURRENDER_COUNT = 0;
	public long? RATING = 0;
	public long? MAX_RATING = 0;

	//per turn
	public double? PPR = 0.0f;
	public double? PPG = 0.0f;

	//max
	public double? MAX_SPG = 0.0f;

	//score bonus
	public long? STRAIGHT_COUNT = 0;
	public long? FLUSH_COUNT = 0;
	public long? MASTER_OUT_COUNT = 0;
	public long? TRIPLE_OUT_COUNT = 0;
	public long? DOUBLE_OUT_COUNT = 0;

	//timing stat
	public long? LAST_ONLINE = 0;
	public long? ONLINE_AT = 0;
	public long? MAX_ONLINE_DURATION = 0;
}

[System.Serializable]
public class GameSparkPlayerRatingInfo : IGameSparkPlayerOnlineInterface  {

	public string playerId = null;
	public string userName = null;
	public string DISPLAY_NAME = null;
	public string DISPLAY_AVATAR = null;
	public string DISPLAY_COVER = null;
	public string DISPLAY_AVATAR_UPLOAD_ID = null;
	/// <summary>
	/// LeaderboardCell shows VALUE as the point total and rank as "#rank".
	/// </summary>
	public long VALUE = 0;
	public long rank = 0;

	#region IGameSparkPlayerOnlineInterface implementation

	public bool isOnline { get; set; }

	#endregion
}

[System.Serializable]
public class GameSparkUpdatedPlayerRatingInfo : GameSparkPlayerRatingInfo {
	/// <summary>
	/// Kept beside the new VALUE, so the change is VALUE - PREVIOUS_VALUE, e.g. 1210 - 1180 = 30.
	/// </summary>
	public long PREVIOUS_VALUE = 0;
}

[System.Serializable]
public class GameSparkPlayerRatingOnlineInfo : GameSparkPlayerRatingInfo, IGameSparkPlayerOnlineInterface, IGameSparkFriendInterface {
	public const string RELATIONSHIP_NONE = "NONE";
	public const string RELATIONSHIP_SELF = "SELF";
	public const string RELATIONSHIP_FRIEND = "FRIEND";

	#region IGameSparkFriendInterface implementation

	public string RELATIONSHIP { get; set; }

	#endregion

	#region IGameSparkPlayerOnlineInterface implementation

	public bool isOnline { get; set; }

	#endregion
}

[System.Serializable]
public class VSGameDataCarrier {

	/// <summary>
	/// Only the two player ids are fixed here. HostPeerId, PeerPeerId, challenge and
	/// playerRatingInfos are filled afterwards, and the getters below assume they have been.
	/// </summary>
	public VSGameDataCarrier(string hostPlayerId, string peerPlayerId) {
		this.HostPlayerId = hostPlayerId;
		this.PeerPlayerId = peerPlayerId;
	}

	public int HostPeerId;
	public int PeerPeerId;

	public string HostPlayerId { get; }
	public string PeerPlayerId { get; }

	public GameSparkChallenge challenge { get; set; }
	public Dictionary<string, GameSparkPlayerRatingInfo> playerRatingInfos = new Dictionary<string, GameSparkPlayerRatingInfo>();

	/// <summary>
	/// Indexes playerRatingInfos directly, so it throws KeyNotFoundException until an entry for
	/// HostPlayerId exists.
	/// </summary>
	public GameSparkPlayerRatingInfo GetHostPlayerInfo()
	{
		return playerRatingInfos[HostPlayerId];
	}

	public GameSparkPlayerRatingInfo GetPeerPlayerInfo()
	{
		return playerRatingInfos[PeerPlayerId];
	}

	/// <summary>
	/// Walks challenge.scriptData.playerStat. A null challenge or scriptData throws
	/// NullReferenceException, and an unknown player id throws KeyNotFoundException.
	/// </summary>
	public GameSparkPlayerStat GetHostPlayerStat()
	{
		return challenge.scriptData.playerStat[HostPlayerId].statLog;
	}
	
	public GameSparkPlayerStat GetPeerPlayerStat()
	{
		return challenge.scriptData.playerStat[PeerPlayerId].statLog;
	}
}

[System.Serializable]
public class GameSparkChallenger {
	public string id;
	public string name;
}

[System.Serializable]
public class GameSparkInGameBonus {
	
	public string bonusType { get; set; }
	public long bonusValue { get; set; }

	public const string TYPE_STRAIGHT = "STRAIGHT";
	public const string TYPE_TRIPLE_FLUSH = "TRIPLE_FLUSH";
	public const string TYPE_DOUBLE_FLUSH = "DOUBLE_FLUSH";
	public const string TYPE_SINGLE_FLUSH = "SINGLE_FLUSH";

	public const string TYPE_DOUBLE_OUT = "DOUBLE_OUT";
	public const string TYPE_TRIPLE_OUT = "TRIPLE_OUT";
	public const string TYPE_MASTER_OUT = "MASTER_OUT";
}

[System.Serializable]
public class GameSparkScriptDataEffect {
	public string action { get; set; }
	public BoardField @field { get; set; }
	public GameSparkInGamePlayerStat stat { get; set; }
	public GameSparkInGameBonus bonus { get; set; }
	public GameSparkFish fish { get; set; }

	public string nextPlayerId { get; set; }
}

[System.Serializable]
public class GameSparkScriptData {
	
	public RoundData[]	globalGameData;
	public RoundData[]	globalRoundRecords;

	public Dictionary<string, BoardField> globalDartboardFields;
	public Dictionary<string, GameSparkFish> globalFishes;
	public const string kFishId = "FISH_A";
	public const string kHippoId = "FISH_B";

	public Dictionary<string, GameSparkInGamePlayerStat> playerStat;

	public long currentRound;

	public GameSparkScriptDataEffect effect;

	public bool shouldEndGame;
	public GameSparkUpdatedPlayerRatingInfo updatedWinnerInfo;
	public GameSparkUpdatedPlayerRatingInfo updatedLoserInfo;
}

[System.Serializable]
public class GameSparkChallenge {
	public GameSparkChallenger[] accepted;
	public string challengeId;
	public string challengeName;
	public GameSparkChallenger[] challenged;
	public GameSparkChallenger challenger;
	public string nextPlayer;
	public Dictionary<string, long> turnCount;
	public GameSparkScriptData scriptData;

	/// <summary>
	/// Ignores turnCount and returns scriptData.currentRound narrowed to int; a null scriptData
	/// throws.
	/// </summary>
	public int GetTurnCountSum() {
		return (int)scriptData.currentRound;
	}
}

[System.Serializable]
public class GameSparkTurnCount {
	public string PlayerId;
	public long Count;
}
#endregion

#region Ingame Object
[System.Serializable]
public class GameSparkInGamePlayerStat {

	public long overallChance;
	public long currentChance;
	public long playerScore;
	public bool onTheTurn;
	public long roundPlayed;

	public GameSparkPlayerRatingInfo ratingInfo;
	public GameSparkPlayerStat statLog;

}

[System.Serializable]
public class GameSparkInGameRoundData {
	public long value;
	public BoardField[] pieces;

	/// <summary>
	/// Adds the value of every non-null piece. A null or empty pieces array gives 0, and pieces
	/// worth 20, null and 5 sum to 25.
	/// </summary>
	public int GetSum() {
		int sum = 0;
		if (pieces != null) {
			for (int i = 0; i < pieces.Length; i++) {
				if (pieces[i] != null) {
					sum += pieces[i].value;
				}
			}
		}

		return sum;
	}

}
#endregion
