/*
 * Holds the title and value text fields of one statistics cell.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class StatCellUIScript : MonoBehaviour
{
    public Text title;

    public Text value;

}
