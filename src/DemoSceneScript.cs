/*
 * Subscribes to the native interface's photo event while enabled and shows each base64 photo it
 * delivers on the UI image; the two public methods ask the native side to open the gallery or the
 * camera.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class DemoSceneScript : MonoBehaviour {

	public Text txtDebug;

	public Image image;

	void OnEnable () {
		SLUnityNativeInterface.Instance.OnSLUnityNativeInterfacePhotoListener += HandleSLUnityNativeInterfacePhotoDelegate; 
	}

	void OnDisable () {
		SLUnityNativeInterface.Instance.OnSLUnityNativeInterfacePhotoListener -= HandleSLUnityNativeInterfacePhotoDelegate; 
	}

	void HandleSLUnityNativeInterfacePhotoDelegate (string base64String) {
		byte[] fileData = Convert.FromBase64String (base64String);
		// LoadImage resizes this 1x1 texture to the decoded image's size.
		Texture2D tex = new Texture2D (1, 1);
		tex.LoadImage (fileData);
		image.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.zero);
		image.type = Image.Type.Simple;
		image.preserveAspect = true;
	}

	public void OnLoadPhotoGallery () {
		SLUnityNativeInterface.LoadNativePhotoGallery (); 
	}

	public void OnLoadCamera () {
		SLUnityNativeInterface.LoadCamera (); 
	}
}
