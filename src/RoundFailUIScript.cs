/*
 * Popup shown when a round fails. It keeps its own completion callback instead of the base popup's
 * callback. Show plays the failure sound, and OnAnimationCompleted reports true and then destroys
 * the popup object directly.
 */
using UnityEngine;
using System;

public class RoundFailUIScript : BasePopupScript<object>
{
    private Action<bool> _completion;

    public static RoundFailUIScript CreateInstance(Transform parent, Action<bool> completion)
    {
        GameObject uiObject = Instantiate(Resources.Load<GameObject>("Prefabs/RoundFailUI"));
        uiObject.transform.SetParent(parent, false);

        RoundFailUIScript controller = uiObject.GetComponent<RoundFailUIScript>();
        controller._completion = completion;

        return controller;
    }

    public void OnAnimationCompleted()
    {
        if (_completion != null)
        {
            _completion(true);
        }
        // Destroys the GameObject instead of calling Dismiss.
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Declared with new, so the sound plays only when Show is called through a RoundFailUIScript
    /// reference, not through the base type.
    /// </summary>
    public new void Show(Action<object> callback = null)
    {
        base.Show(callback);

        SoundManager.Instance.PlaySoundWithGameSoundID(GameSoundID.SE_RoundFailed); 
    }
}
