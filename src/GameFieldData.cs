/// <summary>
/// Serializable holder for a single ID string.
/// </summary>
[System.Serializable]
public class GameFieldData
{
	public string ID;	
}
