using UnityEngine;

/// <summary>
/// Runs in edit mode too. sortingOrder is set once in Start, so later changes to renderOrder don't
/// apply until restart.
/// </summary>
[ExecuteInEditMode]
public class RenderOrder : MonoBehaviour {
	public int renderOrder;
	// Use this for initialization
	void Start () {
		GetComponent<Renderer>().sortingOrder = renderOrder;
	}
}
