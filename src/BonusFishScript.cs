using UnityEngine;

/// <summary>
/// A bonus fish over a few fields of the board. Its collider touches the pieces under it, so once
/// they are all broken it touches nothing; a gained fish leaves the board.
/// </summary>
[RequireComponent(typeof(CircleCollider2D))]
[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Animator))]
public class BonusFishScript : MonoBehaviour {

	public GameSparkFish FishData;

	public Vector3 Position {
		get { return transform.position; }
		set { transform.position = value; }
	}

	/// <summary>
	/// Makes the fish whole again: its collider counts and its picture shows.
	/// </summary>
	public void Refresh () {
		GetComponent<Collider2D> ().enabled = true;
		GetComponent<SpriteRenderer> ().enabled = true;
	}

	/// <summary>
	/// Starts its swim animation.
	/// </summary>
	public void StartGame () {
		GetComponent<Animator> ().SetTrigger ("Swim");
	}

	public void BeGained () {
		GetComponent<Collider2D> ().enabled = false;
		gameObject.SetActive (false);
	}

	public bool IsTouchingLayers () {
		return GetComponent<Collider2D> ().IsTouchingLayers ();
	}
}
