/*
 * Serializable type with only an empty constructor, so it carries no data.
 */
using GameSparks.Core;

[System.Serializable]
public class GameRank
{    
	public GameRank ()
	{
	}
}
