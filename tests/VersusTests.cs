/*
 * Plays rank matches against the computer from a signed-in guest. The tests read the live
 * VSGameSceneScript and its challenge script data for targets, board fields and fish. Match goes
 * from the profile through the failed search to the versus scene, and MyTurn waits for the
 * player's turn. PlayToTheEnd passes every turn until a result shows. Other tests edit the stored
 * players file, call GameSparkApiManager directly, replay turn-taken messages and invoke the
 * private RT packet handler by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GameSparks.Api.Messages;
using GameSparks.Core;
using GameSparks.RT;
using Newtonsoft.Json.Linq;
using Xunit;

// The rank match against the computer and the versus game: matching, the RT session, turns, the
// timer, the panels, emoji and the results.
public class VersusTests : GameTest
{
	/// <summary>
	/// Prefix of the turn cut scene. Its content line says whose turn begins.
	/// </summary>
	const string Turn = "Canvas/CutSceneTitleContentUI(Clone)/";

	public VersusTests()
	{
		this.SignInAsGuest("Alice");
	}

	/// <summary>
	/// Both properties look up the first live scene on each access, so they follow whichever scene
	/// is current after Match.
	/// </summary>
	static VSGameSceneScript Scene { get { return Live<VSGameSceneScript>()[0]; } }
	static GameSparkChallenge Challenge { get { return Scene.gameDataCarrier.challenge; } }

	/// From the profile to the first turn of a match against the computer.
	string Match()
	{
		// The loading text records the whole search: no opponent is found and a retry starts. Six
		// seconds later the versus scene shows.
		string matching = Run("press ProfileUIScript.OnStartRankGame");
		Assert.Contains("Canvas/FullScreenLoadingUI(Clone)/txtDescription: Start matching... | Cannot found available opponent. | Trying to find new opponent again.", matching);
		Assert.Contains("Canvas/FullScreenLoadingUI(Clone)/btnClose [button]", matching);
		return Run("wait 6");
	}

	/// <summary>
	/// Waits up to 70 seconds, which is longer than the 60 seconds a turn's timer starts from.
	/// </summary>
	string MyTurn() { return Until(Turn + "txtContent: Your turn", 70); }

	string[] StraightForThisRound()
	{
		GameSparkScriptData data = Challenge.scriptData;
		// The target is the sum of the current round's game data, and only fields whose status is
		// "active" are offered to Straight.
		return Straight(data.globalGameData[data.currentRound].GetSum(), id => data.globalDartboardFields[id].status == "active");
	}

	[Fact]
	public void ARankMatchFallsBackToTheComputerAndTheVersusSceneIntroducesBothPlayers()
	{
		// Stats are given to the first stored player, the signed-in guest, so the intro must show
		// them. PPG 150.0 prints as 150.
		string players = Path.Combine(folder, "server", "players.json");
		JArray all = JArray.Parse(File.ReadAllText(players));
		all[0]["stat"] = new JObject { ["WON_COUNT"] = 3, ["PPR"] = 12.5, ["PPG"] = 150.0 };
		File.WriteAllText(players, all.ToString());

		string intro = Match();
		Assert.StartsWith("--- VSGameScene", intro);
		Assert.DoesNotContain("FullScreenLoadingUI", intro);
		// The log shows that the match became ready and that the first timestamp packet arrived.
		Assert.Contains("OnMatchReady: True", Log);
		Assert.Contains("OnReceivedRTPacket: " + GameConstants.RTOpCodeSendUnixTimeStamp, Log);
		Assert.Contains("Canvas/MatchingUI(Clone)/leftPlayerName: Alice", intro);
		Assert.Contains("Canvas/MatchingUI(Clone)/leftPlayerInfo: WIN: 3 | PPR: 12.5 | PPG: 150", intro);
		Assert.Contains("Canvas/MatchingUI(Clone)/rightPlayerName: Computer", intro);
		Assert.Contains("Canvas/SwapableAvatarUI/playerB/txtName: Computer", intro);

		// Round 1 starts with 60 seconds on the timer, and the timer reaches 58 within 3 seconds.
		Until("Canvas/CutSceneTextUI(Clone)/txtTitle: GAME START", 3);
		string turn = MyTurn();
		Assert.Contains(Turn + "txtTitle: Round 1", turn);
		Assert.Contains("Canvas/TimerUI/txtTime: 60", turn);
		Until("Canvas/TimerUI/txtTime: 58", 3);
	}

	[Fact]
	public void ShotsGoThroughTheBackendAndAnExactRoundEndsTheTurnWithItsBonus()
	{
		Match();
		MyTurn();
		string[] straight = StraightForThisRound();
		int target = Challenge.scriptData.globalGameData[0].GetSum();

		// The first tap only selects, and the backend field records "selected". The second tap
		// throws, so the dart slot, the player score and the remaining target all move by the
		// field's value. For example, a target of 60 and a value of 20 show 40 remaining.
		Assert.StartsWith(straight[0] + ";", Board(Run("tap " + straight[0])));
		Assert.Equal("selected", Challenge.scriptData.globalDartboardFields[straight[0]].status);
		string first = Run("tap " + straight[0]);
		int value = Challenge.scriptData.globalDartboardFields[straight[0]].value;
		Assert.Contains("Canvas/ChancePanel/Dart0/txtScore: " + value, first);
		Assert.Contains("Canvas/ScoreTargetPanel/txtTarget: " + (target - value), first);
		Assert.Contains("Canvas/SwapableAvatarUI/playerA/txtScore: " + value, first);

		// Finishing exactly plays the straight animation and adds BONUS_STRIGHT. The summary then
		// lists the round score, a bonus of 4500 and their sum with a plus sign.
		string done = Throw(straight[1], straight[2]);
		Assert.Contains("Canvas/RoundBonusStraightAnimationUI(Clone)/Label: Straight!", done);
		Assert.Contains("Canvas/SwapableAvatarUI/playerA/txtScore: " + (target + GameConstants.BONUS_STRIGHT), done);
		string summary = Run("wait 2");
		Assert.Contains("Canvas/RoundDoneUI(Clone)/txtScoreValue: " + target, summary);
		Assert.Contains("Canvas/RoundDoneUI(Clone)/txtBonusValue: 4500", summary);
		Assert.Contains("Canvas/RoundDoneUI(Clone)/txtSumValue: +" + (target + 4500), summary);

		// The computer plays round 2. After waiting out its time it fails, and round 3 is the
		// player's.
		string computer = Until(Turn + "txtContent: Computer turn", 3);
		Assert.Contains(Turn + "txtTitle: Round 2", computer);
		Run("wait 55");
		Until("Canvas/RoundFailUI(Clone)/Label: Failed", 6);
		Assert.Contains(Turn + "txtTitle: Round 3", MyTurn());
	}

	[Fact]
	public void ATurnFailsOverTheTargetEndsOnTheSwitchButtonAndFailsWhenItsTimeRunsOut()
	{
		Match();
		MyTurn();
		// These two darts fail the turn at once.
		string over = Throw("TRIPLE_20", "TRIPLE_19");
		Assert.Contains("Canvas/RoundFailUI(Clone)/Label: Failed", over);
		Until(Turn + "txtContent: Computer turn", 3);

		MyTurn();
		// The switch button ends the turn early. After three turns the round counter stands at 3.
		Run("press VSGameSceneScript.OnSwitchButton");
		Until(Turn + "txtContent: Computer turn", 3);
		Assert.Equal(3, Challenge.scriptData.currentRound);

		MyTurn();
		// A timer that runs to zero fails the turn. The counter reaches 5, and the effect names
		// TurnFailed with no field.
		Until("Canvas/TimerUI/txtTime: 0", 63);
		Until("Canvas/RoundFailUI(Clone)/Label: Failed", 2);
		Assert.Equal(5, Challenge.scriptData.currentRound);
		Assert.Equal("ACTION_KEY_TurnFailed", Challenge.scriptData.effect.action);
		Assert.Null(Challenge.scriptData.effect.field);
	}

	[Fact]
	public void AnEmojiFliesFromMyAvatarToTheOpponentAndItsAnswerFromTheOpponentsAvatar()
	{
		Match();
		MyTurn();
		// The emoji flies from the left avatar position and the computer's answer from the right.
		// Both are gone within 3 seconds.
		string emoji = Run("press DropLeftMenuScript.OnEmojiSmile");
		Assert.Contains("Canvas/VSIngameEmojiLayer(Clone)/image <icon_smile 16x16>", emoji);
		Assert.Contains("[flying from (-300.00, 800.00, 0.00)", emoji);
		Assert.Contains("[flying from (300.00, 800.00, 0.00)", emoji);
		Assert.DoesNotContain("VSIngameEmojiLayer", Run("wait 3"));
	}

	/// Ends every turn of mine by the switch button until the result shows.
	string PlayToTheEnd()
	{
		// Capped at 1200 one-second waits. If no result shows by then, the current screen is
		// returned and the caller's assertions fail on it.
		for (int i = 0; i < 1200; i++)
		{
			string screen = Run("wait 1");
			if (screen.Contains("VSGameResult")) return screen;
			// Each of the player's turns is passed with the switch button, so only play from
			// outside this loop can score for the player.
			if (screen.Contains(Turn + "txtContent: Your turn")) Run("wait 1.5", "press VSGameSceneScript.OnSwitchButton");
		}
		return host.Screen();
	}

	[Fact]
	public void AWonGameCountsTheRatingUpAndHomeShowsItOnTheProfile()
	{
		Match();
		MyTurn();
		// Scoring one exact round and then passing every turn wins. The result starts at 1000 with
		// +16, counts to 1016 over 3 seconds, and only then offers the home button.
		Throw(StraightForThisRound());
		string result = PlayToTheEnd();
		Assert.Contains("Canvas/VSGameResultWinUI(Clone)/txtTitle: VICTORY", result);
		Assert.Contains("Canvas/VSGameResultWinUI(Clone)/txtScore: 1000", result);
		Assert.Contains("Canvas/VSGameResultWinUI(Clone)/txtDelta: +16", result);
		Assert.DoesNotContain("btnHome", result);

		string counted = Run("wait 3");
		Assert.Contains("Canvas/VSGameResultWinUI(Clone)/txtScore: 1016", counted);
		Assert.Contains("Canvas/VSGameResultWinUI(Clone)/btnHome [button]", counted);
		Assert.Contains(Screens.Profile + "myRating: 1016", Run("click btnHome"));
	}

	[Fact]
	public void AGameWithoutPointsIsDrawn()
	{
		Match();
		// Passing every turn from the start ends drawn with the rating still 1000. The timer line
		// must read the same 3 seconds later.
		string result = PlayToTheEnd();
		Assert.Contains("Canvas/VSGameResultDrawUI(Clone)/txtTitle: DRAWN", result);
		Assert.Contains("Canvas/VSGameResultDrawUI(Clone)/txtScore: 1000", result);
		string timer = Regex.Match(result, "Canvas/TimerUI/txtTime: .*").Value;
		Assert.Contains(timer, Run("wait 3"));
		Assert.Contains(Screens.Profile + "myRating: 1000", Run("press VSGameResultDrawUIScript.OnHome"));
	}

	[Fact]
	public void BothFormsOfSurrenderLoseTheGame()
	{
		// The 40 by 30 photo set on the profile appears as the avatar on the defeat popup. The -16
		// counts the rating down to 984.
		Run("press ProfileUIScript.OnEditProfile", "photo " + Picture(40, 30), "press EditProfileUIScript.OnConfirm");
		Match();
		GameSparkApiManager.Instance.SendActionSurrender(Challenge.challengeId);
		string lost = Until("VSGameResultLostUI", 6);
		Assert.Contains("Canvas/VSGameResultLostUI(Clone)/txtTitle: DEFEAT", lost);
		Assert.Contains("Canvas/VSGameResultLostUI(Clone)/txtDelta: -16", lost);
		Assert.Contains("Canvas/VSGameResultLostUI(Clone)/imgAvatar <picture 40x30>", lost);
		Assert.Contains("Canvas/VSGameResultLostUI(Clone)/txtScore: 984", Run("wait 3"));

		Run("click btnHome");
		Match();
		// After an item use, surrendering with the player's own id also loses.
		GameSparkApiManager.Instance.SendActionUseItem(Challenge.challengeId, "ITEM");
		GameSparkApiManager.Instance.SendActionSurrender(Challenge.challengeId, MyUserSingleton.Instance.Info.playerId);
		Assert.Contains("Canvas/VSGameResultLostUI(Clone)/txtTitle: DEFEAT", Until("VSGameResultLostUI", 6));
	}

	[Fact]
	public void RepeatedOrForeignMessagesChangeNothingARefusedShotComesBackAndBothFishAreReported()
	{
		// The last turn-taken message is kept so that it can be replayed below.
		ChallengeTurnTakenMessage taken = null;
		ChallengeTurnTakenMessage.Listener += message => taken = message;
		Match();
		MyTurn();
		// The fields of all fish, in dictionary order. After the first two are hit, FISH_A is
		// listed on the board and the eliminate event reports one fish; after the next throw it is
		// no longer listed.
		string[] fields = Challenge.scriptData.globalFishes.Values.SelectMany(f => f.location).ToArray();
		int reported = 0;
		VSGameBoard.OnVSGameBoardOnEliminateListener += (piece, eaten) => reported = eaten == null ? 0 : eaten.Length;
		Assert.Contains("board: FISH_A", Throw(fields[0], fields[1]));
		Assert.Equal(1, reported);
		Assert.DoesNotContain("board: FISH_A", Throw(fields[2]));

		int turns = 0;
		VSGameSceneScript.VSGameChallengeOnTurnTakenListener += chal => turns++;
		// Neither a replay of the kept message nor a copy with another challenge id and a new
		// message id may raise the scene's turn-taken event.
		ChallengeTurnTakenMessage.Listener(taken);
		JObject foreign = JObject.Parse(taken.BaseData.JSON);
		foreign["challenge"]["challengeId"] = "another";
		foreign["messageId"] = "new";
		ChallengeTurnTakenMessage.Listener(new ChallengeTurnTakenMessage(new GSData(foreign)));
		Assert.Equal(0, turns);

		Until(Turn + "txtContent: Computer turn", 6);
		// A shot during the computer's turn is refused: the field does not appear on the board and
		// FISH_B stays listed.
		string refused = Throw(fields[3]);
		Assert.DoesNotContain(fields[3], Board(refused));
		Assert.Contains("board: FISH_B", refused);

		MyTurn();
		// On the player's turn the same field is selected and thrown, and the event now reports
		// two fish. After one more active field is thrown, FISH_B leaves the board and its status
		// becomes inactive.
		Assert.StartsWith(fields[3] + ";", Board(Run("tap " + fields[3])));
		Run("tap " + fields[3]);
		Assert.Equal(2, reported);
		Assert.DoesNotContain("board: FISH_B", Throw(Challenge.scriptData.globalDartboardFields.Values.First(f => f.status == "active").id));
		Assert.Equal(GameSparkFish.STATUS_INACTIVE, Challenge.scriptData.globalFishes["FISH_B"].status);
	}

	[Fact]
	public void TheRtClockTakesHalfTheRoundTripAndTheServersOffset()
	{
		Match();
		GameSparkApiManager api = GameSparkApiManager.Instance;
		// The private handler receives a timestamp packet with a send time 200 ms ago and a server
		// time 5000 ms ahead, then a sync trigger at now. ServerClock must equal the server time
		// plus half the 200 ms round trip, which is now + 5100 in local time, within 50 ms.
		MethodInfo received = typeof(GameSparkApiManager).GetMethod("OnReceivedRTPacket", BindingFlags.Instance | BindingFlags.NonPublic);
		long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		received.Invoke(api, new object[] { new RTPacket { OpCode = GameConstants.RTOpCodeSendUnixTimeStamp, Data = RTData.Get().SetLong(1, now - 200).SetLong(2, now + 5000) } });
		received.Invoke(api, new object[] { new RTPacket { OpCode = GameConstants.RTOpCodeSendSyncClockTrigger, Data = RTData.Get().SetLong(1, now) } });

		DateTime expected = DateTimeOffset.FromUnixTimeMilliseconds(now + 5000 + 100).LocalDateTime;
		Assert.InRange((api.ServerClock - expected).TotalMilliseconds, -50, 50);
	}
}
