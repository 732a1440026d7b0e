/*
 * Loading popup that shows a running log of matchmaking progress. While the popup is enabled,
 * message handlers append lines to a reactive string bound to the description text. When no match
 * is found, it reveals the close button and, five seconds later, calls a static listener with this
 * instance.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using GameSparks.Api.Messages;

public class FullScreenLoadingUIScript : BasePopupScript<UnityEngine.Object>
{
	public delegate void FullScreenLoadingUIDelegate (FullScreenLoadingUIScript script);

	public static FullScreenLoadingUIDelegate OnFullScreenWaitForFiveSecondListener;
	public Text txtDescription;
	public Button btnClose;

	string _startMsg;

	ReactiveProperty<string> _rp = new ReactiveProperty<string> ();

	public static FullScreenLoadingUIScript CreateInstance (Transform parent)
	{
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/FullScreenLoadingUI"));
		obj.transform.SetParent (parent, false);
		FullScreenLoadingUIScript script = obj.GetComponent<FullScreenLoadingUIScript> ();
		return script;
	}

	void Start ()
	{
		// Binds the text to _rp, so every later change to _rp.Value redraws the description.
		_rp.SubscribeToText (txtDescription);
	}

	void OnEnable ()
	{
		ChallengeStartedMessage.Listener += OnGameSparksChallengeStartedMessage;
		ChallengeIssuedMessage.Listener += OnGameSparksChallengeIssuedMessage;
		MatchFoundMessage.Listener += OnGameSparksMatchFoundMessage;
		MatchNotFoundMessage.Listener += OnGameSparksMatchNotFoundMessage;
	}

	/// <summary>
	/// Mirrors OnEnable so a disabled popup stops receiving messages; CancelInvoke also drops a
	/// pending MatchAI call.
	/// </summary>
	void OnDisable ()
	{
		ChallengeStartedMessage.Listener -= OnGameSparksChallengeStartedMessage;
		ChallengeIssuedMessage.Listener -= OnGameSparksChallengeIssuedMessage;
		MatchFoundMessage.Listener -= OnGameSparksMatchFoundMessage;
		MatchNotFoundMessage.Listener -= OnGameSparksMatchNotFoundMessage;
		CancelInvoke ();
	}

	void OnGameSparksChallengeStartedMessage (ChallengeStartedMessage obj)
	{
		_rp.Value += "Game will start soon!\n";
	}

	void OnGameSparksChallengeIssuedMessage (ChallengeIssuedMessage obj)
	{
		_rp.Value += "Connection success!\n";
	}

	void OnGameSparksMatchFoundMessage (MatchFoundMessage obj)
	{
		_rp.Value += "Opponent found, ready for the game.\n";
	}

	void OnGameSparksMatchNotFoundMessage (MatchNotFoundMessage obj)
	{
		_rp.Value += "Cannot found available opponent.\nTrying to find new opponent again.\n";
		btnClose.gameObject.SetActive (true);

		// Cancelling first means repeated not-found messages restart the five-second wait instead
		// of queueing several MatchAI calls.
		CancelInvoke ();
		// Invoke finds the method by name, so renaming MatchAI requires changing this string.
		Invoke ("MatchAI", 5f);
	}

	void MatchAI ()
	{
		Debug.Log ("MatchAI");
		if (OnFullScreenWaitForFiveSecondListener != null) {
			Debug.Log ("MatchAI OnFullScreenWaitForFiveSecondListener != null");
			OnFullScreenWaitForFiveSecondListener (this);
		}
	}

	public void SetStartText (string s)
	{
		// Replaces the whole text, whereas the message handlers append to it.
		_rp.Value = s;
	}

	public static void DismissAll ()
	{
		FullScreenLoadingUIScript script = GameObject.FindObjectOfType<FullScreenLoadingUIScript> ();
		script.Dismiss ();
	}
}
