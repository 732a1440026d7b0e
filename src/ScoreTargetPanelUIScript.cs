/*
 * Shows the score still to reach in the current round of a VS game. It listens to
 * VSGameSceneScript round and turn events while enabled. A round start sets the target to that
 * round's total, and some turn actions set it to that total minus the score already used.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class ScoreTargetPanelUIScript : MonoBehaviour
{
    public Text txtTarget;

    /// <summary>
    /// Starts at 0 and is bound to txtTarget in Start; every later change updates the text.
    /// </summary>
    private ReactiveProperty<long> _target = new ReactiveProperty<long>(0);

    void Start()
    {
        _target
            .SubscribeToText(txtTarget);
    }

    void OnEnable()
    {
        VSGameSceneScript.VSGameRoundStartedListener += OnRoundStarted;
        VSGameSceneScript.VSGameRoundEndedListener += OnRoundEnded;
        VSGameSceneScript.VSGameChallengeOnTurnTakenListener += OnChallengeTurnTaken;
    }

    void OnDisable()
    {
        VSGameSceneScript.VSGameRoundStartedListener -= OnRoundStarted;
        VSGameSceneScript.VSGameRoundEndedListener -= OnRoundEnded;
        VSGameSceneScript.VSGameChallengeOnTurnTakenListener -= OnChallengeTurnTaken;
    }

    void OnRoundStarted(GameSparkChallenge chal)
    {
        // Indexes the game data by currentRound, so that round must exist in globalGameData.
        _target.Value = chal.scriptData.globalGameData[chal.scriptData.currentRound].GetSum();
    }

    void OnRoundEnded(GameSparkChallenge chal)
    {

    }

    void OnChallengeTurnTaken(GameSparkChallenge chal)
    {
        // Turns with no effect or no field leave the target unchanged.
        if (chal.scriptData.effect == null) { return; }
        GameSparkScriptDataEffect effect = chal.scriptData.effect;
        if (effect.field == null) { return; }

        int round = (int)chal.scriptData.currentRound;
        if (GameSparkApiManager.ACTION_KEY_TurnDone.Equals(effect.action)
             || GameSparkApiManager.ACTION_KEY_TurnFailed.Equals(effect.action)
             || GameSparkApiManager.ACTION_KEY_EndTurnManually.Equals(effect.action))
        {
            // After these actions the target is worked out one round back, at currentRound - 1.
            round--;
        }
        if (GameSparkApiManager.ACTION_KEY_EliminateField.Equals(effect.action)
                || GameSparkApiManager.ACTION_KEY_TurnDone.Equals(effect.action)
                || GameSparkApiManager.ACTION_KEY_TurnFailed.Equals(effect.action))
        {
            int totalScore = chal.scriptData.globalGameData[round].GetSum();
            int usedScore = chal.scriptData.globalRoundRecords[round].GetSum();
            // For example, a round total of 301 with 120 used shows 181. EndTurnManually shifts
            // the round but is not in this list, so it does not update the target.
            _target.Value = totalScore - usedScore;
        }
    }
}
