/*
 * On Awake, applies the configured sorting layer (UI by default) and sorting order to the object's
 * MeshRenderer and resets its rotation to identity.
 */
using UnityEngine;

public class SortingLayerExposer : MonoBehaviour
{
    public int SortingOrder;
    public string SortingLayerName = "UI";

    void Awake()
    {
        gameObject.GetComponent<MeshRenderer>().sortingLayerName = SortingLayerName;
        gameObject.GetComponent<MeshRenderer>().sortingOrder = SortingOrder;

        // Set the rotation to identity.
        gameObject.transform.rotation = Quaternion.identity;
    }

}
