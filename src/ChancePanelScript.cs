/*
 * Shows the darts thrown in the current round as a row of DartTextToggle slots, each showing a
 * dart image until a positive score fills it. While enabled it listens to VSGameSceneScript's
 * static round and turn events. Round start clears every slot and rewinds the cursor,
 * ConsumeChance fills the next slot in order, and a turn-taken update redraws the slots from the
 * challenge's stored round record.
 */
using UnityEngine;
using GameSparks.Core;

public class ChancePanelScript : MonoBehaviour {

	public DartTextToggle[] dartToggles;

	/// <summary>
	/// Index of the next slot ConsumeChance fills; SetupChance resets it to 0.
	/// </summary>
	private int _chance = 0;

	/// <summary>
	/// Holds GameConstants.CHANCE_PER_ROUND entries, so at most that many ConsumeChance calls fit
	/// between resets.
	/// </summary>
	private int[] scores = new int[GameConstants.CHANCE_PER_ROUND];

	// Use this for initialization
	void Start () {
		SetupChance();
	}

	void OnEnable () {
		// Paired with the removals in OnDisable, so a disabled panel stops receiving these static
		// events.
		VSGameSceneScript.VSGameRoundStartedListener += OnRoundStarted;
		VSGameSceneScript.VSGameRoundEndedListener += OnRoundEnded;
		VSGameSceneScript.VSGameChallengeOnTurnTakenListener += OnChallengeTurnTaken;
	}

	void OnDisable () {
		VSGameSceneScript.VSGameRoundStartedListener -= OnRoundStarted;
		VSGameSceneScript.VSGameRoundEndedListener -= OnRoundEnded;
		VSGameSceneScript.VSGameChallengeOnTurnTakenListener -= OnChallengeTurnTaken;
	}

	public void SetupChance(int count=GameConstants.CHANCE_PER_ROUND) {
		
		for(int i=0;i<dartToggles.Length;i++) {
			dartToggles[i].SetScore (0);
		}

		_chance = 0;
	}

	public void ConsumeChance(BoardField val) {
		dartToggles [_chance].SetScore (val.value);
		scores [_chance] = val.value;
		_chance++;
	}

	void OnRoundStarted(GameSparkChallenge chal) {
		SetupChance((int)chal.scriptData.playerStat[chal.nextPlayer].currentChance);
	}

	void OnRoundEnded(GameSparkChallenge chal) {

	}


	void OnChallengeTurnTaken(GameSparkChallenge chal) {
		// A turn update without an effect has nothing to redraw.
		if (chal.scriptData.effect == null)
			return;
		
		GameSparkScriptDataEffect challenge_effect = chal.scriptData.effect;
		// Selecting, unselecting or gaining fish leave the dart slots as they are.
		if (GameSparkApiManager.ACTION_KEY_SelectField.Equals (challenge_effect.action) ||
			GameSparkApiManager.ACTION_KEY_UnSelectField.Equals (challenge_effect.action) || GameSparkApiManager.ACTION_KEY_FishGained.Equals (challenge_effect.action))
			return;

		int roundIndex = (int)chal.scriptData.currentRound;
		if (GameSparkApiManager.ACTION_KEY_TurnDone.Equals (challenge_effect.action) || GameSparkApiManager.ACTION_KEY_TurnFailed.Equals (challenge_effect.action) ||
			GameSparkApiManager.ACTION_KEY_EndTurnManually.Equals (challenge_effect.action)) {
			// Turn-ending actions show the previous round's record, e.g. currentRound 3 reads
			// globalRoundRecords[2].
			roundIndex--;
		}

		if (chal.scriptData.globalRoundRecords.Length > roundIndex) {
			RoundData currentRoundData = chal.scriptData.globalRoundRecords [roundIndex];
			Debug.Log ("ChancePanelScript - OnChallengeTurnTaken: " + currentRoundData.fields.Length);
			// Field i of the round goes to slot i, so the darts appear in the order they were
			// thrown.
			for (int i = 0; i < currentRoundData.fields.Length; i++) {
				dartToggles [i].SetScore (currentRoundData.fields [i].value);
			}
		}
	}



}
