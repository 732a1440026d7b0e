/*
 * Loading popup created from a prefab under a given parent. The static DismissAll finds and closes
 * each active loading popup in the scene, so callers need not keep a reference.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SimpleLoadingUIScript: BasePopupScript<bool>
{
    public static SimpleLoadingUIScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/SimpleLoadingUI"));
        go.transform.SetParent(parent,false);

        // Returns null if the prefab root lacks this component.
        return go.GetComponent<SimpleLoadingUIScript>();
    }

    /// <summary>
    /// Dismisses every active loading popup; if none is found, nothing happens.
    /// </summary>
    public static void DismissAll()
    {
        foreach (SimpleLoadingUIScript loading in GameObject.FindObjectsOfType<SimpleLoadingUIScript>()) {
            loading.Dismiss();
        }

    }

}
