/*
 * Builds a popup from the GamePanelPopupUI prefab under a parent, keeps the completion callback,
 * and provides setters for its title and content texts.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class GamePanelPopupUIScript : BasePopupScript<bool>
{
    public Text title;
    public Text content;

    public static GamePanelPopupUIScript CreateInstance(Transform parent, Action<bool> completion)
    {
        GameObject itemPrefab = Instantiate(Resources.Load<GameObject>("Prefabs/GamePanelPopupUI"));
        itemPrefab.transform.SetParent(parent, false);
        GamePanelPopupUIScript script = itemPrefab.GetComponent<GamePanelPopupUIScript>();
        script._callback = completion;

        return script;
    }
    /// <summary>
    /// Reports true to the callback, if one was given, before dismissing the popup.
    /// </summary>
    public void OnAnimationCompleted()
    {
        if (_callback != null) _callback(true);
        Dismiss();
    }
    public void SetTitle(string s)
    {
        title.text = s;
    }
    public void SetContent(string s)
    {
        content.text = s;
    }
}
