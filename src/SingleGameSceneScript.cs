/*
 * Runs a single-player game as legs made of rounds. Start asks the GameManager singleton for a new
 * game and plays a start cutscene whose completion begins the first leg; each leg shows a panel
 * whose completion starts round 0. Field-eliminated events consume chances and decide whether play
 * continues, the round completes or the round fails, and the end of a leg leads to CheckLeg, which
 * starts another leg or ends the game. Listeners are attached in OnEnable and removed in
 * OnDisable.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using GameSparks.Api.Events;
using GameSparks.Api.Responses;
using Facebook.Unity;
using GameSparks.Api.Requests;

public class SingleGameSceneScript : MonoBehaviour
{
    //UI
    public Text txtTarget;

    public Text txtScore;

    public ChancePanelScript chancePanel;

    public Canvas canvas;

    /// <summary>
    /// Copy of the manager's score, written only through SetScore; CheckLeg compares it with the
    /// leg target.
    /// </summary>
    public long _score;

    /// <summary>
    /// Zero-based round within the current leg; LegStart resets it, and it selects the round
    /// target.
    /// </summary>
    public int _currentRound = 0;

    public int _chanceUsedInRound = 0;

    /// <summary>
    /// LegStart increments this before using it, so the first leg is 1.
    /// </summary>
    public int _currentLeg = 0;

    void Start()
    {
        Singleton<GameManager>.Instance.CreateNewSingleGame();

        SetScore(0);

        CutSceneTextUIScript cutsceneScript = CutSceneTextUIScript.CreateInstance(canvas.transform, (bool completed) =>
        {
            LegStart();
        });
        cutsceneScript.SetText("Start");
        cutsceneScript.Show();
    }

    private void HandleOnGameManagerFieldElinminatedTriggered(int triggeredEvent,System.Object data)
    {
        chancePanel.ConsumeChance((BoardField)data);
        _chanceUsedInRound++;

        // Remaining target is the round target minus this round's sum so far; for example, a
        // target of 100 with 60 scored shows 40.
        long remainTarget = Singleton<GameManager>.Instance.GetRoundTargetScore(_currentRound) - 
            Singleton<GameManager>.Instance.GetCurrentRoundSum();
        txtTarget.text = remainTarget.ToString();
        GameManager.GameResult result = Singleton<GameManager>.Instance.CheckChanceResult(_currentRound);

        // A failed round and an over round both go through the same fail popup to CheckLeg; a
        // completed round plays a cutscene and moves on.
        switch (result) {
            case GameManager.GameResult.ROUND_NOTHING:
                Singleton<GameManager>.Instance.Continue();
                break;
            case GameManager.GameResult.ROUND_COMPLETED:
                RoundCompleted();
                Singleton<GameManager>.Instance.RoundCompleted();
                break;
            case GameManager.GameResult.ROUND_FAILED:
                RoundFailUIScript roundfailScript = RoundFailUIScript.CreateInstance (canvas.transform, (bool completion) => {
                    CheckLeg();
                });
                roundfailScript.Show();
                break;
            case GameManager.GameResult.ROUND_OVER:
                RoundFailUIScript roundoverScript = RoundFailUIScript.CreateInstance (canvas.transform, (bool completion) => {
                    CheckLeg();
                });
                roundoverScript.Show();
                break;
        }
    }

    private void HandleOnGameManagerScoreChangedTriggered(int triggeredEvent,System.Object data)
    {
        SetScore(Singleton<GameManager>.Instance.GetScore());
    }

    void OnEnable()
    {
        Singleton<GameManager>.Instance.FieldElinminatedListener += HandleOnGameManagerFieldElinminatedTriggered;
        Singleton<GameManager>.Instance.ScoreChangedListener += HandleOnGameManagerScoreChangedTriggered;
    }

    void OnDisable()
    {
        Singleton<GameManager>.Instance.FieldElinminatedListener -= HandleOnGameManagerFieldElinminatedTriggered;
        Singleton<GameManager>.Instance.ScoreChangedListener -= HandleOnGameManagerScoreChangedTriggered;
    }

    private void SetScore(long value)
    {
        _score = value;
        txtScore.text = _score.ToString();
    }

    /*
     * 
     * Leg flow start
     * 
     * */
    private void LegStart()
    {
        // The increment comes before the title and the target are built, so the panel shows the
        // new leg number.
        _currentLeg++;
        _currentRound = 0;

        GamePanelPopupUIScript gamePanelScript = GamePanelPopupUIScript.CreateInstance (canvas.transform, (bool completed) => {
            RoundStart();
        });
        string legtitleFormat = LocalizationManager.instance.GetLocalizedValue("FORMAT_LEG_TITLE");
        string legtitle = String.Format (legtitleFormat, _currentLeg);

        string nextlegatFormat = LocalizationManager.instance.GetLocalizedValue ("FORMAT_NEXT_LEG_AT");
        string nextlegat = String.Format (nextlegatFormat, Singleton<GameManager>.Instance.GetLegTargetScore (_currentLeg).ToString ());

        gamePanelScript.SetTitle(legtitle);
        gamePanelScript.SetContent(nextlegat);
        gamePanelScript.Show();
    }

    /*
     * 
     * Round flow start
     * 
     * */
    private void RoundStart()
    {

        txtTarget.text = Singleton<GameManager>.Instance.GetRoundTargetScore(_currentRound).ToString();

        chancePanel.SetupChance(GameConstants.CHANCE_PER_ROUND);

        _chanceUsedInRound = 0;
    }

    /*
     * 
     * Round flow end
     * 
     * */
    private void RoundCompleted()
    {
        CutSceneTextUIScript cutscenScript = CutSceneTextUIScript.CreateInstance(canvas.transform, (bool completed) => {
            // The round counter advances only after the cutscene finishes.
            _currentRound++;
            CheckRoundRemain();

        });
        cutscenScript.SetText(LocalizationManager.instance.GetLocalizedValue("GOOD"));
        cutscenScript.Show();
    }

    private void CheckRoundRemain()
    {
        // Reaching 27 ends the leg; for example, finishing round 26 makes the counter 27 and moves
        // on to CheckLeg.
        if (_currentRound >= 27)
        {
            CheckLeg();
        }
        else
        {
            RoundStart();
        }
    }

    private void CheckLeg()
    {
        long legTargetScore = Singleton<GameManager>.Instance.GetLegTargetScore(_currentLeg);
        // A score equal to the leg target is enough to continue.
        if (_score >= legTargetScore)
        {
            NextLeg();
        }
        else
        {
            GameOver();
        }
    }

    private void NextLeg()
    {
        // Old objects are cleared and a new board is created before LegStart resets the round
        // counter.
        Singleton<GameManager>.Instance.ClearGameObejcts();
        Singleton<GameManager>.Instance.CreateBoardAndFishJar();
        LegStart();
    }

    private void GameOver()
    {
        Singleton<GameManager>.Instance.GameOver();

        Debug.Log("Game Over");

        // The result popup gets no completion callback.
        GameResultUIScript gameresultScript = GameResultUIScript.CreateInstance (canvas.transform,null);
        gameresultScript.SetScore (Singleton<GameManager>.Instance.GetScore ());
        gameresultScript.Show ();
    }
}
