/*
 * Builds a titled message popup from its prefab and keeps optional positive and negative actions.
 * Either button runs its action, if one was given, and then dismisses the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MessagePopupUIScript : BasePopupScript<object>
{
	public Text title;
    public Text content;

	Action _positive;
	Action _nagative;

    public static MessagePopupUIScript CreateInstance(Transform parent, string title, string content, Action positive = null, Action nagative = null)
    {
        GameObject go = GameObject.Instantiate(Resources.Load<GameObject>("Prefabs/MessagePopupUI"));
        go.transform.SetParent(parent, false);
        MessagePopupUIScript script = go.GetComponent<MessagePopupUIScript>();
        script.title.text = title;
        script.content.text = content;

		// Both actions default to null, so a button with no action just closes the popup.
		script._positive = positive;
		script._nagative = nagative;

        return script;
    }

    public void OnPositive()
    {
		if (_positive != null) {
			_positive();
		}

        Dismiss();
    }

	public void OnNagative()
	{
		if (_nagative != null) {
			_nagative();
		}

		Dismiss();
	}
}
