/*
 * Builds a dartboard of 21 touchable areas under this transform and routes touches on their pieces
 * to a listener. Both generators place twenty wedge areas, alternating two prefabs 18 degrees
 * apart, plus a bull area at index 20, all stored in AllArea. GenerateNewBoard uses a local
 * select-then-break flow that reports broken fields through OnElinminateField. GenerateNewVSBoard
 * forwards every touch to VSGameOnTouchField and leaves SelectField and EliminateField to be
 * driven by field ids.
 */
using UnityEngine;

public class CreateBoard : MonoBehaviour {
	
	public delegate void OnCreateBoardDelegate(CreateBoard createBoard, BoardField data);

	/// <summary>
	/// Set by GenerateNewBoard; it receives the field of each piece broken by a second touch.
	/// </summary>
	public OnCreateBoardDelegate OnElinminateField;

	/// <summary>
	/// Set by GenerateNewVSBoard; it receives the field of every touched piece.
	/// </summary>
	public OnCreateBoardDelegate VSGameOnTouchField;

	public GameObject prefabStyle1;
	public GameObject prefabStyle2;
	public GameObject prefabBull;

	public BoardArea[] AllArea;

	public BoardPiece SelectedPiece;

	/// <summary>
	/// The first touch selects a piece, a second touch on the same selected piece breaks it, clears
	/// the selection and reports its field, and a touch on another piece moves the selection there.
	/// </summary>
	void HandleToggleSpriteListenerOnTouchToggled(BoardPiece tSprite) {
		BoardPiece piece = tSprite;
		if (SelectedPiece == null) {
			piece.SetSelected (true);
			SelectedPiece = piece;
		} else if (SelectedPiece == piece && SelectedPiece.IsSelected) {
			piece.Break ();
			SelectedPiece = null;
			if (OnElinminateField != null)
				OnElinminateField (this, piece.FieldData);
		} else {
			piece.SetSelected (true);
			SelectedPiece.SetSelected (false);
			SelectedPiece = piece;
		}

	}

	/// <summary>
	/// In VS mode a touch changes nothing locally; the listener decides what happens.
	/// </summary>
	void VSGameHandleToggleSpriteListenerOnTouchToggled(BoardPiece tSprite) {
		if (VSGameOnTouchField != null)
			VSGameOnTouchField (this, tSprite.FieldData);
	}

	public void GenerateNewVSBoard(OnCreateBoardDelegate listener) {
		AllArea = new BoardArea[21];

		// For each i from 0 to 9, area1 is turned 36*i degrees and area2 18+36*i, e.g. i = 2 gives
		// 72 and 90 with marks MARKS_ORDER[4] and [5], stored at AllArea[4] and [5], so array
		// order follows mark order.
		for (int i = 0; i < 10; i++) {
			Quaternion rotationStyle1 = Quaternion.Euler (new Vector3 (0, 0, 36 * i));
			Quaternion rotationStyle2 = Quaternion.Euler (new Vector3 (0, 0, 18 + 36 * i));

			GameObject areaObject1 = Instantiate (this.prefabStyle1, this.transform.position, rotationStyle1, this.transform);
			GameObject areaObject2 = Instantiate (this.prefabStyle2, this.transform.position, rotationStyle2, this.transform);

			areaObject1.SetActive (true);
			areaObject2.SetActive (true);

			BoardArea area1 = areaObject1.GetComponent<BoardArea> ();
			BoardArea area2 = areaObject2.GetComponent<BoardArea> ();

			area1.Mark = GameConstants.MARKS_ORDER [i * 2];
			area2.Mark = GameConstants.MARKS_ORDER [i * 2 + 1];

			foreach (BoardPiece col in area1.Pieces) {
				col.OnTouchToggled += VSGameHandleToggleSpriteListenerOnTouchToggled;
			}
			foreach (BoardPiece col in area2.Pieces) {
				col.OnTouchToggled += VSGameHandleToggleSpriteListenerOnTouchToggled;
			}

			AllArea [2 * i] = area1;
			AllArea [2 * i + 1] = area2;
		}

		GameObject bullsEye = Instantiate (this.prefabBull, this.transform.position, this.transform.rotation, this.transform);

		bullsEye.SetActive (true);

		BoardArea bullArea = bullsEye.GetComponent<BoardArea> ();
		bullArea.Mark = GameConstants.MARKS_BULL;
		// Only the first piece of the bull area is given the bull field type.
		bullArea.Pieces [0].FieldData.type = BoardField.FIELD_TYPE_BULL;

		foreach (BoardPiece col in bullArea.Pieces) {
			col.OnTouchToggled += VSGameHandleToggleSpriteListenerOnTouchToggled;
		}

		AllArea [20] = bullArea;

		// The listener replaces any earlier one instead of being added to it.
		this.VSGameOnTouchField = listener;
	}

	public void SelectField(string fieldId) {
		if (SelectedPiece != null)
			SelectedPiece.SetSelected (false);
		
		// The break leaves only the inner loop, so later areas are still scanned for the id.
		for (int i = 0; i < AllArea.Length; i++) {
			for (int j = 0; j < AllArea[i].Pieces.Length; j++) {
				BoardPiece  tPiece = AllArea [i].Pieces [j];
				if (fieldId.Equals (tPiece.FieldData.id)) {
					tPiece.SetSelected (true);
					SelectedPiece = tPiece;
					break;
				}
			}
		}
	}

	public void UnSelectField(string fieldId) {
	
	}

	public void EliminateField(string fieldId) {
		// The current selection is cleared before the matching piece is broken.
		if (SelectedPiece != null)
			SelectedPiece.SetSelected (false);
		
		for (int i = 0; i < AllArea.Length; i++) {
			for (int j = 0; j < AllArea[i].Pieces.Length; j++) {
				BoardPiece  tPiece = AllArea [i].Pieces [j];
				if (fieldId.Equals (tPiece.FieldData.id)) {
					tPiece.Break ();
					break;
				}
			}
		}
	
	}

	public void RebornField(string fieldId) {

	}

	/// <summary>
	/// Same layout as GenerateNewVSBoard, but touches go through the local select-then-break
	/// handler.
	/// </summary>
	public void GenerateNewBoard(OnCreateBoardDelegate listener)
	{
		AllArea = new BoardArea[21];

		for (int i = 0; i < 10; i++) {
			Quaternion rotationStyle1 = Quaternion.Euler(new Vector3(0,0, 36*i));
			Quaternion rotationStyle2 = Quaternion.Euler(new Vector3(0,0, 18+36*i));

			GameObject areaObject1 = Instantiate (this.prefabStyle1, this.transform.position, rotationStyle1, this.transform);
			GameObject areaObject2 = Instantiate (this.prefabStyle2, this.transform.position, rotationStyle2, this.transform);

			areaObject1.SetActive(true);
			areaObject2.SetActive(true);

			BoardArea area1 = areaObject1.GetComponent<BoardArea>();
			BoardArea area2 = areaObject2.GetComponent<BoardArea>();

			area1.Mark = GameConstants.MARKS_ORDER[i * 2];
			area2.Mark = GameConstants.MARKS_ORDER[i * 2 + 1];

			foreach (BoardPiece col in area1.Pieces) {col.OnTouchToggled += HandleToggleSpriteListenerOnTouchToggled;}
			foreach (BoardPiece col in area2.Pieces) {col.OnTouchToggled += HandleToggleSpriteListenerOnTouchToggled;}

			AllArea[2 * i] = area1;
			AllArea[2 * i + 1] = area2;
		}

		GameObject bullsEye = Instantiate (this.prefabBull, this.transform.position, this.transform.rotation, this.transform);

		bullsEye.SetActive(true);

		BoardArea bullArea = bullsEye.GetComponent<BoardArea>();
		bullArea.Mark = GameConstants.MARKS_BULL;
		bullArea.Pieces[0].FieldData.type = BoardField.FIELD_TYPE_BULL;

		foreach (BoardPiece col in bullArea.Pieces) {col.OnTouchToggled += HandleToggleSpriteListenerOnTouchToggled;}

		AllArea[20] = bullArea;

		this.OnElinminateField = listener;
	}


	/// <summary>
	/// Needs one of the generators to have run first, as AllArea is null before that; the array
	/// keeps the destroyed areas until the next generate call.
	/// </summary>
	public void CleanBoard()
	{
		foreach (BoardArea anArea in AllArea) {
			Destroy (anArea.gameObject);
		}
	}
}
