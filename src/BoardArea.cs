using UnityEngine;

/// <summary>
/// One mark's segment of the board. Setting Mark gives its pieces their fields, named as GameSet
/// names them: S1, TRIPLE, S2 and DOUBLE from the centre out. The bull's area has one piece, BULL.
/// </summary>
public class BoardArea : MonoBehaviour {

	private static readonly string[] FIELD_TYPES = { BoardField.FIELD_TYPE_S1, BoardField.FIELD_TYPE_TRIPLE, BoardField.FIELD_TYPE_S2, BoardField.FIELD_TYPE_DOUBLE };

	public BoardPiece[] Pieces;

	private int _mark;

	public int Mark {
		get { return _mark; }
		set {
			_mark = value;
			if (value == GameConstants.MARKS_BULL) {
				Pieces [0].FieldData = new BoardField (BoardField.FIELD_TYPE_BULL, value, BoardField.FIELD_TYPE_BULL);
				return;
			}
			for (int i = 0; i < Pieces.Length; i++) {
				Pieces [i].FieldData = new BoardField (FIELD_TYPES [i] + "_" + value, value, FIELD_TYPES [i]);
			}
		}
	}
}
