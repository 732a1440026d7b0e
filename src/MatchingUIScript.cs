/*
 * Shows the pre-match versus screen, with the host on the left and the peer on the right. Each
 * side shows a name, an avatar and a three-line stats block. SetHost, SetPeer and the stat setters
 * store the data they display. OnEnable reloads both avatars from the stored info, so the info
 * setters need to run before the object is enabled. When the intro animation reports it is done,
 * the popup callback receives true and the object destroys itself.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Requests;
using GameSparks.Api.Messages;

public class MatchingUIScript : BasePopupScript<bool>
{
    public SLImageView leftPlayerAvatar;
    public Text leftPlayerInfo;
    public Text leftPlayerName;

    public SLImageView rightPlayerAvatar;
    public Text rightPlayerInfo;
    public Text rightPlayerName;

    /// <summary>
    /// Kept so that OnEnable can reload the avatars when the object is enabled again.
    /// </summary>
    GameSparkPlayerRatingInfo _hostInfo;
    GameSparkPlayerRatingInfo _peerInfo;
    GameSparkPlayerStat _hostStat;
    GameSparkPlayerStat _peerStat;

    public static MatchingUIScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MatchingUI"));
        go.transform.SetParent(parent, false);
        return go.GetComponent<MatchingUIScript>();
    }

    public void AnimationComplete()
    {
        // The callback comes from the popup base class and may be absent.
        if (_callback != null) {
            _callback(true);
        }

        Destroy(gameObject);
    }

    public void SetHost(GameSparkPlayerRatingInfo info) {
        _hostInfo = info;
        leftPlayerName.text = _hostInfo.DISPLAY_NAME;
        leftPlayerAvatar.SetImageWithUploadId(_hostInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
    }

    public void SetHostStat(GameSparkPlayerStat stat) {
        _hostStat = stat;
        // Example: 12 wins, PPR 3.5 and PPG 40 show as three lines: 'WIN: 12', 'PPR: 3.5' and
        // 'PPG: 40'.
        string statString = string.Format("WIN: {0}\n" +
                                          "PPR: {1}\n" +
                                          "PPG: {2}", _hostStat.WON_COUNT, _hostStat.PPR, _hostStat.PPG);
        leftPlayerInfo.text = statString;
    }

    public void SetPeer(GameSparkPlayerRatingInfo info) {
        _peerInfo = info;
        rightPlayerName.text = _peerInfo.DISPLAY_NAME;
        rightPlayerAvatar.SetImageWithUploadId(_peerInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
    }

    public void SetPeerStat(GameSparkPlayerStat stat)
    {
        _peerStat = stat;
        string statString = string.Format("WIN: {0}\n" +
                                          "PPR: {1}\n" +
                                          "PPG: {2}", _peerStat.WON_COUNT, _peerStat.PPR, _peerStat.PPG);
        rightPlayerInfo.text = statString;
    }

    void OnEnable() {
        //load image maybe it's been change.
        leftPlayerAvatar.SetImageWithUploadId(_hostInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
        rightPlayerAvatar.SetImageWithUploadId(_peerInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);

        SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_VSGameFieldClick);
    }
}
