using UnityEngine;
using UnityEngine.UI;

public class GameCenterButton : MonoBehaviour {

	public Image image;
	public Text text;

	// Use this for initialization
	void Start () {
		// Sets the sprite once at start; overrideSprite leaves image.sprite itself untouched.
		image.overrideSprite = Resources.Load<Sprite>("Images/btn_google play");
		this.text.text = "Game Center Login";
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
