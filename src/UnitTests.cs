using UnityEngine;
using GameSparks.Core;
using GameSparks.Api.Responses;
using UniRx;

/// <summary>
/// Start and Update are empty, so this component does nothing.
/// </summary>
public class UnitTests : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
	}



}
