/*
 * Calls native camera and photo-gallery functions linked into the app, and passes a base64 string
 * that native code sends back to whoever set the photo listener.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class SLUnityNativeInterface : Singleton<SLUnityNativeInterface> {

	public delegate void SLUnityNativeInterfacePhotoDelegate(string base64String);
	public SLUnityNativeInterfacePhotoDelegate OnSLUnityNativeInterfacePhotoListener;

	/// <summary>
	/// "__Internal" binds to functions statically linked into the player binary; the float results
	/// are ignored by the wrappers.
	/// </summary>
	[DllImport ("__Internal")]
	private static extern float _LoadCamera();

	[DllImport ("__Internal")]
	private static extern float _LoadPhotosGallery();

	// for opening the native camera
	public static void LoadCamera() {
		_LoadCamera();
	}

	// for opening the Photos Gallery 
	public static void LoadNativePhotoGallery() {
		_LoadPhotosGallery();
	}

	/// <summary>
	/// Reached by name from native code; when no listener is set, the string is dropped.
	/// </summary>
	void SULPluginCallbackOnImagePathReceived(string base64String) {
		if(OnSLUnityNativeInterfacePhotoListener != null) {
			OnSLUnityNativeInterfacePhotoListener(base64String);
		}
	}



}
