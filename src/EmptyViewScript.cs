/*
 * Placeholder view whose invite button reports OnInvite, with the view itself, to listener when
 * one is set.
 */
using UnityEngine;

public class EmptyViewScript : MonoBehaviour {
	public enum EmptyViewScriptEvent	{
		OnInvite = 0
	}

	public delegate void EmptyViewDelegate(EmptyViewScript view, EmptyViewScriptEvent eventSent);
	public EmptyViewDelegate listener;

	public void OnInvite () {
		if (listener != null)
			listener (this, EmptyViewScriptEvent.OnInvite);
	}
}
