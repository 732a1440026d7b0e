using UnityEngine;

/// <summary>
/// Has no runtime behaviour; both callbacks are empty.
/// </summary>
public class MarkInfoScript : MonoBehaviour
{

    // Use this for initialization
    void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
