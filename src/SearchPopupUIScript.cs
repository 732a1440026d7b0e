/*
 * Popup with a title and a text field. Confirming passes the typed text to the optional positive
 * callback, and cancelling calls the optional nagative callback; in both cases the popup then
 * destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SearchPopupUIScript : BasePopupScript<object>
{
    public Text txtTitle;
    public InputField inputField;
    public Action<string> positive = null;
    public Action nagative = null;

    /// <summary>
    /// Both callbacks default to null, and a null callback is skipped when its button is pressed.
    /// </summary>
    public static SearchPopupUIScript CreateInstance(Transform parent,string title, Action<string> positive = null, Action nagative = null)
    {
        GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/SearchPopupUI"));
        go.transform.SetParent(parent,false);
        SearchPopupUIScript script = go.GetComponent<SearchPopupUIScript>();
        script.txtTitle.text = title;
        script.positive = positive;
        script.nagative = nagative;
        return script;
    }

    public void OnPositive()
    {
        if (positive != null) {
            positive(inputField.text);
        }

        Destroy(this.gameObject);
    }

    public void OnNagative()
    {
        if (nagative != null) {
            nagative();
        }

        Destroy(this.gameObject);
    }

}
