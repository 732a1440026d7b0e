/*
 * Popup that asks for a user name. OnConfirm ignores the press while the field is empty; otherwise
 * it passes the text to the callback held by the base popup class, if one is set, and destroys the
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SetUserNamePopupUIScript : BasePopupScript<string>
{
    public const string SetUserNamePopupUIScriptEventOnConfirmed = "SetUserNamePopupUIScriptEventOnConfirmed";

    public InputField ifName;

    public static SetUserNamePopupUIScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/SetUserNamePopupUI"));
        go.transform.SetParent(parent,false);
        SetUserNamePopupUIScript script = go.GetComponent<SetUserNamePopupUIScript>();

        return script;
    }

    public void OnConfirm()
    {
        Debug.Log ("OnConfirm - 01");
        // An empty field leaves the popup open so the user can keep typing.
        if (ifName.text == null || ifName.text.Length <= 0) {
            return;
        }
        Debug.Log ("OnConfirm - 02");
        Debug.Log ("OnConfirm Callback " + _callback);

        if (_callback != null) {
            Debug.Log ("OnConfirm - 03");
            _callback(ifName.text);
        }
        Debug.Log ("OnConfirm - 04");
        Destroy (this.gameObject);

    }

}
