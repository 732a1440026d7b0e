/*
 * Runs one single-player game: it spawns the board and two bonus creatures, keeps per-round
 * counters and the total score, records each eliminated field into the game set's history, and
 * decides round outcomes and bonuses. The board reports hits through HandleOnCreateBoardDelegate,
 * which feeds EliminateField. EliminateField stores the field in the slot for the current chance,
 * adds its value to the round sum and score, and notifies listeners. Callers then ask
 * CheckChanceResult for the outcome and call RoundCompleted on success, which scores the round's
 * bonus before moving to the next round. currentRound, chanceUsed and currentRoundSum are shared
 * by all these steps and are reset together.
 */
using System;
using System.Linq;
using UnityEngine;
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Listeners are public delegate fields, so assigning one replaces earlier subscribers while +=
    /// chains them; every call shown here passes 0 as the event.
    /// </summary>
    public delegate void OnGameManagerTriggered(int triggeredEvent, object data);
    public OnGameManagerTriggered ScoreChangedListener;
    public OnGameManagerTriggered FieldElinminatedListener;
    /// <summary>
    /// CheckChanceResult returns only the first four values; GAME_END is not produced here.
    /// </summary>
    public enum GameResult
    {
        ROUND_NOTHING = 0,
        ROUND_COMPLETED = 1,
        ROUND_FAILED = 2,
        ROUND_OVER = 3,
        GAME_END = 4,
    }
    #region BONUSES
    /// <summary>
    /// Each bonus is a distinct power of two, so it can be stored as one bit in
    /// GameBonus.bounsBitmask. BonusAtRound adds at most one of them per call, so adding works the
    /// same as OR here.
    /// </summary>
    public const int GameBonus_DOUBLE_OUT = 1;
    public const int GameBonus_TRIBLE_OUT = 2;
    public const int GameBonus_MASTER_OUT = 4;
    public const int GameBonus_STRIGHT = 8;
    public const int GameBonus_SINGLE_FLUSH = 16;
    public const int GameBonus_DOUBLE_FLUSH = 32;
    public const int GameBonus_TRIBLE_FLUSH = 64;
    public const int GameBonus_FISH = 128;
    #endregion

    #region PRIVATE_PROPERTIES

    CreateBoard boardScript;
    /// <summary>
    /// Holds the two creatures made from the Fish and Hippo prefabs; ClearGameObejcts destroys each
    /// entry, so it must not run before CreateBoardAndFishJar has filled this array.
    /// </summary>
    BonusFishScript[] fishes;

    #endregion

    #region PUBLIC_PROPERTIES
    public int currentRound;
    /// <summary>
    /// Counts hits this round and is also the slot index EliminateField writes into, so slot order
    /// is hit order.
    /// </summary>
    public int chanceUsed;
    public int chanceCount;
    /// <summary>
    /// Sum of field values hit in the current round, which CheckChanceResult compares against the
    /// target; currentScore instead accumulates across rounds and includes bonuses.
    /// </summary>
    public int currentRoundSum;
    public long currentScore;
    public GameSet gameSet;
    #endregion

    #region PUBLIC_METHODS
    public void CreateNewSingleGame()
    {
        InitGameObjects();
    }
    public void ClearGameObejcts()
    {
        Destroy(boardScript.gameObject);
        foreach (BonusFishScript fish in fishes)
        {
            Destroy(fish.gameObject);
        }
    }
    public void CreateBoardAndFishJar()
    {
        #region CREATE_BOARD
        // The board reports each hit back through HandleOnCreateBoardDelegate, which records it
        // against currentRound.
        GameObject boardPrefab = Instantiate(Resources.Load("Prefabs/Board")) as GameObject;
        boardScript = boardPrefab.GetComponent<CreateBoard>();
        boardScript.GenerateNewBoard(HandleOnCreateBoardDelegate);
        #endregion

        #region CREATE_FISHES
        fishes = new BonusFishScript[2];

        GameObject wallFishPrefab = Instantiate(Resources.Load("Prefabs/Fish")) as GameObject;

        wallFishPrefab.transform.position = Vector3.zero;
        wallFishPrefab.SetActive(false);
        fishes[0] = wallFishPrefab.GetComponent<BonusFishScript>();

        GameObject hippoPrefab = Instantiate(Resources.Load("Prefabs/Hippo")) as GameObject;
        hippoPrefab.transform.position = Vector3.zero;
        hippoPrefab.SetActive(false);
        fishes[1] = hippoPrefab.GetComponent<BonusFishScript>();

        foreach (BonusFishScript fish in fishes)
        {
            // Each creature is hidden while refreshed and moved to a random point inside a circle
            // of radius RANDOM_RADIUS_FACTOR, then shown and started.
            fish.gameObject.SetActive(false);
            fish.Refresh();
            fish.Position = UnityEngine.Random.insideUnitCircle * GameConstants.RANDOM_RADIUS_FACTOR;
            fish.gameObject.SetActive(true);
            fish.StartGame();
        }
        #endregion

        currentRound = 0;
        chanceUsed = 0;
        currentRoundSum = 0;
        gameSet = GameSet.NewSingleGameInstance();
    }
    #endregion

    #region PRIVATE_METHODS
    void Awake()
    {
    }
    void InitGameObjects()
    {
        // CreateBoardAndFishJar already zeroes the counters; this method also resets the score
        // through SetScore, which notifies ScoreChangedListener, and restores the chance limit.
        CreateBoardAndFishJar();

        currentRound = 0;
        chanceUsed = 0;
        currentRoundSum = 0;
        SetScore(0);

        chanceCount = GameConstants.CHANCE_PER_ROUND;
    }

    #endregion
    #region GAME
    public int GetRoundTargetScore(int round)
    {
        // The target is the sum of the round's entries in gameSet.gameRounds, so round must be a
        // valid index there.
        return gameSet.gameRounds[round].Sum();
    }
    public int GetCurrentRoundTargetScore()
    {
        return GetRoundTargetScore(currentRound);
    }

    public void EliminateField(int round, BoardField fieldData)
    {
        // A round's history entry is created on its first hit, and the field goes into the slot
        // numbered by chanceUsed before that counter advances.
        GameRound gameRound = gameSet.gameHistory[round];
        if (gameRound == null) gameRound = new GameRound();
        gameRound.fieldData[chanceUsed] = fieldData;
        gameSet.gameHistory[round] = gameRound;

        chanceUsed++;
        currentRoundSum += fieldData.value;
        AddScore(fieldData.value);

        if (FieldElinminatedListener != null)
        {
            FieldElinminatedListener(0, fieldData);
        }
    }

    void SetScore(long sum)
    {
        currentScore = sum;
        if (ScoreChangedListener != null)
        {
            ScoreChangedListener(0, null);
        }
    }
    public void AddScore(long val)
    {
        // The compound assignment updates currentScore first; SetScore then stores the same value
        // and fires ScoreChangedListener.
        SetScore(currentScore += val);
    }
    void HandleOnCreateBoardDelegate(CreateBoard createBoard, BoardField data)
    {
        EliminateField(currentRound, data);
    }

    /// <summary>
    /// Resets round and chance state only; the score and the gameSet history are left as they are.
    /// </summary>
    public void LegStart()
    {
        currentRound = 0;

        chanceUsed = 0;
        chanceCount = GameConstants.CHANCE_PER_ROUND;

        currentRoundSum = 0;
    }
    /// <summary>
    /// Checks run in order: an exact match wins even on the last chance, overshooting ends the
    /// round at once, and only then is the chance limit checked. With a target of 60, a sum of 63
    /// gives ROUND_OVER after one hit, while a sum of 57 once chanceUsed reaches chanceCount gives
    /// ROUND_FAILED.
    /// </summary>
    public GameResult CheckChanceResult(int round)
    {
        int roundTargetScore = GetRoundTargetScore(round);
        if (currentRoundSum == roundTargetScore)
        {
            return GameResult.ROUND_COMPLETED;
        }
        if (currentRoundSum > roundTargetScore)
        {
            return GameResult.ROUND_OVER;
        }
        if (chanceUsed >= chanceCount)
        {
            return GameResult.ROUND_FAILED;
        }
        return GameResult.ROUND_NOTHING;
    }
    public void Continue()
    {
    }
    public void RoundCompleted()
    {
        // The bonus is read from currentRound's history before the counter advances, so this must
        // come before the increment.
        GameBonus bonues = BonusAtRound(currentRound);
        AddScore(bonues.value);

        currentRound++;
        chanceUsed = 0;
        currentRoundSum = 0;

        chanceCount = GameConstants.CHANCE_PER_ROUND;
    }

    /// <summary>
    /// Scores the round from the types of its recorded hits, in order. At most one bonus applies,
    /// and rounds with no filled slot or with four or more hits give zero. It needs
    /// gameSet.gameHistory[round] to be non-null, which EliminateField ensures once the round has a
    /// hit.
    /// </summary>
    public GameBonus BonusAtRound(int round)
    {
        string f1;
        string f2;
        string f3;

        GameBonus gameBoun;
        gameBoun.value = 0;
        gameBoun.bounsBitmask = 0;

        int effectLength = 0;


        Debug.Log("BonusAtRound - round = " + round);
        // Counts filled slots from the start up to the first empty one, stopping at five.
        while (gameSet.gameHistory[round].fieldData[effectLength] != null)
        {
            effectLength++;
            if (effectLength >= 5) break;
        }
        Debug.Log("BonusAtRound - effectLength = " + effectLength);

        // With one or two hits, only the last hit's type matters: double, triple or bull give the
        // matching out bonus.
        if (effectLength == 1)
        {
            f1 = gameSet.gameHistory[round].fieldData[0].type;
            if (f1.Equals(BoardField.FIELD_TYPE_DOUBLE))
            {
                gameBoun.value += GameConstants.BONUS_DOUBLE_OUT;
                gameBoun.bounsBitmask += GameBonus_DOUBLE_OUT;
            }
            else if (f1.Equals(BoardField.FIELD_TYPE_TRIPLE))
            {
                gameBoun.value += GameConstants.BONUS_TRIBLE_OUT;
                gameBoun.bounsBitmask += GameBonus_TRIBLE_OUT;
            }
            else if (f1.Equals(BoardField.FIELD_TYPE_BULL))
            {
                gameBoun.value += GameConstants.BONUS_MASTER_OUT;
                gameBoun.bounsBitmask += GameBonus_MASTER_OUT;
            }
        }
        else if (effectLength == 2)
        {
            f2 = gameSet.gameHistory[round].fieldData[1].type;
            if (f2.Equals(BoardField.FIELD_TYPE_DOUBLE))
            {
                gameBoun.value += GameConstants.BONUS_DOUBLE_OUT;
                gameBoun.bounsBitmask += GameBonus_DOUBLE_OUT;
            }
            else if (f2.Equals(BoardField.FIELD_TYPE_TRIPLE))
            {
                gameBoun.value += GameConstants.BONUS_TRIBLE_OUT;
                gameBoun.bounsBitmask += GameBonus_TRIBLE_OUT;
            }
            else if (f2.Equals(BoardField.FIELD_TYPE_BULL))
            {
                gameBoun.value += GameConstants.BONUS_MASTER_OUT;
                gameBoun.bounsBitmask += GameBonus_MASTER_OUT;
            }
        }
        else if (effectLength == 3)
        {
            Debug.Log("BonusAtRound - effectLength = " + effectLength + " 001");
            f1 = gameSet.gameHistory[round].fieldData[0].type;
            f2 = gameSet.gameHistory[round].fieldData[1].type;
            f3 = gameSet.gameHistory[round].fieldData[2].type;

            // A straight is single, double, triple in that order or in reverse; for example, S1,
            // DOUBLE, TRIPLE adds BONUS_STRIGHT and sets bit 8.
            if ((f1.Equals(BoardField.FIELD_TYPE_S1) || f1.Equals(BoardField.FIELD_TYPE_S2)) && (f2.Equals(BoardField.FIELD_TYPE_DOUBLE) && f3.Equals(BoardField.FIELD_TYPE_TRIPLE)))
            {
                gameBoun.value += GameConstants.BONUS_STRIGHT;
                gameBoun.bounsBitmask += GameBonus_STRIGHT;
                Debug.Log("BonusAtRound - effectLength = " + effectLength + " 002");
            }
            else if ((f3.Equals(BoardField.FIELD_TYPE_S1) || f3.Equals(BoardField.FIELD_TYPE_S2)) && (f2.Equals(BoardField.FIELD_TYPE_DOUBLE) && f1.Equals(BoardField.FIELD_TYPE_TRIPLE)))
            {
                gameBoun.value += GameConstants.BONUS_STRIGHT;
                gameBoun.bounsBitmask += GameBonus_STRIGHT;
                Debug.Log("BonusAtRound - effectLength = " + effectLength + " 003");
            }
            else if ((f1.Equals(BoardField.FIELD_TYPE_S1) || f1.Equals(BoardField.FIELD_TYPE_S2)) && (f2.Equals(BoardField.FIELD_TYPE_S1) || f2.Equals(BoardField.FIELD_TYPE_S2)) && (f3.Equals(BoardField.FIELD_TYPE_S1) || f3.Equals(BoardField.FIELD_TYPE_S2)))
            {
                gameBoun.value += GameConstants.BONUS_SINGLE_FLUSH;
                gameBoun.bounsBitmask += GameBonus_SINGLE_FLUSH;
                Debug.Log("BonusAtRound - effectLength = " + effectLength + " 004");
            }
            else if ((f1.Equals(BoardField.FIELD_TYPE_DOUBLE) && f2.Equals(BoardField.FIELD_TYPE_DOUBLE) && f3.Equals(BoardField.FIELD_TYPE_DOUBLE)))
            {
                gameBoun.value += GameConstants.BONUS_DOUBLE_FLUSH;
                gameBoun.bounsBitmask += GameBonus_DOUBLE_FLUSH;
                Debug.Log("BonusAtRound - effectLength = " + effectLength + " 005");
            }
            else if ((f1.Equals(BoardField.FIELD_TYPE_TRIPLE) && f2.Equals(BoardField.FIELD_TYPE_TRIPLE) && f3.Equals(BoardField.FIELD_TYPE_TRIPLE)))
            {
                gameBoun.value += GameConstants.BONUS_TRIBLE_FLUSH;
                gameBoun.bounsBitmask += GameBonus_TRIBLE_FLUSH;
                Debug.Log("BonusAtRound - effectLength = " + effectLength + " 006");
            }
            else
            {
                // No three-hit pattern matched, so the last hit decides the out bonus as for
                // shorter rounds. Here == on strings compares contents, as Equals does, so DOUBLE,
                // S1, DOUBLE ends here with bit 1.
                if (f3 == BoardField.FIELD_TYPE_DOUBLE)
                {
                    gameBoun.value += GameConstants.BONUS_DOUBLE_OUT;
                    gameBoun.bounsBitmask += GameBonus_DOUBLE_OUT;
                    Debug.Log("BonusAtRound - effectLength = " + effectLength + " 007");
                }
                else if (f3 == BoardField.FIELD_TYPE_TRIPLE)
                {
                    gameBoun.value += GameConstants.BONUS_TRIBLE_OUT;
                    gameBoun.bounsBitmask += GameBonus_TRIBLE_OUT;
                    Debug.Log("BonusAtRound - effectLength = " + effectLength + " 008");
                }
                else if (f3 == BoardField.FIELD_TYPE_BULL)
                {
                    gameBoun.value += GameConstants.BONUS_MASTER_OUT;
                    gameBoun.bounsBitmask += GameBonus_MASTER_OUT;
                    Debug.Log("BonusAtRound - effectLength = " + effectLength + " 009");
                }
            }
        }
        return gameBoun;
    }
    public bool IsRoundRemain()
    {
        // Rounds 0 to 26 are playable, 27 in all.
        return currentRound < 27;
    }
    public long GetLegTargetScore(int leg)
    {
        // The multiplier is truncated before scaling: leg 0 gives 1.5→1 and 10000, leg 1 gives 3
        // and 30000, and leg 2 gives 4.5→4 and 40000.
        return 10000L * (long)(1.5 * (leg + 1));
    }
    public void GameOver()
    {
    }
    #endregion

    #region ACCESSORS
    public long GetScore()
    {
        return currentScore;
    }
    public long GetCurrentRoundSum()
    {
        return currentRoundSum;
    }
    #endregion
}
