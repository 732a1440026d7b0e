/*
 * Sets a target of 60 frames per second and smooths frame time in each Update. It then draws
 * milliseconds, frames per second and the build version at the top left.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	float deltaTime = 0.0f;

	void Awake ()
	{
		Application.targetFrameRate = 60;
	}
	void Update ()
	{
		// Moving average with factor 0.1: from 0.020 s, a 0.030 s frame gives 0.021 s.
		deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
	}

	void OnGUI ()
	{
		int w = Screen.width, h = Screen.height;
		GUIStyle style = new GUIStyle ();
		string version = Application.version;
		Rect rect = new Rect (0, 0, w, h * 2 / 50);
		style.alignment = TextAnchor.UpperLeft;
		style.fontSize = h * 2 / 50;
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		float msec = deltaTime * 1000.0f;
		float fps = 1.0f / deltaTime;
		string text = string.Format ("{0:0.0} ms ({1:0.} fps)\nBuild:{2}", msec, fps, version);
		GUI.Label (rect, text, style);
	}
}
