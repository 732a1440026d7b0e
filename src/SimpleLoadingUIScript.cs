using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SimpleLoadingUIScript: BasePopupScript<bool>
{
    public static SimpleLoadingUIScript CreateInstance(Transform parent)
    {
        GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/SimpleLoadingUI"));
        go.transform.SetParent(parent,false);

        return go.GetComponent<SimpleLoadingUIScript>();
    }

    /// <summary>
    /// Dismisses at most one active loading popup per call; if none is found, nothing happens.
    /// </summary>
    public static void DismissAll()
    {
        SimpleLoadingUIScript loading = GameObject.FindObjectOfType<SimpleLoadingUIScript>();
        if (loading != null) {
            loading.Dismiss();
        }

    }

}
