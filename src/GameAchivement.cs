/*
 * Plain data pairing an achievement id with its condition string.
 */
using UnityEngine;

public class GameAchivement
{
    public string id;
    public string condition;   
}
