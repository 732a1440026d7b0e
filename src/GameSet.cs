/*
 * Holds 27 round slots plus a history array of the same length. NewSingleGameInstance builds a
 * fresh set by drawing board segments at random, without repeats, three per round.
 */
using System.Collections.Generic;

[System.Serializable]
public class GameSet
{
	public string ID;
	public GameRound[] gameRounds;
	public GameRound[] gameHistory;		//length of must be equal gameRounds
	
	public GameSet ()
	{
		gameRounds = new GameRound[ 9 * 3 ];
		gameHistory = new GameRound[ 9 * 3 ];
	}

	public static GameSet NewSingleGameInstance ()
	{
		GameSet set = new GameSet ();
		List<BoardField> list = new List<BoardField> ();
		int[] order = GameConstants.MARKS_ORDER;
		// Four segments for each of the 20 marks plus one BULL make 81, exactly the 27 rounds
		// times 3 draws below, so every segment is used once and the list ends empty.
		for (int i = 0; i < order.Length; i++) {
			string S1_ID = "S1_" + order [i];
			string TRIPLE_ID = BoardField.FIELD_TYPE_TRIPLE + "_" + order [i];
			string S2_ID = "S2_" + order [i];
			string DOUBLE_ID = BoardField.FIELD_TYPE_DOUBLE + "_" + order [i];
			list.Add (new BoardField (S1_ID, order [i], BoardField.FIELD_TYPE_S1));
			list.Add (new BoardField (TRIPLE_ID, order [i], BoardField.FIELD_TYPE_TRIPLE));
			list.Add (new BoardField (S2_ID, order [i], BoardField.FIELD_TYPE_S2));
			list.Add (new BoardField (DOUBLE_ID, order [i], BoardField.FIELD_TYPE_DOUBLE));
		}
		list.Add (new BoardField ("BULL", GameConstants.MARKS_BULL, BoardField.FIELD_TYPE_BULL));

		for (int roundId = 0; roundId < 9 * 3; roundId++) {
			GameRound round = new GameRound ();
			for (int i=0; i<3; i++) {
				int index = UnityEngine.Random.Range (0, list.Count);
				// Only slots 0 to 2 are filled; slots 3 and 4 of each round stay null.
				round.fieldData [i] = list [index];
				list.RemoveAt (index);
			}
			set.gameRounds [roundId] = round;
		}
		return set;
	}
}
