/// <summary>
/// Serializable round number with its fields; GetSum adds their values, returning 0 for a null
/// array and skipping null entries.
/// </summary>
[System.Serializable]
public class RoundData
{
	public int round;
	public BoardField[] fields;
	
	public int GetSum(){
		int re = 0;
		if(fields != null) {
			for (int i = 0; i<fields.Length; i++) {
				if(fields[i] != null) {
					re += fields[i].value;
				}
			}
		}		
		return re;
	}
}
