using UnityEngine;

/// <summary>
/// One field of the board. A touch raises OnTouchToggled; the piece shows whether it is selected,
/// and a broken piece is inactive until it is reborn.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class BoardPiece : MonoBehaviour {

	public delegate void OnBoardPieceDelegate(BoardPiece piece);

	public OnBoardPieceDelegate OnTouchToggled;

	public BoardField FieldData;

	public bool IsSelected { get; private set; }

	void OnMouseDown () {
		if (OnTouchToggled != null)
			OnTouchToggled (this);
	}

	public void SetSelected (bool selected) {
		IsSelected = selected;
		GetComponent<SpriteRenderer> ().color = selected ? GameConstants.COLOR_DEFAULT_RED : Color.white;
	}

	public void Break () {
		SetSelected (false);
		gameObject.SetActive (false);
	}

	public void Reborn () {
		gameObject.SetActive (true);
	}
}
