/*
 * Popup that plays the flush bonus animation. Its public hooks play the break and animation
 * sounds. OnAnimationCompleted reports true to the Show callback and then dismisses the popup.
 */
using UnityEngine;

public class RoundBonusFlushAnimation : BasePopupScript<bool>
{
    public AudioSource soundBreak;
    public AudioSource soundAnim;

    public static RoundBonusFlushAnimation newInstance(Transform parent)
    {
        GameObject uiObject = Instantiate(Resources.Load<GameObject>("Prefabs/RoundBonusFlushAnimationUI"));
        uiObject.transform.SetParent(parent, false);

        // Returns the component of a fresh prefab copy attached under parent. Show is still needed
        // to display it.
        return uiObject.GetComponent<RoundBonusFlushAnimation>();
    }

    public void OnAnimationCompleted()
    {
        // The callback is optional, so the popup still dismisses when Show got none.
        if (_callback != null)
        {
            _callback(true);
        }
        Dismiss();
    }

    public void Update()
    {
        if (Input.touchCount > 0)
        {
            // Only the start of the first touch is logged; touches have no other effect here.
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Debug.Log("TouchEffect");
            }
        }
    }

    public void onFieldBroken()
    {
        soundBreak.Play();
    }

    public void onAnim()
    {
        soundAnim.Play();
    }
}
