/*
 * Connects a Unity game to the GameSparks backend, covering registration and login, profile
 * changes, ratings, leaderboards, friends, player search and turn actions inside challenges. Most
 * features send a LogEventRequest or LogChallengeEventRequest with an event key and attributes,
 * then pass the response to a caller-supplied callback. Structured results are read from the
 * response's ScriptData and turned into model objects through SLStatic.JSONWrapping. Real-time
 * play begins when SetupOnMatchFound builds and connects a GameSparksRTUnity session. Once the
 * match is ready, a repeating timestamp exchange sets _timeDelta, which serverClock packets use to
 * update ServerClock. Round-start packets and peer disconnects are forwarded to static listener
 * delegates.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

using UnityEngine;

using Facebook.Unity;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Core;

using GameSparks.RT;

public class GameSparkApiManager : Singleton<GameSparkApiManager> {
	public delegate void ForceUpdateTrigger();
	/// <summary>
	/// Raised after every AddFriend or RemoveFriend response, whether or not it succeeded, and only
	/// after the caller's own callback has run.
	/// </summary>
	public ForceUpdateTrigger OnFriendUpdateListener;

	// GameSpark's event constants ===========================
    public const string kGAMESPARK_PLAYER_AUTHENTICATED = "gamesparkplayerauthenticatedkey";
    public const string kGAMESPARK_LEADERBOARD_ALL_RATING =  "ALL_RATING";
	/// <summary>
	/// These keys serve two uses: attribute names for the FIRST_TIME_SETUP event, and script-data
	/// keys that ChangeAccountDetails sends with a details change.
	/// </summary>
	public const string kGAMESPARK_DISPLAY_NAME = "DISPLAY_NAME";
	public const string kGAMESPARK_DISPLAY_AVATAR = "DISPLAY_AVATAR";
	public const string kGAMESPARK_DISPLAY_COVER = "DISPLAY_COVER";
	public const string kGAMESPARK_CURRENT_RATING = "CURRENT_RATING";

	public const string SHORT_CODE_RANK_MATCH = "RANK_MATCH";
	public const string SHORT_CODE_MATCH_AI = "MATCH_AI";

	public const string kEVENT_PLAYER_RATING_INFO = "GET_PLAYER_RATING_INFO";

	public const string kEVENT_FIRST_TIME_SETUP = "FIRST_TIME_SETUP";

    public const string kEVENT_SURRENDER_FOR_PLAYER = "SURRENDER_FOR_PLAYER";

    public const string kEVENT_FRIEND_LIST = "FRIEND_LIST";

	public const string kEVENT_PLAYER_RATING_ONLINE_INFO = "PLAYER_RATING_ONLINE_INFO";

	/// <summary>
	/// Event keys sent with LogChallengeEventRequest, so each is tied to a challenge instance id
	/// rather than just to the player.
	/// </summary>
	public const string CHAL_EVENT_ActionClickField = "ACTION_ClickField";
	public const string CHAL_EVENT_ActionGainFish = "ACTION_GainFish";
	public const string CHAL_EVENT_ActionShootField = "ACTION_ShootField";
	public const string CHAL_EVENT_ActionUseItem = "ACTION_UseItem";
	public const string CHAL_EVENT_ActionTakeTurn = "ACTION_TakeTurn";
	public const string CHAL_EVENT_ActionSurrender = "ACTION_Surrender";
	public const string CHAL_EVENT_ActionTimesUp = "ACTION_TimesUp";

	public const string ACTION_KEY_SelectField = "ACTION_KEY_SelectField";
	public const string ACTION_KEY_UnSelectField = "ACTION_KEY_UnselectField";
	public const string ACTION_KEY_EliminateField = "ACTION_KEY_EliminateField";
	public const string ACTION_KEY_TurnDone = "ACTION_KEY_TurnDone";
	public const string ACTION_KEY_TurnFailed = "ACTION_KEY_TurnFailed";
	public const string ACTION_KEY_FishGained = "ACTION_KEY_FishGained";
	public const string ACTION_KEY_EndTurnManually = "ACTION_KEY_EndTurnManually";

	// RT action listener
	public delegate void OnGameSparkApiManagerRTPacketDelegate(RTPacket packet);
	/// <summary>
	/// Static, so subscribers can attach without a reference to the instance. OnReceivedRTPacket
	/// raises it with the unmodified packet when a gameStart packet arrives.
	/// </summary>
	public static OnGameSparkApiManagerRTPacketDelegate OnRTVSGameRoundStartTriggerListener;

	public delegate void OnGameSparkApiManagerRTPlayerDelegate(int playerPeerId);
	/// <summary>
	/// Raised from OnPlayerDisconnected with the peer id reported by the real-time session.
	/// </summary>
	public static OnGameSparkApiManagerRTPlayerDelegate OnRTVSGamePlayerDisconnectedListener;

	#region FUNCTIONAL MEMBERS
	public VSGameDataCarrier VSGameDataCarrier{get;set;}

    /// <summary>
    /// The email becomes the GameSparks user name. The credentials are saved locally through
    /// UserLogin.SaveUser only when registration succeeds, and Authenticate reads them back later.
    /// No result is reported to the caller.
    /// </summary>
    public void RegisterByEmail(string name, string email, string password1)
    {
        new RegistrationRequest().SetDisplayName(name).SetPassword(password1).SetUserName(email).Send((response) =>
        {
            
            if (!response.HasErrors)
            {
				UserLogin.SaveUser (email, password1);
            }
        });
		        
    }

    /// <summary>
    /// Logs in again with the credentials that UserLogin has stored. If no user is stored, no
    /// request is sent and the method returns at once.
    /// </summary>
    public void Authenticate()
    {
		UserLogin userLogin = UserLogin.CurrentUser ();
		if (userLogin == null) {
			return;
		}

        new AuthenticationRequest()
            .SetUserName(userLogin.getEmail())
            .SetPassword(userLogin.getPassword())
            .SetDurable(true)
            .Send((response) =>
            {
				if (response.HasErrors) {
				}
            });
    }

    /// <summary>
    /// Reports errors to failed using the server's "message" error entry. Both new and returning
    /// players go to success with the full response, so a caller that needs to tell them apart must
    /// check NewPlayer itself.
    /// </summary>
    public void DeviceAuthentication(Action<AuthenticationResponse> success, Action<string> failed, string displayName = null)
    {
        new DeviceAuthenticationRequest().SetDisplayName (displayName)
			.Send((response) =>
            {
                if (response.HasErrors)
                {
					failed(response.Errors.GetString("message"));
                }
                else
                {
                    if (response.NewPlayer == true)
                    {
						success(response);
                    }
                    else
                    {
						success(response);
                    }
                }
        });
    }

	/// <summary>
	/// The flags ask the server to link the Facebook account to the current player and to switch to
	/// an existing player if possible, without raising an error on a switch, and to sync the
	/// display name. Account details are then fetched. A new player also gets FirstTimeSetup with
	/// the synced display name and an empty avatar, and callback runs only if that setup returns
	/// without errors. A returning player gets callback as soon as the details arrive.
	/// </summary>
	public void ConnectFacebook(string accessToken, Action<AuthenticationResponse> callback)
	{
		new FacebookConnectRequest()
			.SetAccessToken(accessToken)
			.SetDoNotLinkToCurrentPlayer(false)
			.SetErrorOnSwitch(false)
			.SetSwitchIfPossible(true)
			.SetSyncDisplayName(true)
			.Send((authenticationResponse) => {

				// Captured here so the nested account-details callback can decide whether the
				// first-time setup step runs.
				bool isNewPlayer = authenticationResponse.NewPlayer.Value;

				GetAccountDetails(accountDetailsResponse => {
					if (isNewPlayer)
					{
						// Update the player information
						FirstTimeSetup(displayName: accountDetailsResponse.DisplayName, displayAvatar: string.Empty, callback: (firstTimeSetupResponse) => {
							if (!firstTimeSetupResponse.HasErrors)
							{
								callback(authenticationResponse);
							}

						});
					} else 
					{
						callback(authenticationResponse);
					}
				});
			});
	}

	public void FirstTimeSetup(string displayName, string displayAvatar, Action<LogEventResponse> callback)
	{
		new LogEventRequest()
			.SetEventKey(kEVENT_FIRST_TIME_SETUP)
			.SetEventAttribute(kGAMESPARK_DISPLAY_AVATAR, displayAvatar)
			.SetEventAttribute(kGAMESPARK_DISPLAY_NAME, displayName)
			.Send(callback);
	}

	/// <summary>
	/// The message fields go into one nested object under MESSAGE, and the receiver ids go under
	/// RECEIVERS.playerIds. The event is sent as "CHAT_SendMessage" and the raw response goes to
	/// callback.
	/// </summary>
	public void SendGameSparkMessage(GameSparkMessageData data, string[] receivers, Action<LogEventResponse> callback)
    {
		GSRequestData gsData = new GSRequestData();
		gsData.Add("body", data.body);
		gsData.Add("senderId", data.senderId);
        gsData.Add("type", data.type);

		GSRequestData gsData2 = new GSRequestData();
		gsData2.Add("playerIds", receivers);

		new LogEventRequest()
			.SetEventKey("CHAT_SendMessage")
			.SetEventAttribute("MESSAGE", gsData)
			.SetEventAttribute("RECEIVERS",gsData2)
			.Send(callback);
    }

	public void GetAccountDetails(Action<AccountDetailsResponse> callback)
	{
		new AccountDetailsRequest().Send (callback);
	}


	// MARK: - Basic user information
	public void ChangeAccountDetails(string username = null, string displayname = null, string avartarURL = "", string coverURL = "", string oldPw = null, string newPw = null, string language = null, Action<ChangeUserDetailsResponse> callback = null) {

		// The avatar and cover URLs travel as script data under DISPLAY_AVATAR and DISPLAY_COVER.
		// Because their defaults are empty strings, both keys are sent on every call. The other
		// fields are set exactly as passed, nulls included. callback is optional and is called
		// only when one was given.
		ChangeUserDetailsRequest changeDetailsReqeust = new ChangeUserDetailsRequest();

		GSRequestData gsData = new GSRequestData ();
		gsData.Add(kGAMESPARK_DISPLAY_AVATAR, avartarURL);
		gsData.Add (kGAMESPARK_DISPLAY_COVER, coverURL);

		changeDetailsReqeust.SetDisplayName(displayname);
		changeDetailsReqeust.SetUserName (username);
		changeDetailsReqeust.SetOldPassword (oldPw);
		changeDetailsReqeust.SetNewPassword (newPw);
		changeDetailsReqeust.SetLanguage (language);
		changeDetailsReqeust.SetScriptData (gsData);
		changeDetailsReqeust.Send ((changeDetailsResponse) => {
			if (callback != null)
			{
				callback(changeDetailsResponse);
			}
		});
	}
	// END - MARK: - Basic user information


	// MARK: - MEDIA MANMDMDM
	public void UploadImage(string base64String, string fileName, Action<GameSparkUploadCallback> callback)
	{
		// Both overloads hand the work to the GameSparkUploadManager singleton. One takes a base64
		// string and the other raw bytes.
		Singleton<GameSparkUploadManager>.Instance.UploadImage (base64String, fileName, callback);
	}

	public void UploadImage(byte[] data, string fileName, Action<GameSparkUploadCallback> callback)
	{
		Singleton<GameSparkUploadManager>.Instance.UploadImage (data, fileName, callback);
	}
	// END - MARK: - MEDIA MANMDMDM

	// MARK: RATING
	public void GetPlayerRatingInfo(string playerId, Action<GameSparkPlayerRatingInfo> callback)
	{
		// On error callback receives null, so callers must treat null as failure. On success the
		// "playerInfo" object in ScriptData is turned into the model.
		new LogEventRequest()
			.SetEventKey(kEVENT_PLAYER_RATING_INFO)
			.SetEventAttribute("PLAYER_ID", playerId)
			.Send((response) =>
			{
				if(response.HasErrors)
				{
					callback(null);
				} else 
				{
					string jsonWrapping = response.ScriptData.GetGSData("playerInfo").JSON.ToString();
					GameSparkPlayerRatingInfo playerRatingInfo = SLStatic.JSONWrapping<GameSparkPlayerRatingInfo>(jsonWrapping); 
					callback(playerRatingInfo);
				}
			});
	}
	// END - MARK: RATING

	public void GetLeaderboard(Action<GameSparkPlayerRatingInfo[]> success, Action<string> fail)
	{
		// Unlike most methods here, errors go to a separate fail callback with the server's
		// "message" text. Each entry of the LEADERBOARD list is converted in the server's order,
		// so an empty list produces an empty array.
		new LogEventRequest()
			.SetEventKey("GET_LEADERBOARD")
			.Send((response) =>
				{
					if (response.HasErrors) 
					{
						fail (response.Errors.GetString("message"));
					}
					else 
					{
						List<GSData> gsDataList = response.ScriptData.GetGSDataList ("LEADERBOARD");
						List<GameSparkPlayerRatingInfo> result = new List<GameSparkPlayerRatingInfo> ();
						foreach (GSData playerRanking in gsDataList) {
							GameSparkPlayerRatingInfo gameSparkPlayerRatingInfo = SLStatic.JSONWrapping<GameSparkPlayerRatingInfo> (playerRanking.JSON);
							result.Add (gameSparkPlayerRatingInfo);
						}
						success (result.ToArray ());
					}
				});
	}

	public void GetTopChallengeablePlayers(Action<GameSparkPlayerRatingInfo[]> callback)
	{
	}

	public void SearchPlayer(string keyword, Action<GameSparkPlayerRatingInfo[]> callback)
	{
		// callback receives null when the request fails or the response has no RESULT list. A
		// present but empty list produces an empty array, so callers can tell "no matches" apart
		// from failure. Each raw entry is logged before it is converted.
		new LogEventRequest ()
			.SetEventKey ("SEARCH_PLAYER")
			.SetEventAttribute("KEYWORD", keyword)
			.Send ((response) => {
				if(response.HasErrors)
				{
					callback(null);
				} else 
				{
					List<GSData> gsDataList = response.ScriptData.GetGSDataList("RESULT");
					if(gsDataList == null)
					{
						callback(null);
						return;
					}
					List<GameSparkPlayerRatingInfo> result = new List<GameSparkPlayerRatingInfo>();
					for (int i = 0; i < gsDataList.Count; i++) {
						Debug.Log ("Debug i = " + i + ", data: " + gsDataList [i].JSON);
						GameSparkPlayerRatingInfo eachPlayer = SLStatic.JSONWrapping<GameSparkPlayerRatingInfo>(gsDataList[i].JSON);
						result.Add(eachPlayer);
					}
					callback(result.ToArray());
				}
			});
	}

	/// <summary>
	/// Every dictionary entry is copied into one GSRequestData object sent under INFO. The updated
	/// record comes back as "playerRatingInfo", and null is passed on failure after the "error"
	/// entry is logged.
	/// </summary>
	public void UpdatePlayerRatingInfo(Dictionary<string, object> info, Action<GameSparkPlayerRatingInfo> callback)
	{
		GSRequestData data = new GSRequestData ();
		foreach (string key in info.Keys) 
		{
			data.Add (key, info [key]);
		}

		new LogEventRequest()
			.SetEventKey("UPDATE_PLAYER_RATING_INFO")
			.SetEventAttribute("INFO", data)
			.Send((response) =>
			{
				if(response.HasErrors)
				{
					Debug.Log("UpdatePlayerRatingInfo failed: " + response.Errors.GetString("error"));
					callback(null);
				} else 
				{
					String dataString = response.ScriptData.GetGSData("playerRatingInfo").JSON;
					GameSparkPlayerRatingInfo playerRatingInfo = SLStatic.JSONWrapping<GameSparkPlayerRatingInfo>(dataString);
					callback(playerRatingInfo);
				}
			});
	}

	/// <summary>
	/// Follows the same pattern as SearchPlayer, reading the "friendList" array instead. The result
	/// is null on error or when the list is missing, and an empty array when the list has no
	/// entries.
	/// </summary>
	public void GetFreindList(Action<GameSparkPlayerRatingInfo[]> callback)
	{
		new LogEventRequest ()
			.SetEventKey (kEVENT_FRIEND_LIST)
			.Send ((response) => {
				if(response.HasErrors)
				{
					callback(null);
				} else 
				{
					List<GSData> gsDataList = response.ScriptData.GetGSDataList("friendList");
					if(gsDataList == null)
					{
						callback(null);
						return;
					}
					List<GameSparkPlayerRatingInfo> result = new List<GameSparkPlayerRatingInfo>();
					for (int i = 0; i < gsDataList.Count; i++) {
						Debug.Log ("Debug i = " + i + ", data: " + gsDataList [i].JSON);
						GameSparkPlayerRatingInfo eachPlayer = SLStatic.JSONWrapping<GameSparkPlayerRatingInfo>(gsDataList[i].JSON);
						result.Add(eachPlayer);
					}
					callback(result.ToArray());
				}
			});
	}

	/// <summary>
	/// callback receives true only when the response has no errors. OnFriendUpdateListener fires
	/// afterwards whatever the outcome.
	/// </summary>
	public void AddFriend(string targetId, Action<bool> callback)
	{
		new LogEventRequest ()
			.SetEventKey ("ADD_FRIEND")
			.SetEventAttribute ("TARGET_ID", targetId)
			.Send ((response) => {
				callback(!response.HasErrors);
				if(OnFriendUpdateListener != null)
				{
					OnFriendUpdateListener();
				}
			});
	}

	/// <summary>
	/// Mirrors AddFriend: the same success rule applies and the friend-update listener is raised
	/// after callback.
	/// </summary>
	public void RemoveFriend(string targetId, Action<bool> callback)
	{
		new LogEventRequest ()
			.SetEventKey ("REMOVE_FRIEND")
			.SetEventAttribute ("TARGET_ID", targetId)
			.Send ((response) => {
				callback(!response.HasErrors);
				if(OnFriendUpdateListener != null)
				{
					OnFriendUpdateListener();
				}
			});
	}

	/// <summary>
	/// Returns null on error. On success the "playerRatingOnlineInfo" object in ScriptData is
	/// converted to the online-info model.
	/// </summary>
	public void GetPlayerRatingOnlineInfo(string playerId, Action<GameSparkPlayerRatingOnlineInfo> callback)
	{
		new LogEventRequest()
			.SetEventKey(kEVENT_PLAYER_RATING_ONLINE_INFO)
			.SetEventAttribute("PLAYER_ID", playerId)
			.Send((response) =>
				{
					if(response.HasErrors)
					{
						callback(null);
					} else 
					{
						GSData dataFragment = response.ScriptData.GetGSData("playerRatingOnlineInfo");
						GameSparkPlayerRatingOnlineInfo playerRatingInfo = SLStatic.JSONWrapping<GameSparkPlayerRatingOnlineInfo>(dataFragment.JSON); 
						callback(playerRatingInfo);
					}
				});
	}

	/// <summary>
	/// Returns null on error. On success the "STAT" object in ScriptData is converted to a
	/// GameSparkPlayerStat.
	/// </summary>
	public void GetPlayerStat(string playerId, Action<GameSparkPlayerStat> callback)
	{
		new LogEventRequest()
			.SetEventKey("GET_PLAYER_STAT")
			.SetEventAttribute("PLAYER_ID", playerId)
			.Send((response) =>
				{
					if(response.HasErrors)
					{
						callback(null);
					} else 
					{
						GSData dataFragment = response.ScriptData.GetGSData("STAT");
						GameSparkPlayerStat playerskStat = SLStatic.JSONWrapping<GameSparkPlayerStat>(dataFragment.JSON); 
						callback(playerskStat);
					}
				});
	}

	/// <summary>
	/// Sends FIND_MATCH with the match code. The response is only written to the log.
	/// </summary>
	public void FindMatch(string matchCode, Action<ChallengeStartedMessage> callback = null)
	{
		new LogEventRequest ()
			.SetEventKey ("FIND_MATCH")
			.SetEventAttribute ("MATCH_CODE", matchCode)
			.Send ((response) => {
				Debug.Log("FindMatch->LogEventResponse - " + response.ToString());
			});
	}

	/// <summary>
	/// Returns true only when the stored value is exactly 1. A missing key defaults to 0 and gives
	/// false.
	/// </summary>
	public static bool AuthenticatedBefore()
	{
        return PlayerPrefs.GetInt(kGAMESPARK_PLAYER_AUTHENTICATED, 0) == 1;
	}

	public static void SetAuthentificated(bool val)
	{
        PlayerPrefs.SetInt(kGAMESPARK_PLAYER_AUTHENTICATED, val == true ? 1 : 0);
	}

	// MARK: CHALLENGE

	public void SendActionClickField(string challengeId, string fieldId, Action<string> failed = null)
	{
		// Success produces no callback. On failure, failed (if given) receives the error entry
		// stored under "challengeInstanceId".
		new LogChallengeEventRequest()
			.SetEventKey(CHAL_EVENT_ActionClickField)
			.SetChallengeInstanceId(challengeId)
			.SetEventAttribute("FIELD_ID", fieldId)
			.Send((response) =>
				{
					Debug.Log("SendActionClickField 00");
					if (response.HasErrors) 
					{
						Debug.Log("SendActionClickField 01");
						if (failed != null) 
						{
							string errorStr = response.Errors.GetString ("challengeInstanceId");
							failed (errorStr);
							Debug.Log("SendActionClickField 02 - " + errorStr);
						}
					}
				});
	}

	public void SendActionShootField(string challengeId, string fieldId, Action<string> failed = null)
	{
		// Same error handling as SendActionClickField. failed receives the "challengeInstanceId"
		// error entry, and success is silent.
		new LogChallengeEventRequest()
			.SetEventKey(CHAL_EVENT_ActionShootField)
			.SetChallengeInstanceId(challengeId)
			.SetEventAttribute("FIELD_ID", fieldId)
			.Send((response) =>
				{
					if (response.HasErrors) 
					{
						if (failed != null) 
						{
							failed (response.Errors.GetString ("challengeInstanceId"));
						}
					}	
				});
	}

	public void SendActionUseItem(string challengeId, string itemId)
	{
		// Sends the item id as a challenge event. No result is passed back to the caller.
		new LogChallengeEventRequest ()
			.SetEventKey (CHAL_EVENT_ActionUseItem)
			.SetChallengeInstanceId (challengeId)
			.SetEventAttribute ("ITEM_ID", itemId)
			.Send ((response) => {
				if(response.HasErrors)
				{
				}
			});
	}

	public void SendActionGainFish(string challengeId, string fishId, Action<bool> approved = null)
	{
		// approved, when supplied, receives false if the response carries errors and true
		// otherwise.
		new LogChallengeEventRequest ()
			.SetEventKey (CHAL_EVENT_ActionGainFish)
			.SetChallengeInstanceId (challengeId)
			.SetEventAttribute ("FISH_ID", fishId)
			.Send ((response) => {
				if (response.HasErrors) 
				{
					if (approved != null) 
					{
						approved (false);
					}
				} 
				else 
				{
					if (approved != null) 
					{
						approved (true);
					}
				}
			});
	}

	public void SendActionTakeTurn(string challengeId)
	{
		// Sends a bare challenge event with no attributes. Its outcome is not reported.
		new LogChallengeEventRequest ()
			.SetEventKey (CHAL_EVENT_ActionTakeTurn)
			.SetChallengeInstanceId (challengeId)
			.Send ((response) => {
                if (response.HasErrors) 
                {
                }	
			});
	}

	public void SendActionSurrender(string challengeId, string playerId)
	{
        // Unlike the overload below, this sends a plain event that carries the challenge id and a
        // player id as attributes, so the surrender can name which player gives up.
        new LogEventRequest()
            .SetEventKey(kEVENT_SURRENDER_FOR_PLAYER)
            .SetEventAttribute("PLAYER_ID", playerId)
            .SetEventAttribute("CHALLENGE_ID", challengeId)
			.Send ((response) =>
                   {
						if (response.HasErrors) 
						{
							
						} 
                   });
	}

	public void SendActionSurrender(string challengeId)
	{
		// Challenge-event surrender tied directly to the challenge instance, with no player id
		// attached.
		new LogChallengeEventRequest()
			.SetEventKey(CHAL_EVENT_ActionSurrender)
			.SetChallengeInstanceId(challengeId)
			.Send ((response) =>
				{
					
				});
	}

	public void SendActionRoundTimesUp(string challengeId)
	{
		// Sent as a challenge event with no attributes. The response is ignored.
		new LogChallengeEventRequest ()
			.SetEventKey (CHAL_EVENT_ActionTimesUp)
			.SetChallengeInstanceId (challengeId)
			.Send ((response) => {
                
			});
	}
	// END - MARK: CHALLENGE

	#endregion


	#region RT SESSION MANAGEMENT
	public DateTime ServerClock{get{return _serverClock;}}

	/// <summary>
	/// Any existing session component is destroyed first, so the manager holds only one real-time
	/// session. The four callbacks send connection, disconnection, readiness and packet events to
	/// the private handlers below before Connect starts the session.
	/// </summary>
	public void SetupOnMatchFound(MatchFoundMessage message)
	{
		if(_rtUnity != null)
		{
			Destroy(_rtUnity);
		}

		_rtUnity = gameObject.AddComponent<GameSparksRTUnity>();
		_rtUnity.Configure(message, (peerId) =>
				{
					OnPlayerConnected(peerId);
				}, (peerId) =>
				{
					OnPlayerDisconnected(peerId);
				}, (ready) =>
				{
					OnMatchReady(ready);
				}, (packet) =>
				{
					OnReceivedRTPacket(packet);
				});
		_rtUnity.Connect();

		foreach (var participant in message.Participants) 
		{
			
		}
	}

	/// <summary>
	/// Setting the field to null makes SendRTRoundStart a no-op. It also stops the timestamp loop
	/// at its next CoroutineSendTimeStamp check.
	/// </summary>
	public void StopRTSession()
	{
		Destroy(_rtUnity);
		_rtUnity = null;
	}

	/// <summary>
	/// Does nothing without a session. Otherwise it sends an empty payload with the gameStart
	/// opcode, unreliably, to a target array holding the single value 0.
	/// </summary>
	public void SendRTRoundStart()
	{
		if(_rtUnity == null)
		{
			return;
		}

		RTData data = RTData.Get();
		_rtUnity.SendData ((int)GameSparkRTVSOpCode.gameStart, GameSparks.RT.GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[1]);
	}
	#endregion

	#region RT Session handling
	private void OnPlayerConnected(int playerPeerId)
	{
		Debug.Log ("OnPlayerConnected: " + Time.time);
	}

	/// <summary>
	/// Forwards the peer id to the static listener, when one is attached, before logging.
	/// </summary>
	private void OnPlayerDisconnected(int playerPeerId)
	{
		if (OnRTVSGamePlayerDisconnectedListener != null) 
		{
			OnRTVSGamePlayerDisconnectedListener (playerPeerId);
		}
		Debug.Log ("OnPlayerDisconnected: " + Time.time);
	}

	/// <summary>
	/// A true value starts the repeating timestamp exchange. A false value is only logged.
	/// </summary>
	private void OnMatchReady(bool onReady)
	{
		Debug.Log ("OnMatchReady: " + onReady.ToString () + Time.time);
		if (onReady) 
		{
			CoroutineSendTimeStamp ();
		}
	}

	private void OnReceivedRTPacket(RTPacket packet)
	{
		Debug.Log ("OnReceivedRTPacket: " + packet.OpCode);

		switch (packet.OpCode) 
		{
			case (int)GameSparkRTVSOpCode.timeStamp:
				// Field 1 is treated as the send time echoed from SendTimeStamp, so now minus it
				// is the round trip. Field 2 is treated as the server's time. For example, sent
				// 10,000, now 10,400 and server 10,250 give a round trip of 400 ms, a one-way
				// estimate of 200 ms, a serverTime of 10,250 - 10,400 = -150 ms, and _timeDelta =
				// -150 + 200 = 50 ms.
				int actualWithDelay = (int)((long)((DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds) - (long)packet.Data.GetLong(1));
				int singleWayActual =  actualWithDelay / 2;
				int serverTime = ((int)(packet.Data.GetLong(2) - (long)(DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0)).TotalMilliseconds));
				_timeDelta = serverTime + singleWayActual;
				break;		
			case (int)GameSparkRTVSOpCode.serverClock:
				// Field 1 is a server time in Unix milliseconds. _timeDelta is added, and the sum
				// is converted from a UTC epoch offset to local time.
				System.DateTime unixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
				_serverClock = unixEpoch.AddMilliseconds((double)(packet.Data.GetLong(1)+_timeDelta)).ToLocalTime();
				break;
			// Round start is not handled here. The packet is passed to whichever listener is
			// attached.
			case (int)GameSparkRTVSOpCode.gameStart:
				if (OnRTVSGameRoundStartTriggerListener != null) 
				{
					OnRTVSGameRoundStartTriggerListener (packet);
				}
				break;
			default:
		    break;
		}
	}

	// MARK: GameSpark RT

	IEnumerator SendTimeStamp()
	{ 
		// The payload is disposed when the using block ends, after SendData has returned. Field 1
		// carries the current UTC time in Unix milliseconds, which the timestamp branch of
		// OnReceivedRTPacket later treats as the send time.
		using(var data = RTData.Get())
		{
			System.TimeSpan t = DateTime.UtcNow - new System.DateTime(1970, 1, 1, 0, 0, 0);

			var timeStampNow = (long) t.TotalMilliseconds;
			data.SetLong(1,timeStampNow);
			_rtUnity.SendData((int)GameSparkRTVSOpCode.timeStamp, GameSparks.RT.GameSparksRT.DeliveryIntent.UNRELIABLE, data, new int[1]);
		}
		// Instead of looping, each run waits 24 seconds and then asks CoroutineSendTimeStamp to
		// start a new run, which lets the session check end the cycle.
		yield return new WaitForSeconds(24.0f);  
		CoroutineSendTimeStamp();
	}

	void CoroutineSendTimeStamp()
	{
		// This guard is what stops the timestamp cycle once StopRTSession has cleared the session.
		if(_rtUnity == null)
		{
			return;
		}
		StartCoroutine (SendTimeStamp());
	}
	#endregion

	#region Member Field
	/// <summary>
	/// The current real-time session component, or null when there is none. SetupOnMatchFound
	/// replaces it and StopRTSession clears it.
	/// </summary>
	private GameSparksRTUnity _rtUnity;
	/// <summary>
	/// Clock offset in milliseconds from the latest timestamp reply. It is 0 until the first reply
	/// arrives.
	/// </summary>
	private int _timeDelta;
	/// <summary>
	/// Stays at the default DateTime until the first serverClock packet arrives. The ServerClock
	/// property exposes it.
	/// </summary>
	private DateTime _serverClock = default(DateTime);
	#endregion
}
