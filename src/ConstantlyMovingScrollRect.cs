using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drifts the scroll view up and down on its own while the screen is untouched.
/// </summary>
[RequireComponent(typeof(ScrollRect))]
public class ConstantlyMovingScrollRect : MonoBehaviour {

	private ScrollRect _scrollRect;

	// Use this for initialization
	void Start () {
		_scrollRect = this.GetComponent<ScrollRect>();
	}
	
	// Update is called once per frame
	void Update () {
		// Any touch hands control back to the user for that frame.
		if(Input.touchCount > 0)
			return;
		
		// sin maps to [-1,1], so (sin+1)/2 spans 0..1; at 0.2 rad/s a full sweep takes about 31
		// seconds.
		_scrollRect.verticalNormalizedPosition = Mathf.Clamp( (Mathf.Sin(Time.time * 0.2f) + 1) / 2, 0, 1);
	}
}
