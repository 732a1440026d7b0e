/*
 * Moves a UI image's rect transform, either back to its anchor with a zero anchored offset or to a
 * given world position.
 */
using UnityEngine;

public class ParticlesDisplayer : MonoBehaviour {

    public RectTransform imageTransform;

    public void ResetPosition() {
        imageTransform.anchoredPosition = Vector2.zero;
    }

    public void MoveToPosition(Vector3 pos) {
        imageTransform.position = pos;
    }
}
