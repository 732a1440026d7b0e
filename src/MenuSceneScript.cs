/*
 * Drives the menu scene from login to match start. Start sets up the Facebook SDK and then shows
 * either the profile or a spinner, which OnGameSparkSDKAvailable later dismisses while revealing
 * login buttons for players never authenticated. Device, new-user and Facebook logins all end in
 * GameSparkAuthenticatedSuccess, which sets up the user and opens the profile UI. Profile events
 * lead to single play, the leaderboard, profile editing or ranked matching. Ranked matching
 * records peer ids from MatchFoundMessage and joins them with the challenge and rating info from
 * ChallengeStartedMessage into a VSGameDataCarrier before loading the versus scene.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;
using GameSparks.Core;
using Facebook.Unity;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;

public class MenuSceneScript : MonoBehaviour {

    public GameObject canvas;
    public GameObject menuUI;
    /// <summary>
    /// Its sprite is replaced with a blurred background once the profile UI is shown.
    /// </summary>
    public UnityEngine.UI.Image imgCanvasBackground;

    /// <summary>
    /// Real-time peer ids taken from the last MatchFoundMessage. They are mapped to host and peer
    /// only when the challenge starts, so the match-found message has to arrive first.
    /// </summary>
    private int _tempMyPeerId;
    private int _tempOpponentPeerId;

    void Start()
    {
        // ActivateApp is called only once the SDK reports that it is initialised, either right
        // away or from the Init callback.
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // The second delegate receives Unity visibility changes and is left empty.
            FB.Init(() =>
            {
                if (FB.IsInitialized)
                {
                    FB.ActivateApp();
                }
                else
                {
                    Debug.Log("Failed to Initialize the Facebook SDK");
                }
            }, (isUnityShown) =>
            {
            });
        }

        // A user already set up in MyUserSingleton goes straight to the profile. Otherwise the
        // spinner waits for the GameSparks availability event, which calls DismissAll.
        if (Singleton<MyUserSingleton>.Instance.Info != null)
        {
            ShowProfileUI();
        }
        else
        {
            SimpleLoadingUIScript.CreateInstance(canvas.transform).Show(null);
        }
    }

    void OnEnable()
    {
        // Each subscription here has a matching removal in OnDisable, so the static events do not
        // call into a disabled or destroyed menu.
        GS.GameSparksAvailable += OnGameSparkSDKAvailable;

        ChallengeStartedMessage.Listener += OnGameSparksChallengeStartedMessage;
        ChallengeIssuedMessage.Listener += OnGameSparksChallengeIssuedMessage;

        MatchFoundMessage.Listener += OnGameSparksMatchFoundMessage;
        MatchNotFoundMessage.Listener += OnGameSparksMatchNotFoundMessage;

        // Raised by the full-screen loading screen; the handler then requests a match with the AI
        // match short code.
        FullScreenLoadingUIScript.OnFullScreenWaitForFiveSecondListener += HandleOnFullScreenWaitForFiveSecondListener;
    }

    void OnDisable()
    {
        GS.GameSparksAvailable -= OnGameSparkSDKAvailable;

        ChallengeStartedMessage.Listener -= OnGameSparksChallengeStartedMessage;
        ChallengeIssuedMessage.Listener -= OnGameSparksChallengeIssuedMessage;

        MatchFoundMessage.Listener -= OnGameSparksMatchFoundMessage;
        MatchNotFoundMessage.Listener -= OnGameSparksMatchNotFoundMessage;

        FullScreenLoadingUIScript.OnFullScreenWaitForFiveSecondListener -= HandleOnFullScreenWaitForFiveSecondListener;
    }

    public void OnDirectPlay()
    {
        // One spinner instance is reused: it is hidden while the name popup is open, shown again
        // during the rating update, then dismissed.
        SimpleLoadingUIScript loadingUI = SimpleLoadingUIScript.CreateInstance(canvas.transform);
        loadingUI.Show(null);

        Singleton<GameSparkApiManager>.Instance.DeviceAuthentication((AuthenticationResponse obj) =>
        {
            loadingUI.gameObject.SetActive(false);

            var gameSparkNewUser = obj.NewPlayer.Value;
            var userId = obj.UserId;

            // New players must pick a display name first, which is saved as rating info before the
            // success path runs. Returning players go straight to the shared success path.
            if (gameSparkNewUser)
            {
                //show Set user name UI.
                SetUserNamePopupUIScript popup = SetUserNamePopupUIScript.CreateInstance(canvas.transform);
                popup.Show(delegate (string userName) {
                    loadingUI.gameObject.SetActive(true);

                    Dictionary<string, object> ratingInfoData = new Dictionary<string, object>();
                    ratingInfoData.Add(GameSparkApiManager.kGAMESPARK_DISPLAY_NAME, userName);
                    Singleton<GameSparkApiManager>.Instance.UpdatePlayerRatingInfo(ratingInfoData, (GameSparkPlayerRatingInfo ratingInfo) => {
                        loadingUI.Dismiss();

                        // Either result continues with the same authentication response, so login
                        // goes on whether or not the name update returned info.
                        if (ratingInfo == null)
                        {
                            GameSparkAuthenticatedSuccess(string.Empty, obj);
                        }
                        else
                        {
                            GameSparkAuthenticatedSuccess(string.Empty, obj);
                        }
                    });
                });
            }
            else
            {
                loadingUI.Dismiss();
                GameSparkAuthenticatedSuccess(string.Empty, obj);
            }
                

        }, (string errorMessage) =>
        {
            // An authentication failure dismisses the spinner and shows the message in a popup
            // whose button only closes it.
            loadingUI.Dismiss();
            MessagePopupUIScript.CreateInstance(canvas.transform, "Error", errorMessage, () =>
            {
                
            }).Show(null);
        });
    }

    public void OnGameCenterLogin()
    {

    }

    public void OnFacebookLogin()
    {
        List<string> facebookPermissions = new List<string>();
        // Read permissions requested from Facebook before the token is passed to GameSparks.
        facebookPermissions.Add("public_profile");
        facebookPermissions.Add("email");
        facebookPermissions.Add("user_friends");

        FB.LogInWithReadPermissions(facebookPermissions, (ILoginResult result) =>
        {
            // When the dialog ends without a login, only a log line is written.
            if (FB.IsLoggedIn)
            {
                var token = AccessToken.CurrentAccessToken;
                // The current Facebook access token string is passed to GameSparks; a response
                // without errors goes on to the shared success path.
                Singleton<GameSparkApiManager>.Instance.ConnectFacebook(token.TokenString, (AuthenticationResponse connectFacebookRespone) =>
                {
                    if (connectFacebookRespone.HasErrors)
                    {
                        MessagePopupUIScript.CreateInstance(canvas.transform, LocalizationManager.instance.GetLocalizedValue("ERROR"), connectFacebookRespone.Errors.GetString("message"), () =>
                        {

                        });
                    }
                    else
                    {
                        GameSparkAuthenticatedSuccess(string.Empty, connectFacebookRespone);
                    }
                });
            }
            else
            {
                Debug.Log("User cancelled login");
            }
        });
    }

    public void OnGooglePlayLogin()
    {
        
    }

    public void OnStartSingleGame()
    {
        // Runs as a coroutine on this object so that the loading screen, the delay and the async
        // scene load can span several frames.
        StartCoroutine(LoadGameSceneWithLoadingScreen());
    }

    public void ShowLeaderboard()
    {
        LeaderboardPopupUIScript script = LeaderboardPopupUIScript.CreateInstance(canvas.transform);
        script.Show(null);
    }

    public void ShowEditProfile()
    {
        EditProfileUIScript script = EditProfileUIScript.CreateInstance(canvas.transform);
        script.Show(null);
    }

    void OnNewUser()
    {
        
    }

    private void OnGameSparkSDKAvailable(bool available)
    {
        if (available)
        {
            // Login buttons appear only when the SDK is available and no earlier authentication is
            // recorded. The spinner from Start is dismissed either way.
            if (!GameSparkApiManager.AuthenticatedBefore())
            {
                menuUI.GetComponent<Login>().ShowLoginButtons();
            }
        } 

        SimpleLoadingUIScript.DismissAll();
    }

    void GameSparkAuthenticatedSuccess(string type, AuthenticationResponse response)
    {
        // The spinner covers the user setup, and the callback clears every spinner whatever the
        // outcome.
        SimpleLoadingUIScript loading = SimpleLoadingUIScript.CreateInstance(canvas.transform);
        loading.Show(null);

        Singleton<MyUserSingleton>.Instance.SetUpAfterAuthenticatedSuccess(response, (error) => {
            SimpleLoadingUIScript.DismissAll();

            if (error == null) {
                ShowProfileUI();
            } else {
                string errorMessage = LocalizationManager.instance.GetLocalizedValue("ERROR");
                MessagePopupUIScript.CreateInstance(canvas.transform, errorMessage, error, () => { }).Show(null);
            }
        });
    }

    void ShowProfileUI()
    {
        ProfileUIScript script = ProfileUIScript.CreateInstance(canvas.transform);
        // The menu UI is hidden once the profile popup exists, so only the profile's buttons
        // remain.
        menuUI.SetActive(false);
        // Profile events are matched by their string constants; any other event is ignored.
        script.PopupListener = (popupScript, triggerEvent, data) => {
            switch (triggerEvent)
            {
                case ProfileUIScript.ProfileUIScriptEventOnStartSingleGame:
                    OnStartSingleGame();
                    break;
                case ProfileUIScript.ProfileUIScriptEventOnLeaderboard:
                    ShowLeaderboard();
                    break;
                case ProfileUIScript.ProfileUIScriptEventOnRankGame:
                    StartFindRankGame();
                    break;
                case ProfileUIScript.ProfileUIScriptEventOnEditProfile:
                    ShowEditProfile();
                    break;
            }
        };

        script.Show(null);

        imgCanvasBackground.overrideSprite = Resources.Load<Sprite>("Images/background_04_blur");
        SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.BM_Menu);
    }

    IEnumerator LoadGameSceneWithLoadingScreen()
    {
        FullScreenLoadingUIScript.CreateInstance(canvas.transform).Show(null);
        Debug.Log("LoadGameSceneWithLoadingScreen 1");

        // A fixed three-second pause with the loading screen visible before the scene load starts.
        yield return new WaitForSeconds(3);

        Debug.Log("LoadGameSceneWithLoadingScreen 2");

        AsyncOperation asyn = SceneManager.LoadSceneAsync("SingleGameScene");
        // Polls once per frame until the async load finishes.
        while (!asyn.isDone)
        {
            yield return null;
        }

        Debug.Log("LoadGameSceneWithLoadingScreen 3");

        Destroy(canvas);
    }

    void StartFindRankGame()
    {
        FullScreenLoadingUIScript loadingUI = FullScreenLoadingUIScript.CreateInstance(canvas.transform);

        loadingUI.SetStartText("Start matching...\n");
        loadingUI.Show(null);

        // Test mode builds the match from a bundled JSON resource instead of asking GameSparks for
        // a rank match. The live path waits for the match and challenge messages.
        if (GameConstants.ENV == GameEnvType.GameEnvTestMode) {
            var jsonFileName = "TestChallengeJson";
            TextAsset textFile = Resources.Load<TextAsset>(jsonFileName);

            Debug.Log(textFile.text);

            JSONObject jsonObj = new JSONObject(textFile.text);
            GameSparkChallenge challenge = JsonUtility.FromJson<GameSparkChallenge>(jsonObj["challenge"].ToString());

            // The player whose turn is next becomes the host and the other side becomes the peer.
            // For example, if nextPlayer equals the challenger id, the peer is the first
            // challenged entry.
            string nextPlayer = challenge.nextPlayer;
            string peerId;
            if (nextPlayer.Equals(challenge.challenger.id)) {
                peerId = challenge.challenged[0].id;
            } else {
                peerId = challenge.challenger.id;
            }

            VSGameDataCarrier carrier = new VSGameDataCarrier(nextPlayer, peerId);
            carrier.challenge = challenge;
            Debug.Log("StartFindRankGame - " + carrier.challenge.ToString());
            SetGameDataAndReadyToStart(carrier);
        } else {
            Singleton<GameSparkApiManager>.Instance.FindMatch(GameSparkApiManager.SHORT_CODE_RANK_MATCH);
        }

    
    }

    void SetGameDataAndReadyToStart(VSGameDataCarrier gameDataCarrier)
    {
        Singleton<GameSparkApiManager>.Instance.VSGameDataCarrier = gameDataCarrier;
        SoundManager.Instance.StopSoundWithGameSoungID(GameSoundID.BM_Menu);

        if (gameDataCarrier == null) {
            throw new UnityException();;
        }

        // The carrier is stored on the API manager singleton before the versus scene loads.
        StartCoroutine(LoadVSGame());
    }

    void OnGameSparksChallengeStartedMessage(ChallengeStartedMessage obj)
    {
        // The challenge JSON is deserialised with Newtonsoft into the app's challenge type.
        GameSparkChallenge gameSparkChallenge = SLStatic.JSONWrapping<GameSparkChallenge>(obj.Challenge.JSONString);

        string hostId;
        string peerId;
        // In test mode both ids stay empty and are used that way for the peer-id mapping and the
        // rating lookups.
        if (GameConstants.ENV == GameEnvType.GameEnvTestMode) {
            hostId = string.Empty;
            peerId = string.Empty;
        } else {
            hostId = gameSparkChallenge.nextPlayer;
            if (hostId.Equals(gameSparkChallenge.challenger.id)) {
                peerId = gameSparkChallenge.challenged[0].id;
            } else {
                peerId = gameSparkChallenge.challenger.id;
            }
        }

        int tempHostId;
        int tempPeerId;
        // Assigns the stored real-time peer ids to roles: if the local player is the host, its
        // peer id becomes HostPeerId; otherwise the opponent's does.
        if (hostId.Equals(Singleton<MyUserSingleton>.Instance.Info.playerId))
        {
            tempHostId = _tempMyPeerId;
            tempPeerId = _tempOpponentPeerId;
        }
        else
        {
            tempHostId = _tempOpponentPeerId;
            tempPeerId = _tempMyPeerId;
        }

        VSGameDataCarrier carrier = new VSGameDataCarrier(hostId, peerId);
        carrier.challenge = gameSparkChallenge;
        carrier.HostPeerId = tempHostId;
        carrier.PeerPeerId = tempPeerId;
        // Rating info is fetched for the host first, then for the peer inside the host callback.
        // The game starts only after both have been added to the carrier.
        Singleton<GameSparkApiManager>.Instance.GetPlayerRatingInfo(hostId, (GameSparkPlayerRatingInfo hostInfo) =>
        {
            carrier.playerRatingInfos.Add(hostId, hostInfo);

            Singleton<GameSparkApiManager>.Instance.GetPlayerRatingInfo(peerId, (GameSparkPlayerRatingInfo peerInfo) =>
            {
                carrier.playerRatingInfos.Add(peerId, peerInfo);
                SetGameDataAndReadyToStart(carrier);
            });
        });
    }

    void OnGameSparksChallengeIssuedMessage(ChallengeIssuedMessage obj)
    {
        
    }

    void OnGameSparksMatchFoundMessage(MatchFoundMessage obj)
    {
        Debug.Log("OnGameSparksMatchFoundMessage - 01");

        // The API manager handles the match first. Then each participant's PeerId is stored
        // according to whether its Id matches the local player's.
        Singleton<GameSparkApiManager>.Instance.SetupOnMatchFound(obj);

        Debug.Log("OnGameSparksMatchFoundMessage - 02");

        foreach (MatchFoundMessage._Participant participant in obj.Participants)
        {
            if (participant.Id.Equals(Singleton<MyUserSingleton>.Instance.Info.playerId)) {
                _tempMyPeerId = participant.PeerId.Value;
            } else {
                _tempOpponentPeerId = participant.PeerId.Value;
            }
        }
    }

    void OnGameSparksMatchNotFoundMessage(MatchNotFoundMessage obj)
    {
        Debug.Log("OnGameSparksMatchNotFoundMessage - " + obj.ToString());
    }

    void OnGameSparksChallengeTurnTakenMessage(ChallengeTurnTakenMessage obj)
    {
        
    }

    void HandleOnFullScreenWaitForFiveSecondListener(FullScreenLoadingUIScript script)
    {
        Singleton<GameSparkApiManager>.Instance.FindMatch(GameSparkApiManager.SHORT_CODE_MATCH_AI);
    }

    IEnumerator LoadVSGame()
    {
        // Full-screen loading screens are dismissed only after the versus scene finishes loading,
        // so they cover the transition.
        AsyncOperation asyn = SceneManager.LoadSceneAsync("VSGameScene");
        while (!asyn.isDone)
        {
            yield return null;
        }

        FullScreenLoadingUIScript.DismissAll();
    }

    public void OnTestButtion(GameObject go) {
        // Passes the canvas scaler so the button position can be scaled by the reference
        // resolution.
        SLStatic.PSGlassExplodeFromUI(go, canvas.GetComponent<UnityEngine.UI.CanvasScaler>());
    }
}
