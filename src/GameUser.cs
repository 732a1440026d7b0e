/*
 * Serializable player account record holding identity, credentials, device and Facebook tokens,
 * profile and theme ids, history ids, login types and timestamps.
 */
using GameSparks.Core;
using Facebook.MiniJSON;

[System.Serializable]
public class GameUser
{
    public string ID;
    public string name;
    public string email;
    public string displayName;
	public string password;
    public string loginId;
    public string deviceId;
    public string deviceToken;
    public string facebookId;
    public string facebookToken;
    public string profilePictureUrl;
    public string themeId;
    public string rankId;
    public string[] historyIds;
    public GameUserLoginType loginType;
    public GameUserLoginType currentLogin;
    public string createDate;
    public string lastUpdate;

    public enum GameUserLoginType
    {
        /// <summary>
        /// The non-default values are distinct powers of two, so they can be combined bitwise,
        /// though the enum has no Flags attribute.
        /// </summary>
        DEFAULT = 0, GameCenter = 1, Facebook = 2, Google = 4, GooglePlayServices = 8,
    }
}
