/*
 * Plays the single-player game through the same text commands, and each test starts from a guest
 * signed in by the constructor. StartGame walks through the loading screen, the start cut scene
 * and the leg popup, then returns the playable board. Straight picks darts for the current round
 * target from the pieces that the screen does not list as broken. The tests compare score, target,
 * board and popups with GameManager's own values.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The single game: legs, rounds, darts, bonuses, the fail popup, game over and home.
public class SingleGameTests : GameTest
{
	/// <summary>
	/// xUnit builds a new instance for each test, so every test begins signed in.
	/// </summary>
	public SingleGameTests()
	{
		this.SignInAsGuest("Alice");
	}

	GameManager Game { get { return GameManager.Instance; } }

	/// <summary>
	/// Each wait reaches the next step: 3 seconds to the start cut scene, 2 to the leg popup with
	/// its target, and 2 more to the board whose screen is returned.
	/// </summary>
	string StartGame()
	{
		string loading = Run("press ProfileUIScript.OnStartSingleGame");
		Assert.Contains("Canvas/FullScreenLoadingUI(Clone)/Label: Loading...", loading);
		Assert.Contains("Canvas/CutSceneTextUI(Clone)/txtTitle: Start", Run("wait 3"));
		string leg = Run("wait 2");
		Assert.Contains("Canvas/GamePanelPopupUI(Clone)/title: Leg 1", leg);
		Assert.Contains("Canvas/GamePanelPopupUI(Clone)/content: Next leg at 30000", leg);
		return Run("wait 2");
	}

	string[] Straight(string screen)
	{
		// The trailing space makes each id match whole, so an id that is a prefix of a broken one
		// is not taken as broken.
		string broken = Board(screen) + " ";
		return Straight(Game.GetCurrentRoundTargetScore(), dart => !broken.Contains(dart + " "));
	}

	[Fact]
	public void ARoundHitExactlyAddsItsFinishBonusAndTheNextRoundBegins()
	{
		string first = StartGame();
		Assert.Contains("Canvas/txtTarget: " + Game.GetRoundTargetScore(0), first);
		Assert.Contains("Canvas/txtScore: 0", first);
		string[] straight = Straight(first);

		// An exact hit shows GOOD and sets the score to the round target plus BONUS_STRIGHT. The
		// thrown darts stay listed on the board, and 2 seconds later the next target shows with
		// all three dart icons back.
		string done = Throw(straight);
		Assert.Contains("Canvas/CutSceneTextUI(Clone)/txtTitle: GOOD", done);
		long darts = Game.GetRoundTargetScore(0);
		Assert.Contains("Canvas/txtScore: " + (darts + GameConstants.BONUS_STRIGHT), done);
		Assert.Contains("Canvas/ChancePanel/Dart2/txtScore: ", done);
		Assert.All(straight, dart => Assert.Contains(dart, Board(done)));

		string next = Run("wait 2");
		Assert.Contains("Canvas/txtTarget: " + Game.GetRoundTargetScore(1), next);
		Assert.Equal(3, Regex.Matches(next, "Canvas/ChancePanel/Dart\\d/imgDart <dart").Count);
	}

	[Fact]
	public void ABoardPieceIsSelectedByOneTapMovedByAnotherAndBrokenByASecondTapOnIt()
	{
		StartGame();
		// The board reads "selected; broken list". One tap selects a piece and a tap on another
		// moves the selection. A second tap on the selected piece breaks it and puts its score in
		// the first dart slot.
		Assert.Equal("S1_20; broken ", Board(Run("tap S1_20")));
		Assert.Equal("TRIPLE_5; broken ", Board(Run("tap TRIPLE_5")));
		Assert.Equal("S1_20; broken ", Board(Run("tap S1_20")));
		Assert.Equal("; broken S1_20", Board(Run("tap S1_20")));
		Assert.Contains("Canvas/ChancePanel/Dart0/txtScore: 20", host.Screen());
	}

	[Fact]
	public void TheFishAreSetWithinTheirRadiusOfTheCentre()
	{
		StartGame();
		// Names are sorted so that spawn order does not matter, and each fish lies within
		// RANDOM_RADIUS_FACTOR of the centre.
		BonusFishScript[] fishes = Live<BonusFishScript>();
		Assert.Equal(new[] { "Fish(Clone)", "Hippo(Clone)" }, fishes.Select(f => f.name).OrderBy(n => n));
		Assert.All(fishes, f => Assert.InRange(f.Position.magnitude, 0, GameConstants.RANDOM_RADIUS_FACTOR));
	}

	[Fact]
	public void AFailedRoundUnderTheLegTargetEndsTheGameAndHomeReturnsToTheProfile()
	{
		StartGame();
		// These darts fail the round while the score is below the leg target, so the game ends and
		// the result shows GameManager's score.
		string over = Throw("TRIPLE_20", "TRIPLE_19", "TRIPLE_18");
		Assert.Contains("Canvas/RoundFailUI(Clone)/Label: Failed", over);

		string result = Run("wait 2");
		Assert.Contains("Canvas/GameResultUI(Clone)/txtScore: " + Game.GetScore(), result);
		Assert.Contains(Screens.Profile + "myDisplayName: Alice", Run("press GameResultUIScript.OnHome"));
	}

	[Fact]
	public void AFailedRoundAtTheLegTargetStartsTheNextLegOnANewBoard()
	{
		StartGame();
		// Adding 30000 lifts the score to the first leg's target. The failed round then opens leg
		// 2 at 40000, with an unbroken board and two fish.
		Game.AddScore(30000);
		Throw("S1_1", "S1_2", "S1_3");
		string leg = Run("wait 2");
		Assert.Contains("Canvas/GamePanelPopupUI(Clone)/title: Leg 2", leg);
		Assert.Contains("Canvas/GamePanelPopupUI(Clone)/content: Next leg at 40000", leg);
		Assert.Equal("; broken ", Board(leg));
		Assert.Equal(2, Live<BonusFishScript>().Length);
	}
}
