/*
 * One dart slot: zero or a negative score shows the dart image, a positive score hides it and
 * shows the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class DartTextToggle : MonoBehaviour {

	public Image imgDart;
	public Text txtScore;

	public void SetScore(int i = 0) {
		if (i <= 0) {
			imgDart.gameObject.SetActive(true);
			txtScore.gameObject.SetActive(false);
		} else {
			imgDart.gameObject.SetActive(false);
			txtScore.gameObject.SetActive(true);
			txtScore.text = i.ToString ();
		}
	}
}
