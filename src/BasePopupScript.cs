using System;
using UnityEngine;

/// <summary>
/// Base of the popups. Show makes the popup visible and keeps the callback, or the one set earlier
/// when none is passed; Dismiss removes the popup. PopupListener gets the popup's named events.
/// </summary>
public class BasePopupScript<T> : MonoBehaviour
{
	public Action<BasePopupScript<T>, string, object> PopupListener;

	protected Action<T> _callback;

	public void Show(Action<T> callback = null)
	{
		if (callback != null)
		{
			_callback = callback;
		}
		gameObject.SetActive(true);
	}

	public void Dismiss()
	{
		Destroy(gameObject);
	}
}
