/*
 * Popup that plays the straight bonus animation. Four public hooks play one sound each for the S,
 * D and T fields breaking and the dart stopping. OnAnimationCompleted reports true to the Show
 * callback and then dismisses the popup. RoundDoneUIScript creates it for a straight bonus.
 */
using UnityEngine;

public class RoundBonusStraightAnimation : BasePopupScript<bool>
{
    public AudioSource soundS1;
    public AudioSource soundD;
    public AudioSource soundT;
    public AudioSource soundEnd;

    public static RoundBonusStraightAnimation newInstance(Transform parent)
    {
        GameObject uiObject = Instantiate(Resources.Load<GameObject>("Prefabs/RoundBonusStraightAnimationUI"));
        uiObject.transform.SetParent(parent, false);

        return uiObject.GetComponent<RoundBonusStraightAnimation>();
    }

    /// <summary>
    /// Calls the Show callback if one was given, then always dismisses.
    /// </summary>
    public void OnAnimationCompleted()
    {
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

    public void OnFieldS1Broken()
    {
        soundS1.Play();
    }

    public void OnFieldDBroken()
    {
        soundD.Play();
    }

    public void OnFieldTBroken()
    {
        soundT.Play();
    }

    public void OnDartStopEnd()
    {
        soundEnd.Play();
    }
}
