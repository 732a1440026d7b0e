/*
 * Loads the login popup prefab under a given parent. When its login action fires, it passes a
 * login event to the popup listener it inherits.
 */
using UnityEngine;

public class LoginUIScript : BasePopupScript<bool>
{
    public const string LoginUIScriptEventOnLogin = "LoginUIScriptEventOnLogin";
    public const string LoginUIScriptEventOnConnectFacebook = "LoginUIScriptEventOnConnectFacebook";

    public static LoginUIScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/LoginUI"));
        go.transform.SetParent(parent, false);
        return go.GetComponent<LoginUIScript>();
    }

    public void OnLogin()
    {
        Debug.Log("OnLogin");

        // The listener is optional; with none attached, the tap is only logged.
        if (PopupListener != null) {
            PopupListener(this, LoginUIScriptEventOnLogin, null);
        }
    }
}
