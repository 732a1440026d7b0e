/*
 * Plays the attached AudioSource each time the object is enabled; InActive hides it again.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DismissScript : MonoBehaviour {

	private AudioSource _se;

	void Awake() {
		_se = this.GetComponent<AudioSource> ();
	}

	public void InActive() {
		gameObject.SetActive (false);
	}

	void OnEnable ()
	{
		_se.Play ();
	}
}
