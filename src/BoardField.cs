/// <summary>
/// Serializable board segment record holding id, mark, type, status and a scoring value that the
/// constructor derives from mark and type.
/// </summary>
[System.Serializable]
public class BoardField
{
	public const string STATUS_ACTIVE = "active";
	public const string STATUS_INACTIVE = "broken";
    public const string STATUS_SELECTED = "selected";
	public const string FIELD_TYPE_S1 = "S1";
	public const string FIELD_TYPE_S2 = "S2";
	public const string FIELD_TYPE_DOUBLE = "DOUBLE";
	public const string FIELD_TYPE_TRIPLE = "TRIPLE";
	public const string FIELD_TYPE_BULL = "BULL";
	public string id;
	public int mark;
	public string type;
	public int value;
	public string status;

	public BoardField ()
	{
	}

	public BoardField (string id, int mark, string type,string  status = STATUS_ACTIVE)
	{
		this.id = id;
		this.mark = mark;
		this.type = type;
		// Equals is called on the constant, so a null type falls through to the plain mark. For
		// example, mark 20 yields 40 as DOUBLE, 60 as TRIPLE and 20 otherwise.
		if (FIELD_TYPE_DOUBLE.Equals (type)) {
			this.value = mark * 2;
		} else if (FIELD_TYPE_TRIPLE.Equals (type)) {
			this.value = mark * 3;
		} else {
			this.value = mark;
		}
		this.status = status;
	}
}
