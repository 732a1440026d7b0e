/*
 * Runs one versus match scene of a turn-based board challenge. Start takes the match data handed
 * over by the API manager, sets up avatars, board and targets, then chains a matching panel, a
 * start cutscene and the first turn message. Board touches and eliminations go to the server as
 * actions. The server's turn-taken messages carry an effect that is replayed on the board and, at
 * a round end, leads to a result panel, the next round setup and the next turn message. Each turn
 * message ends by sending a real-time round start, whose trigger starts a 60-second countdown.
 * Won, lost and drawn messages show a result screen and stop the real-time session.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using GameSparks.Api.Messages;
using System.Collections;
using System.Collections.Generic;
using GameSparks.RT;

public class VSGameSceneScript : MonoBehaviour {

	public delegate void OnVSGameStarted (VSGameDataCarrier chal);
	/// <summary>
	/// Static hook for other objects; Start invokes it once with the match data.
	/// </summary>
	public static OnVSGameStarted VSGameChallengeOnGameStartedListener;

	public delegate void OnVSGameChallengeUpdated (GameSparkChallenge chal);
	/// <summary>
	/// Invoked with each new challenge state from an accepted turn-taken message, before that state
	/// replaces the stored challenge.
	/// </summary>
	public static OnVSGameChallengeUpdated VSGameChallengeOnTurnTakenListener;
	/// <summary>
	/// Invoked from SetupRound, and only while fewer than 27 turns have been taken.
	/// </summary>
	public static OnVSGameChallengeUpdated VSGameRoundStartedListener;
	/// <summary>
	/// Invoked when a turn-taken effect is turn failed, turn done or ended manually, before that
	/// case's handler runs.
	/// </summary>
	public static OnVSGameChallengeUpdated VSGameRoundEndedListener;


	public GameObject canvas;
	public VSGameBoard gameBoard;
	public AllTagetUI allTargetUI;
	public SwapableAvatarUI swapableAvatarUI;
	public ChancePanelScript chancePanel;
	public TimerUI timerUI; 
	public Text DebugText;
	/// <summary>
	/// Its challenge is replaced by each accepted turn-taken message and supplies the challenge id
	/// and next player to every handler.
	/// </summary>
	public VSGameDataCarrier gameDataCarrier; 
	private ReactiveProperty<string> debugString = new ReactiveProperty<string>(string.Empty);
	private string _myPlayerId;
	private string _isHost;
	/// <summary>
	/// Held so that a new round start or a round end can stop the pending time-up check.
	/// </summary>
	private IEnumerator countDownCO;

	/// <summary>
	/// Ids of turn-taken messages already handled, so a repeated delivery is ignored; entries are
	/// only added.
	/// </summary>
	LinkedList<string> _receivedTurnTakenMessageId = new LinkedList<string>();

	void Awake () {
		float aspectRatio = Camera.main.aspect; 
		float thresholdAspectRatio = 0.55f; 
		// Camera.aspect is width over height, so a tall 1080x2160 screen (0.5) gets size 11.3,
		// which shows more world vertically and horizontally, while 1080x1920 (0.5625) gets 9.3.
		if (aspectRatio < thresholdAspectRatio) {
			Camera.main.orthographicSize = 11.3f;
		} else {
			Camera.main.orthographicSize = 9.3f;
		}
	}

	// Use this for initialization
	void Start () {
		debugString.SubscribeToText(DebugText);
		SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.BM_VSGame);

		gameDataCarrier = GameSparkApiManager.Instance.VSGameDataCarrier; 
		if (GameSparkApiManager.Instance.VSGameDataCarrier == null) {
			Debug.Log("GameSparkApiManager.Instance.VSGameDataCarrier == null"); 
		}
		// Clearing the manager's copy means this match data is handed to the scene once.
		GameSparkApiManager.Instance.VSGameDataCarrier = null;

		// In test mode the id is empty, so it does not match real player ids in turn and time-up
		// checks.
		_myPlayerId = GameConstants.ENV != GameEnvType.GameEnvTestMode ? MyUserSingleton.Instance.Info.playerId : string.Empty;
		if (gameDataCarrier == null) {
			Debug.Log("gameDataCarrier == null"); 
		}
		// Player A is the host in red and B the peer in blue; later code finds a player's avatar
		// by comparing ids with these two.
		swapableAvatarUI.playerA.playerId = gameDataCarrier.HostPlayerId;
		swapableAvatarUI.playerB.playerId = gameDataCarrier.PeerPlayerId;
		swapableAvatarUI.playerA.SetNameColor (GameConstants.COLOR_DEFAULT_RED);
		swapableAvatarUI.playerB.SetNameColor (GameConstants.COLOR_DEFAULT_BLUE);

		gameBoard.StartWithData (gameDataCarrier.challenge);
		allTargetUI.SetChallenge (gameDataCarrier.challenge);
		if (VSGameChallengeOnGameStartedListener != null) {
			VSGameChallengeOnGameStartedListener (gameDataCarrier);
		}

		MatchingUIScript matching = MatchingUIScript.CreateInstance(canvas.transform);
		matching.SetHost(gameDataCarrier.GetHostPlayerInfo());
		matching.SetPeer(gameDataCarrier.GetPeerPlayerInfo());
		matching.SetHostStat(gameDataCarrier.GetHostPlayerStat()); 
		matching.SetPeerStat (gameDataCarrier.GetPeerPlayerStat());


		// The nested completions fix the order: matching panel, then the game-start cutscene, then
		// the first round setup and turn message.
		matching.Show(delegate(bool completed) {
			CutSceneTextUIScript cst = CutSceneTextUIScript.CreateInstance(canvas.transform, null);
			cst.SetText(LocalizationManager.instance.GetLocalizedValue("GAME_START"));
			cst.Show(delegate(bool finished) {
				SetupRound(gameDataCarrier.challenge); 
				ShowTurnMessage(gameDataCarrier.challenge.nextPlayer); 
			});
		});
	}

	/// <summary>
	/// Shows the turn cutscene and starts the round countdown when it closes; the round number is
	/// one more than the turns taken, so 4 turns taken shows round 5.
	/// </summary>
	private void ShowTurnMessage(string playerId) {
		int roundCount = 1; 
		roundCount += gameDataCarrier.challenge.GetTurnCountSum ();
		bool isMe = _myPlayerId.Equals (playerId);
		string isMeText = string.Empty;
		if (isMe) {
			isMeText = LocalizationManager.instance.GetLocalizedValue("YOUR");
		} else {
			isMeText = gameDataCarrier.playerRatingInfos[playerId].DISPLAY_NAME;
		}

		string turnMessage1 = string.Format(LocalizationManager.instance.GetLocalizedValue("FORMAT_VS_GAME_TURN_CUTSCENE1"), roundCount.ToString());
		string turnMessage2 = string.Format(LocalizationManager.instance.GetLocalizedValue("FORMAT_VS_GAME_TURN_CUTSCENE2"), isMeText);
		CutSceneTitleContentUIScript cstc = CutSceneTitleContentUIScript.CreateInstance (canvas.transform, null);
		cstc.SetTitle (turnMessage1);
		cstc.SetContent (turnMessage2);
		cstc.Show (delegate(bool obj) {
			StartCountdown();
		});
		SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_BonusFlush);
	}

	/// <summary>
	/// Switches the avatar highlight to the next player and notifies round-start listeners; a null
	/// challenge or a turn sum of 27 or more does nothing.
	/// </summary>
	public void SetupRound (GameSparkChallenge chal) {
		if (chal == null) {
			return; 
		}
		int turnsCount = chal.GetTurnCountSum(); 
		Debug.Log("SetupRound - currentRound = " + turnsCount);
		if (turnsCount >= 27){
			return; 
		}
		swapableAvatarUI.SwitchToPlayer (chal.nextPlayer);
		if (VSGameRoundStartedListener != null) {
			VSGameRoundStartedListener.Invoke (chal); 
		}
	}

	/// <summary>
	/// Each subscription here is removed in OnDisable; keep the two lists in step, since the static
	/// events would otherwise keep calling this object after it is disabled.
	/// </summary>
	void OnEnable(){
		GameSparks.Api.Messages.ChallengeTurnTakenMessage.Listener += OnGameSparksChallengeTurnTakenMessage;
		GameSparks.Api.Messages.ChallengeWonMessage.Listener += OnGameSparksChallengeWonMessage;
		GameSparks.Api.Messages.ChallengeLostMessage.Listener += OnGameSparksChallengeLostMessage;
		GameSparks.Api.Messages.ChallengeDrawnMessage.Listener += OnGameSparksChallengeDrawnMessage;
		VSGameBoard.OnVSGameBoardOnTouchListener += OnGameBoardTouchPiece;
		VSGameBoard.OnVSGameBoardOnEliminateListener += OnGameBoardEliminatePiece;
		GameSparkApiManager.OnRTVSGameRoundStartTriggerListener += OnRTVSGameRoundStartTrigger; 
		GameSparkApiManager.OnRTVSGamePlayerDisconnectedListener += OnRTVSGamePlayerDisconnected;
		GameSparks.Api.Messages.ScriptMessage.Listener += OnScriptMessage;
		DropLeftMenuScript.Listener += OnDropLeftMenuListener; 
	}

	void OnDisable(){
		GameSparks.Api.Messages.ChallengeTurnTakenMessage.Listener -= OnGameSparksChallengeTurnTakenMessage;
		GameSparks.Api.Messages.ChallengeWonMessage.Listener -= OnGameSparksChallengeWonMessage;
		GameSparks.Api.Messages.ChallengeLostMessage.Listener -= OnGameSparksChallengeLostMessage;
		GameSparks.Api.Messages.ChallengeDrawnMessage.Listener -= OnGameSparksChallengeDrawnMessage;
		VSGameBoard.OnVSGameBoardOnTouchListener -= OnGameBoardTouchPiece;
		VSGameBoard.OnVSGameBoardOnEliminateListener -= OnGameBoardEliminatePiece;
		GameSparkApiManager.OnRTVSGameRoundStartTriggerListener -= OnRTVSGameRoundStartTrigger; 
		GameSparkApiManager.OnRTVSGamePlayerDisconnectedListener -= OnRTVSGamePlayerDisconnected;
		GameSparks.Api.Messages.ScriptMessage.Listener -= OnScriptMessage;
		DropLeftMenuScript.Listener -= OnDropLeftMenuListener; 
	}

	/// <summary>
	/// Sends a take-turn action for the current challenge; nothing changes locally until the server
	/// replies with a message.
	/// </summary>
	public void OnSwitchButton() {
		GameSparkApiManager.Instance.SendActionTakeTurn(gameDataCarrier.challenge.challengeId);
	}

	void OnDropLeftMenuListener(GameSparkMessageData data) {
		// The sender id travels with the message; OnScriptMessage compares it with the avatars'
		// player ids to choose where the emoji starts.
		data.senderId = _myPlayerId;
		string toPlayerId = string.Empty;
		Vector3 imageFromPosition;
		// The recipient is whichever of players A and B is not this player, and the local emoji
		// starts from this player's own avatar.
		if (_myPlayerId == swapableAvatarUI.playerA.playerId) {
			toPlayerId = swapableAvatarUI.playerB.playerId; 
			imageFromPosition = swapableAvatarUI.playerA.imgAvatar.transform.position;
		} else {
			toPlayerId = swapableAvatarUI.playerA.playerId; 
			imageFromPosition = swapableAvatarUI.playerB.imgAvatar.transform.position;
		}
		string[] toPlayers = {toPlayerId};
		GameSparkApiManager.Instance.SendGameSparkMessage (data, toPlayers, delegate (GameSparks.Api.Responses.LogEventResponse obj) {
		});
		VSIngameEmojiScript.CreateInstance(canvas.transform, imageFromPosition, data).Show(); 
	}

	/// <summary>
	/// Reports a broken piece. With fishes, the first fish's gain request goes first and the
	/// shoot-field action only after its reply, approved or not; without fishes the shoot-field
	/// action is sent at once. Any non-null shoot error restores the field on the board.
	/// </summary>
	void OnGameBoardEliminatePiece(BoardPiece bp, BonusFishScript[] fishes){
		Debug.Log ("--- 001"); 
		if (fishes != null && fishes.Length > 0) {
			Debug.Log ("--- 002 " + fishes); 
			BonusFishScript fish01 = fishes[0];
			GameSparkApiManager.Instance
				.SendActionGainFish(gameDataCarrier.challenge.challengeId, fish01.FishData.id, delegate(bool approved) {
				if (approved == true) {
					fish01.BeGained();
				}
				GameSparkApiManager.Instance
					.SendActionShootField(gameDataCarrier.challenge.challengeId, bp.FieldData.id, delegate(string error) {
						if (error != null) {
							gameBoard.RebornField(bp.FieldData.id);
						}
					});
			});
			// Only the first two fishes are reported; the second gain request is not ordered
			// against the shoot-field call.
			if (fishes.Length > 1) {
				BonusFishScript fish02 = fishes[1];
				GameSparkApiManager.Instance
					.SendActionGainFish(gameDataCarrier.challenge.challengeId, fish02.FishData.id, delegate(bool approved) {
						if (approved == true) {
							fish02.BeGained();
						}
					});
			}
		} else {
			Debug.Log ("--- 003"); 
			GameSparkApiManager.Instance
				.SendActionShootField(gameDataCarrier.challenge.challengeId, bp.FieldData.id, delegate(string error) {
					if (error != null) {
						gameBoard.RebornField(bp.FieldData.id);
					}
				});
		}
	}

	/// <summary>
	/// Reports a selected field; a non-null error from the server undoes the local selection.
	/// </summary>
	void OnGameBoardTouchPiece(BoardPiece bp){
		GameSparkApiManager.Instance
			.SendActionClickField(gameDataCarrier.challenge.challengeId, bp.FieldData.id, delegate(string error) {
			if (error != null) {
				gameBoard.UnSelectField(bp.FieldData.id);
			}
		});
	}

	/// <summary>
	/// Ignores other challenges and repeated message ids, stores the new challenge state, then
	/// dispatches on the effect's action. Select, eliminate and fish actions only update the board;
	/// the three round-ending actions notify round-ended listeners, then show results and move on.
	/// </summary>
	void OnGameSparksChallengeTurnTakenMessage(ChallengeTurnTakenMessage obj) {
		if (gameDataCarrier.challenge.challengeId != obj.Challenge.ChallengeId) {
			return; 
		}
		if (_receivedTurnTakenMessageId.Contains(obj.MessageId)) {
			Debug.Log ("_receivedTurnTakenMessageId.Contains"); 
			return; 
		}
		// Recorded before parsing, so a message that fails later is still not handled a second
		// time.
		_receivedTurnTakenMessageId.AddLast (obj.MessageId); 
		GameSparkChallenge challenge = SLStatic.JSONWrapping<GameSparkChallenge>(obj.Challenge.JSONString);

		if (VSGameChallengeOnTurnTakenListener != null) {
			VSGameChallengeOnTurnTakenListener (challenge); 
		}
		// Stored before the handlers run, because SetupRound, the turn message and the time-up
		// check read gameDataCarrier.challenge.
		gameDataCarrier.challenge = challenge;
		GameSparkScriptDataEffect effect = challenge.scriptData.effect;
		// A missing effect or action still updates the stored challenge but changes nothing on the
		// board.
		if (effect == null || effect.action == null) {
			debugString.Value = "OnGameSparksChallengeTurnTakenMessage - effect/effect.action == null";
			return;
		}
		debugString.Value = "OnGameSparksChallengeTurnTakenMessage - " + obj.Challenge.ScriptData.GetGSData ("effect").JSON;
		if(GameSparkApiManager.ACTION_KEY_SelectField.Equals(effect.action)) {
			HandleClickField(effect.field);
		} else if (GameSparkApiManager.ACTION_KEY_EliminateField.Equals(effect.action)) {
			HandleEliminateField(effect.field);
		} else if (GameSparkApiManager.ACTION_KEY_FishGained.Equals(effect.action)) {
			HandleFishGained(effect);
		} else if (GameSparkApiManager.ACTION_KEY_TurnFailed.Equals(effect.action)) {
			if (VSGameRoundEndedListener != null) {
				VSGameRoundEndedListener.Invoke (challenge); 
			}
			HandleTurnFailed(challenge.scriptData);
		} else if (GameSparkApiManager.ACTION_KEY_TurnDone.Equals(effect.action)) {
			if (VSGameRoundEndedListener != null) {
				VSGameRoundEndedListener.Invoke (challenge); 
			}
			HandleTurnDone(challenge.scriptData);
		} else if (GameSparkApiManager.ACTION_KEY_EndTurnManually.Equals(effect.action)) {
			if (VSGameRoundEndedListener != null) {
				VSGameRoundEndedListener.Invoke (challenge); 
			}
			HandleEndTurnManually (challenge.scriptData); 
		}
	}

	/// <summary>
	/// Ends the match as winner: swaps the music for the end sound, shows the win screen after 6
	/// seconds, stops the real-time session and refreshes this user's rating info when the reply is
	/// non-null.
	/// </summary>
	void OnGameSparksChallengeWonMessage(ChallengeWonMessage obj) {
		if (gameDataCarrier.challenge.challengeId != obj.Challenge.ChallengeId) {
			return; 
		}
		SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_BonusMasterOut);
		SoundManager.Instance.StopSoundWithGameSoungID(GameSoundID.BM_VSGame); 

		GameSparkChallenge challenge = SLStatic.JSONWrapping<GameSparkChallenge>(obj.Challenge.JSONString);

		VSGameResultUIWinScript vsGameRes = VSGameResultUIWinScript.CreateInstance(canvas.transform);
		vsGameRes.Player = challenge.scriptData.updatedWinnerInfo;
		vsGameRes.ShowWithDelay(6f);

		GameSparkApiManager.Instance.StopRTSession();
		GameSparkApiManager.Instance.GetPlayerRatingInfo(MyUserSingleton.Instance.Info.playerId, newInfo => {
			if (newInfo != null){
				MyUserSingleton.Instance.Info = newInfo; 
			} 
		});
	}

	/// <summary>
	/// Same as the won case with the loser info and a 5-second delay.
	/// </summary>
	void OnGameSparksChallengeLostMessage(ChallengeLostMessage obj) {
		if (gameDataCarrier.challenge.challengeId != obj.Challenge.ChallengeId) {
			return; 
		}
		SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_BonusMasterOut);
		SoundManager.Instance.StopSoundWithGameSoungID(GameSoundID.BM_VSGame); 

		GameSparkChallenge challenge = SLStatic.JSONWrapping<GameSparkChallenge>(obj.Challenge.JSONString);

		VSGameResultUILostScript vsGameRes = VSGameResultUILostScript.CreateInstance(canvas.transform);
		vsGameRes.Player = challenge.scriptData.updatedLoserInfo;
		vsGameRes.ShowWithDelay(5f);

		GameSparkApiManager.Instance.StopRTSession(); 
		GameSparkApiManager.Instance.GetPlayerRatingInfo(MyUserSingleton.Instance.Info.playerId, newInfo => {
			if (newInfo != null) {
				MyUserSingleton.Instance.Info = newInfo; 
			}
		});

	}

	/// <summary>
	/// A draw shows this player's own rating info taken from playerStat by player id; unlike won
	/// and lost, the user's info is not refreshed.
	/// </summary>
	void OnGameSparksChallengeDrawnMessage(ChallengeDrawnMessage obj) {
		if (gameDataCarrier.challenge.challengeId != obj.Challenge.ChallengeId) {
			return; 
		}
		SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_BonusMasterOut);
		SoundManager.Instance.StopSoundWithGameSoungID(GameSoundID.BM_VSGame); 

		GameSparkChallenge challenge = SLStatic.JSONWrapping<GameSparkChallenge>(obj.Challenge.JSONString);

		VSGameResultDrawUIScript vsGameRes = VSGameResultDrawUIScript.CreateInstance(canvas.transform);
		Debug.Log ("OnGameSparksChallengeDrawnMessage" + challenge.scriptData.playerStat[_myPlayerId].ratingInfo.VALUE.ToString()); 
		vsGameRes.Player = challenge.scriptData.playerStat[_myPlayerId].ratingInfo;
		vsGameRes.ShowWithDelay(5f);
		GameSparkApiManager.Instance.StopRTSession(); 
	}

	void OnRTVSGamePlayerDisconnected(int peerId) {
		
	}
		
	/// <summary>
	/// Rebuilds an emoji message from the body, senderId and type fields and plays it from the
	/// sender's avatar; a sender matching neither player shows nothing.
	/// </summary>
	void OnScriptMessage (ScriptMessage obj){
		GameSparks.Core.GSData datas = obj.Data;
		GameSparkMessageData gsMsgData = new GameSparkMessageData () {
			body = datas.GetString ("body"),
			senderId = datas.GetString ("senderId"),
			type = datas.GetString ("type")
		};
		if (gsMsgData.senderId == swapableAvatarUI.playerA.playerId) {
			VSIngameEmojiScript.CreateInstance (canvas.transform, swapableAvatarUI.playerA.imgAvatar.transform.position, gsMsgData).Show (); 
		} else if (gsMsgData.senderId == swapableAvatarUI.playerB.playerId) {
			VSIngameEmojiScript.CreateInstance(canvas.transform, swapableAvatarUI.playerB.imgAvatar.transform.position, gsMsgData).Show();
		}
	}

	private void HandleClickField(BoardField target) {
		gameBoard.SelectField(target.id, true);
	}

	private void HandleEliminateField(BoardField target) {
		gameBoard.BreakField (target.id);
		Debug.Log ("HandleEliminateField = " + target.id); 
	}

	private void HandleFishGained(GameSparkScriptDataEffect effect) {
		gameBoard.DismissFish (effect.fish.id); 
	}

	/// <summary>
	/// Stops the countdown, breaks the failed field if there is one and shows the round-fail panel;
	/// when that panel completes and the game is not ending, the next round starts and the turn
	/// message names the effect's next player.
	/// </summary>
	private void HandleTurnFailed(GameSparkScriptData scriptData) {
		if (scriptData == null) throw new System.NullReferenceException();

		StopCountDown ();
		if (scriptData.effect.field != null) {
			gameBoard.BreakField (scriptData.effect.field.id);
		}
		RoundFailUIScript rfui = RoundFailUIScript.CreateInstance (canvas.transform, delegate (bool obj) {
			if (!scriptData.shouldEndGame) {
				SetupRound(gameDataCarrier.challenge); 
				ShowTurnMessage(scriptData.effect.nextPlayerId);
			}
		});
		rfui.Show (null);
	}

	/// <summary>
	/// Stops the countdown, breaks the field, plays any bonus animation, then shows the round-done
	/// panel with this round's record and bonus and moves on unless the game is ending.
	/// </summary>
	private void HandleTurnDone(GameSparkScriptData scriptData) {
		if (scriptData == null) throw new System.NullReferenceException();
		StopCountDown ();
		// currentRound is 1-based: round 3 reads globalRoundRecords[2].
		RoundData data = scriptData.globalRoundRecords [scriptData.currentRound - 1];
		GameSparkScriptDataEffect effect = scriptData.effect; 
		gameBoard.BreakField (scriptData.effect.field.id);
		ShowBonusAnimation(scriptData.effect.bonus, delegate(bool finished) {
			RoundDoneUIScript rdui = RoundDoneUIScript.CreateInstance (canvas.transform, delegate (bool obj) {
				if (!scriptData.shouldEndGame) {
					SetupRound(gameDataCarrier.challenge); 
					ShowTurnMessage(effect.nextPlayerId);
				}
			});
			rdui.SetRoundRecord (data);
			rdui.SetBonus (effect.bonus);
			rdui.Show (null); 
		}); 
	}

	/// <summary>
	/// Skips any result panel: after stopping the countdown it goes straight to the next round and
	/// turn message unless the game is ending.
	/// </summary>
	private void HandleEndTurnManually(GameSparkScriptData scriptData) {
		if (scriptData == null) throw new System.NullReferenceException();
		StopCountDown ();
		if (scriptData.shouldEndGame == true) {
			return; 
		}
		GameSparkScriptDataEffect effect = scriptData.effect; 
		SetupRound (gameDataCarrier.challenge);
		ShowTurnMessage (effect.nextPlayerId);
	}

	/// <summary>
	/// No local timer starts here; the timer and time-up check start only in
	/// OnRTVSGameRoundStartTrigger.
	/// </summary>
	private void StartCountdown() {
		GameSparkApiManager.Instance.SendRTRoundStart ();
	}

	private void StopCountDown () {
		if (countDownCO != null) {
			StopCoroutine (countDownCO); 
		}
		timerUI.StopCountDown ();
	}

	/// <summary>
	/// The timer display and the coroutine share the same 60 seconds; an earlier coroutine is
	/// stopped first so only one time-up check is pending.
	/// </summary>
	private void OnRTVSGameRoundStartTrigger (RTPacket packet) {
		int roundTimeout = 60;
		timerUI.StartCountDown (roundTimeout); 
		if (countDownCO != null) {
			StopCoroutine (countDownCO); 
		}
		countDownCO = CountDown (roundTimeout);
		StartCoroutine (countDownCO);
	}

	private IEnumerator CountDown(int countDown) {
		yield return new WaitForSeconds(countDown); 
		// Only the client whose player is next sends the time-up action; every client stops its
		// timer display.
		if (_myPlayerId.Equals (gameDataCarrier.challenge.nextPlayer)) {
			GameSparkApiManager.Instance.SendActionRoundTimesUp (gameDataCarrier.challenge.challengeId);
		}
		timerUI.StopCountDown (); 
	}

	/// <summary>
	/// Straight bonuses and single, double or triple flushes pass completion to their animation; no
	/// bonus or any other type calls it at once with true.
	/// </summary>
	private void ShowBonusAnimation (GameSparkInGameBonus bonus, System.Action<bool> completion) {
		if (bonus == null) {
			completion (true);
		} else {
			if (bonus.bonusType == GameSparkInGameBonus.TYPE_STRAIGHT) {
				RoundBonusStraightAnimation rs = RoundBonusStraightAnimation.newInstance (canvas.transform);
				rs.Show (completion); 
			} else if (bonus.bonusType == GameSparkInGameBonus.TYPE_SINGLE_FLUSH || bonus.bonusType == GameSparkInGameBonus.TYPE_DOUBLE_FLUSH || bonus.bonusType == GameSparkInGameBonus.TYPE_TRIPLE_FLUSH) {
				RoundBonusFlushAnimation rf = RoundBonusFlushAnimation.newInstance (canvas.transform);
				rf.Show (completion);
			} else {
				completion (true);
			}
		}
	}
}
