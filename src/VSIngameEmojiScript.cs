/*
 * Flies an emoji sprite from a start position toward a reference object's position while growing
 * it, then destroys itself. CreateInstance builds it from a prefab with the sprite named by the
 * message body, Show starts the motion, and Update eases position and scale each frame until it is
 * close enough.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class VSIngameEmojiScript : MonoBehaviour {

	public Image image;
	public GameObject Ref;
	public Vector3 fromPos;
	public Vector3 toPos;

	public bool show;

	public static VSIngameEmojiScript CreateInstance(Transform parent, Vector3 fromPos, GameSparkMessageData messageData){
		GameObject go = Instantiate (Resources.Load<GameObject>("Prefabs/VSIngameEmojiLayer"));
		go.transform.SetParent (parent, false);
		VSIngameEmojiScript vs = go.GetComponent<VSIngameEmojiScript> ();
		Sprite s = Resources.Load<Sprite> ("Images/" + messageData.body);
		vs.image.sprite = s; 
		vs.image.preserveAspect = true;
		vs.fromPos = fromPos;
		vs.image.transform.position = vs.fromPos;
		return vs;
	}

	// Use this for initialization
	void Start () {
		image.transform.position = fromPos;
		toPos = Ref.transform.position;
	}

	void Update () {
		if (show) {
			Vector3 currentPos = image.transform.position;
			// Moving 15% of the remaining distance each frame eases out; the motion ends once both
			// x and y are within 0.01 units of the target.
			currentPos = Vector3.Lerp (currentPos, toPos, 0.15f); 
			Vector3 currentScale = Vector3.Lerp (image.transform.localScale, Vector3.one * 1.3f, 0.15f);
			image.transform.position = currentPos;
			image.transform.localScale = currentScale; 
			Vector3 pos = image.transform.position;
			if (Mathf.Abs (pos.x - toPos.x) < 0.01f) {
				if (Mathf.Abs (image.transform.position.y - toPos.y) < 0.01f) {
					show = false;	
					Dismiss ();
				} 
			}
		}
	}

	public void Show () {
		gameObject.SetActive (true);
		show = true;
	}

	void Dismiss () {
		Destroy (gameObject);
	}
}
