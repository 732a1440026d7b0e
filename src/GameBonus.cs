/*
 * Pairs a long value with an int bitmask in one small value type.
 */
using UnityEngine;

public struct GameBonus {
	public long value;
	public int bounsBitmask;
}
