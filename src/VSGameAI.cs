/*
 * Listens, while enabled, for turn events from the scene script and elimination events from the
 * board, using the challenge and AI player info stored by Setup. The turn handler acts only when
 * the challenge names this player as next and carries an effect action. A coroutine collects the
 * active dartboard fields, gathers sets of one, two or three distinct fields whose values add up
 * to a target, and passes one set chosen at random to a callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class VSGameAI : MonoBehaviour
{
    public enum VSGameAIState
    {
        None,
        Idle,
        GameStart,
        RoundStart,
        GameEnd
    }

    /// <summary>
    /// Stored by Setup and read by the combination search to get the board fields.
    /// </summary>
    private GameSparkChallenge _challenge;

    /// <summary>
    /// Stored by Setup; its playerId decides whether a turn event belongs to this AI, so Setup must
    /// run before the first turn event reaches the handler.
    /// </summary>
    private GameSparkPlayerRatingInfo _playerRatingInfo;

    private List<BoardField> _comingActions;

    // Use this for initialization
    private void OnEnable()
    {
        // Both events are static delegates, so this subscription keeps a reference to the
        // component until OnDisable removes the same handlers.
        VSGameSceneScript.VSGameChallengeOnTurnTakenListener += OnVSGameChallengeOnTurnTaken;
        VSGameBoard.OnVSGameAIBoardOnEliminateListener += OnVSGameAIBoardOnEliminatedField;
    }

    private void OnDisable()
    {
        VSGameSceneScript.VSGameChallengeOnTurnTakenListener -= OnVSGameChallengeOnTurnTaken;
        VSGameBoard.OnVSGameAIBoardOnEliminateListener -= OnVSGameAIBoardOnEliminatedField;
    }

	public void Setup (GameSparkChallenge challenge, GameSparkPlayerRatingInfo playerInfo)
	{
        this._challenge = challenge;
        this._playerRatingInfo = playerInfo;
	}

    private void GenerateCombination (int targetResult, System.Action<BoardField[]> callback)
    {
        // The search runs at once up to its first yield, so the callback fires on the next frame
        // and not before this call returns.
        StartCoroutine(IEnumeratorGenerateCombination(targetResult, callback));
    }

    private IEnumerator IEnumeratorGenerateCombination (int targetResult, System.Action<BoardField[]> callback)
    {
        // Only fields whose status is active take part, and the dictionary's order sets the
        // indexes used below.
        var fields = this._challenge.scriptData.globalDartboardFields;
        List<BoardField> availableFields = new List<BoardField>();
        foreach (var b in fields)
        {
            if (b.Value.status.Equals(BoardField.STATUS_ACTIVE))
            {
                availableFields.Add(b.Value);
            }
        }
        List<BoardField[]> combinations = new List<BoardField[]>();
        for (int i = 0; i < availableFields.Count; i ++)
        {
            for (int j = 0; j < availableFields.Count - 1; j ++)
            {
                for (int h = 0; h < availableFields.Count - 2; h ++)
                {
                    // Index triples that repeat an index are skipped, so no field is used twice in
                    // one set.
                    if (i != j && i != h && j != h)
                    {
                        int v_i = availableFields[i].value;
                        int v_j = availableFields[j].value;
                        int v_h = availableFields[h].value;
                        // Checks go from singles to pairs to the triple, and only the first match
                        // for each (i, j, h) is added; with values 5, 3, 2 and target 5, field i
                        // alone is recorded and the pair j + h is not.
                        if (v_i == targetResult)
                        {
                            // A matching single field is added again for each other valid j and h,
                            // so it can appear many times and the random pick favours it.
                            combinations.Add(new BoardField[] { availableFields[i] });
                            continue;
                        }
                        if (v_j == targetResult)
                        {
                            combinations.Add(new BoardField[] { availableFields[j] });
                            continue;
                        }
                        if (v_h == targetResult)
                        {
                            combinations.Add(new BoardField[] { availableFields[h] });
                            continue;
                        }
                        if (v_i + v_j == targetResult)
                        {
                            combinations.Add(new BoardField[] { availableFields[i], availableFields[j] });
                            continue;
                        }
                        if (v_i + v_h == targetResult)
                        {
                            combinations.Add(new BoardField[] { availableFields[i], availableFields[h] });
                            continue;
                        }
                        if (v_j + v_h == targetResult)
                        {
                            combinations.Add(new BoardField[] { availableFields[j], availableFields[h] });
                            continue;
                        }
                        if (v_i + v_j + v_h == targetResult)
                        {
                            combinations.Add(new BoardField[] { availableFields[i], availableFields[j], availableFields[h] });
                            continue;
                        }
                    }
                }
            }
        }
        yield return null;

        // The int overload of Random.Range excludes its upper bound, so index stays inside the
        // list.
        int index = Random.Range(0, combinations.Count);
        callback(combinations[index]);
    }

    private void OnVSGameChallengeOnTurnTaken(GameSparkChallenge chal)
    {
        // if not my turn then return
        if (!this._playerRatingInfo.playerId.Equals(chal.nextPlayer))
            return;

        // get action
        var effect = chal.scriptData.effect;
        // Both the effect and its action must be present, or a warning is logged and the event is
        // ignored.
        if (effect == null || effect.action == null)
        {
            Debug.LogWarning("VSGameAI - OnVSGameChallengeOnTurnTaken - effect/effect.action == null");
            return;
        }
        
        if (GameSparkApiManager.ACTION_KEY_EliminateField.Equals(effect.action))
        {
            // I don't need to response
        }
        else if (GameSparkApiManager.ACTION_KEY_EndTurnManually.Equals(effect.action))
        {
        }
        else if (GameSparkApiManager.ACTION_KEY_TurnDone.Equals(effect.action))
        {
        }
        else if (GameSparkApiManager.ACTION_KEY_TurnFailed.Equals(effect.action))
        {
        }
    }

    private void OnVSGameAIBoardOnEliminatedField(string fieldId, BonusFishScript[] fishes)
    {
    }
}
