/*
 * Tests GameManager's scoring rules without a scene: each test gets a fresh engine and a
 * GameManager on a bare GameObject, with an empty GameSet and a chanceCount of 3. Each test fills
 * the target rounds (gameRounds) or the thrown rounds (gameHistory) by hand, then calls the rule
 * it checks. xUnit builds the class anew for each test and calls Dispose after it, which resets
 * the engine again. The assembly attribute turns off parallel tests for the whole assembly,
 * because the engine, the environment variables and standard error that the tests change are
 * shared static state.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The single game's rules: GameManager's scoring and GameSet's rounds.
public class GameRulesTests : IDisposable
{
	readonly GameManager game;

	public GameRulesTests()
	{
		Engine.Reset(1);
		game = new GameObject("GameManager").AddComponent<GameManager>();
		game.gameSet = new GameSet();
		game.chanceCount = 3;
	}

	public void Dispose() { Engine.Reset(); }

	/// <summary>
	/// Builds a field whose id joins type and mark, so Field("TRIPLE", 20) has id TRIPLE_20 and
	/// value 20.
	/// </summary>
	static BoardField Field(string type, int mark) { return new BoardField(type + "_" + mark, mark, type); }

	/// <summary>
	/// Puts the given darts, each at mark 20, into round 0 of the history and returns that round's
	/// bonus, so only the kinds of dart and their order vary.
	/// </summary>
	GameBonus BonusOf(params string[] types)
	{
		GameRound round = new GameRound();
		for (int i = 0; i < types.Length; i++) round.fieldData[i] = Field(types[i], 20);
		game.gameSet.gameHistory[0] = round;
		return game.BonusAtRound(0);
	}

	/// <summary>
	/// The last dart decides the finish: DOUBLE pays 500, TRIPLE and BULL 1500 each, and a single
	/// pays nothing. Three darts do better only as a straight, meaning single, double, triple in
	/// rising or falling order (4500), or as a flush of one kind, where S1 and S2 both count as
	/// single. S1, TRIPLE, DOUBLE is no straight, so it pays only the double out.
	/// </summary>
	[Theory]
	[InlineData(new[] { "DOUBLE" }, 500, GameManager.GameBonus_DOUBLE_OUT)]
	[InlineData(new[] { "TRIPLE" }, 1500, GameManager.GameBonus_TRIBLE_OUT)]
	[InlineData(new[] { "BULL" }, 1500, GameManager.GameBonus_MASTER_OUT)]
	[InlineData(new[] { "S1" }, 0, 0)]
	[InlineData(new[] { "TRIPLE", "DOUBLE" }, 500, GameManager.GameBonus_DOUBLE_OUT)]
	[InlineData(new[] { "S1", "TRIPLE" }, 1500, GameManager.GameBonus_TRIBLE_OUT)]
	[InlineData(new[] { "S2", "BULL" }, 1500, GameManager.GameBonus_MASTER_OUT)]
	[InlineData(new[] { "DOUBLE", "S2" }, 0, 0)]
	[InlineData(new[] { "S1", "DOUBLE", "TRIPLE" }, 4500, GameManager.GameBonus_STRIGHT)]
	[InlineData(new[] { "TRIPLE", "DOUBLE", "S2" }, 4500, GameManager.GameBonus_STRIGHT)]
	[InlineData(new[] { "S1", "S2", "S1" }, 1000, GameManager.GameBonus_SINGLE_FLUSH)]
	[InlineData(new[] { "DOUBLE", "DOUBLE", "DOUBLE" }, 3000, GameManager.GameBonus_DOUBLE_FLUSH)]
	[InlineData(new[] { "TRIPLE", "TRIPLE", "TRIPLE" }, 10000, GameManager.GameBonus_TRIBLE_FLUSH)]
	[InlineData(new[] { "S1", "TRIPLE", "DOUBLE" }, 500, GameManager.GameBonus_DOUBLE_OUT)]
	[InlineData(new[] { "DOUBLE", "S1", "TRIPLE" }, 1500, GameManager.GameBonus_TRIBLE_OUT)]
	[InlineData(new[] { "S2", "S1", "BULL" }, 1500, GameManager.GameBonus_MASTER_OUT)]
	[InlineData(new[] { "DOUBLE", "TRIPLE", "S1" }, 0, 0)]
	public void BonusAtRoundPaysTheFinishOfTheDartsThrown(string[] types, long value, int bitmask)
	{
		GameBonus bonus = BonusOf(types);

		Assert.Equal(value, bonus.value);
		Assert.Equal(bitmask, bonus.bounsBitmask);
	}

	/// <summary>
	/// Sets the fields of round 0, whose values the round sum is measured against; gameHistory
	/// instead holds what was thrown.
	/// </summary>
	void TargetOfFirstRound(params BoardField[] fields)
	{
		GameRound round = new GameRound();
		for (int i = 0; i < fields.Length; i++) round.fieldData[i] = fields[i];
		game.gameSet.gameRounds[0] = round;
	}

	[Fact]
	public void CheckChanceResultPutsAnExactHitBeforeOverAndOverBeforeOutOfDarts()
	{
		// The target is 20 + 5 + 1 = 26.
		TargetOfFirstRound(Field("S1", 20), Field("S1", 5), Field("S1", 1));
		game.EliminateField(0, Field("S1", 20));
		// After 20 of 26, with darts left, nothing is decided yet.
		Assert.Equal(GameManager.GameResult.ROUND_NOTHING, game.CheckChanceResult(0));
		game.EliminateField(0, Field("S1", 1));
		game.EliminateField(0, Field("S1", 5));
		// Hitting all three makes exactly 26, which completes the round.
		Assert.Equal(GameManager.GameResult.ROUND_COMPLETED, game.CheckChanceResult(0));

		// The result follows the round sum: 27 is over 26, and 25 falls short once the three darts
		// are used, which fails the round.
		game.currentRoundSum = 27;
		Assert.Equal(GameManager.GameResult.ROUND_OVER, game.CheckChanceResult(0));
		game.currentRoundSum = 25;
		Assert.Equal(GameManager.GameResult.ROUND_FAILED, game.CheckChanceResult(0));
	}

	[Fact]
	public void ACompletedRoundAddsItsFinishBonusAndMovesOn()
	{
		// Worth 20 + 2·5 + 3·1 = 33, thrown as single, double, triple, which makes a straight.
		TargetOfFirstRound(Field("S1", 20), Field("DOUBLE", 5), Field("TRIPLE", 1));
		game.EliminateField(0, Field("S1", 20));
		game.EliminateField(0, Field("DOUBLE", 5));
		game.EliminateField(0, Field("TRIPLE", 1));
		Assert.Equal(33, game.GetScore());

		// Adds the straight bonus, then starts the next round with no darts used and a round sum
		// of 0.
		game.RoundCompleted();

		Assert.Equal(33 + GameConstants.BONUS_STRIGHT, game.GetScore());
		Assert.Equal(1, game.currentRound);
		Assert.Equal(0, game.chanceUsed);
		Assert.Equal(0, game.GetCurrentRoundSum());
	}

	[Fact]
	public void LegTargetsGrowByTheTruncatedFactor()
	{
		Assert.Equal(new[] { 10000L, 30000L, 40000L, 60000L }, Enumerable.Range(0, 4).Select(leg => game.GetLegTargetScore(leg)));
	}

	[Fact]
	public void ASingleGameDrawsEveryFieldOnceIntoTwentySevenRoundsOfThree()
	{
		// Replaces the empty set with a freshly drawn single game.
		game.gameSet = GameSet.NewSingleGameInstance();

		Assert.Equal(27, game.gameSet.gameRounds.Length);
		Assert.All(game.gameSet.gameRounds, round => Assert.Equal(3, round.fieldData.Count(f => f != null)));
		string[] ids = game.gameSet.gameRounds.SelectMany(r => r.fieldData.Take(3)).Select(f => f.id).ToArray();
		// 81 distinct ids over 27 rounds of 3 means no field is drawn twice.
		Assert.Equal(81, ids.Distinct().Count());
		Assert.Contains("BULL", ids);
		Assert.Contains("TRIPLE_20", ids);
		for (int round = 0; round < 27; round++)
			Assert.Equal(game.gameSet.gameRounds[round].fieldData.Take(3).Sum(f => f.value), game.GetRoundTargetScore(round));
		// Rounds run from 0 to 26, so 26 is the last one left to play and 27 is past the end.
		game.currentRound = 26;
		Assert.True(game.IsRoundRemain());
		game.currentRound = 27;
		Assert.False(game.IsRoundRemain());
	}
}
