/// <summary>
/// Serializable round holding ids, up to five board fields, bonus, score and creation date; Sum
/// totals the values of the non-null fields.
/// </summary>
[System.Serializable]
public class GameRound
{
	public string ID;
    public string roomId;
    public BoardField[] fieldData;
    public long bonus;
    public long score;
    public string createDate;

	public GameRound ()
	{
		fieldData = new BoardField[5];
	}

	public int Sum ()
	{		
		int re = 0;
		for (int i =0; i<fieldData.Length; i++) {
			if (fieldData [i] != null) {
				re += fieldData [i].value;
			}
		}
		return re;
	}
}
