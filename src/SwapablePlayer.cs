/*
 * Shows one player's score, name and avatar in a versus game. While enabled, it listens to
 * VSGameSceneScript's static game-start and turn-taken events. When playerId is set, it looks up
 * this player's entry by ID and updates the reactive score that Start binds to the score text.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

[RequireComponent(typeof(CanvasGroup))]
public class SwapablePlayer : MonoBehaviour {

    public Text txtScore;

    public SLImageView imgAvatar;

    public Text txtName;

    public string playerId { get; set; }

    /// <summary>
    /// Starts at 0; the subscription made in Start pushes each change to txtScore.
    /// </summary>
    private ReactiveProperty<long> _score = new ReactiveProperty<long>(0);

    void Start()
    {
        _score
            .SubscribeToText(txtScore);

        _score.Value = 0;
    }

    void OnEnable()
    {
        VSGameSceneScript.VSGameChallengeOnGameStartedListener += OnGameStarted;
        VSGameSceneScript.VSGameChallengeOnTurnTakenListener += OnGameTurnTaken;
    }

    void OnDisable()
    {
        VSGameSceneScript.VSGameChallengeOnGameStartedListener -= OnGameStarted;
        VSGameSceneScript.VSGameChallengeOnTurnTakenListener -= OnGameTurnTaken;
    }

    void OnGameStarted(VSGameDataCarrier gameDataCarrier)
    {
        // Events that arrive before playerId is assigned are ignored.
        if (playerId == null) {
            return;
        }

        GameSparkInGamePlayerStat playerStat = gameDataCarrier.challenge.scriptData.playerStat [playerId];

        _score.Value = playerStat.playerScore;


        GameSparkPlayerRatingInfo playerInfo = gameDataCarrier.playerRatingInfos [playerId];

        txtName.text = playerInfo.DISPLAY_NAME;

        imgAvatar.SetImageWithUploadId(playerInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
    }

    /// <summary>
    /// A turn refreshes only the score; the name and the avatar come from the start event.
    /// </summary>
    void OnGameTurnTaken(GameSparkChallenge chal)
    {
        if (playerId == null) {
            return;
        }

        GameSparkInGamePlayerStat playerStat = chal.scriptData.playerStat [playerId];

        _score.Value = playerStat.playerScore;
    }

    public void SetNameColor(Color color)
    {
        txtName.color = color;
    }
}
