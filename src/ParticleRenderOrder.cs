/*
 * Sets the particle system renderer's sorting layer to "FishJar" at start, in edit mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticleRenderOrder : MonoBehaviour {
	public int renderOrder;
	// Use this for initialization
	void Start () {
		GetComponent<ParticleSystem>().GetComponent<UnityEngine.Renderer>().sortingLayerName = "FishJar";
	}
}
