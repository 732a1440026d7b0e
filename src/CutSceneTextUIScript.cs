/*
 * Popup that shows one line of text and then reports completion. SetText writes a ReactiveProperty
 * bound to txtTitle, and OnAnimationCompleted passes true to the completion given to
 * CreateInstance and then dismisses.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class CutSceneTextUIScript : BasePopupScript<bool> {

	public Text txtTitle;

	private ReactiveProperty<string> _title = new ReactiveProperty<string>();

	public static CutSceneTextUIScript CreateInstance(Transform parent,Action<bool> completion)
	{
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/CutSceneTextUI"));
		obj.transform.SetParent (parent,false);
		CutSceneTextUIScript script = obj.GetComponent<CutSceneTextUIScript> ();
		script._callback = completion;
		return script;
	}

	// Use this for initialization
	void Start () {
		// Text set before Start still appears, because subscribing pushes the property's current
		// value.
		_title.SubscribeToText (txtTitle);
	}

	public void SetText(string s) {
		this._title.Value = s;
	}

	public void OnAnimationCompleted() {
		if (_callback != null)
			_callback (true);
		Dismiss ();
	}
}
