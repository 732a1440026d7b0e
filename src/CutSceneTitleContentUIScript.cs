/*
 * Popup that shows a title and a body text and then reports completion. Both texts live in
 * ReactiveProperties bound to their Text fields in Start, and OnAnimationCompleted passes true to
 * the stored completion and dismisses the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;

public class CutSceneTitleContentUIScript : BasePopupScript<bool> {

	public Text txtTitle;
	public Text txtContent;

	private ReactiveProperty<string> _title = new ReactiveProperty<string>();
	private ReactiveProperty<string> _content = new ReactiveProperty<string>();

	public static CutSceneTitleContentUIScript CreateInstance(Transform parent,Action<bool> completion)
	{
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/CutSceneTitleContentUI"));
		obj.transform.SetParent (parent,false);
		CutSceneTitleContentUIScript script = obj.GetComponent<CutSceneTitleContentUIScript> ();
		// The completion goes into the base popup's _callback, which OnAnimationCompleted calls.
		script._callback = completion;
		return script;
	}

	// Use this for initialization
	void Start () {
		_title.SubscribeToText (txtTitle);
		// Values set by SetTitle or SetContent before Start appear when these bindings are made.
		_content.SubscribeToText (txtContent);
	}

	public void SetTitle(string s) {
		this._title.Value = s;
	}

	public void SetContent(string s) {
		this._content.Value = s;
	}

	public void OnAnimationCompleted() {
		if (_callback != null)
			_callback (true);
		Dismiss ();
	}
}
