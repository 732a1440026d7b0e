/*
 * Fills the attached Image from an upload id. A PNG already cached under the persistent data path
 * is used first. Otherwise a GameSparks GetUploadedRequest turns the id into a URL, and a
 * coroutine downloads the image, caches it and shows it. Placeholders come from Resources when the
 * id is empty or a step fails. The Image colour works as a visibility switch: clear while loading
 * or after a failure, white once a real sprite is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GameSparks.Api.Requests;
using System.Collections.Generic;
using System.Security.Cryptography;
using System;
using System.IO;

[RequireComponent(typeof(Image))]
public class SLImageView : MonoBehaviour {
	public Sprite sprite { set { GetComponent<Image>().sprite = value;}}

	void Start() {
		GetComponent<Image>().preserveAspect = true;
	}

	/// <summary>
	/// A cached file and the placeholder are used even when this object is inactive; only the
	/// download path needs an active object. A null uploadId still passes the cache check, giving
	/// the path ".../.png".
	/// </summary>
	public void SetImageWithUploadId(string uploadId, string placeHolderImagePath) {
		string filePath = FilePathForPNG(uploadId);

		if (File.Exists (filePath)) {
			Debug.Log ("SetImageWithUploadId Load from local");

			LoadFileIntoImage (filePath);
			return;
		}


		// StartCoroutine needs an active object, so a real id stops here when inactive; an empty
		// or null id falls through to the placeholder, which needs no coroutine.
		if (!isActiveAndEnabled && !string.IsNullOrEmpty(uploadId))
			return;

		if (string.Empty.Equals (uploadId) || uploadId == null) {
			Sprite sprite = Resources.Load<Sprite> (placeHolderImagePath);
			GetComponent<Image> ().sprite = sprite;
			GetComponent<Image>().color = Color.white;
			GetComponent<Image>().preserveAspect =  true;
			return;
		}

		new GetUploadedRequest()
			.SetUploadId(uploadId)
			.Send((obj) => {
				if(obj.HasErrors)
				{
					Debug.Log("SetImageWithUploadId obj.HasErrors");
					Sprite sprite = Resources.Load<Sprite>(placeHolderImagePath);
					this.GetComponent<Image>().sprite = sprite;
					// The placeholder is assigned but stays invisible, because the colour is
					// clear.
					this.GetComponent<Image>().color = Color.clear;
				}
				else
				{
					Debug.Log("SetImageWithUploadId SLStatic.LoadImageWithUrl");
					StartCoroutine(DownloadImagePNG(obj.Url, uploadId, placeHolderImagePath));
				}
				
		});
	}

	public void CleanSprite() {
		GetComponent<Image>().sprite = null;
	}

	IEnumerator LoadImageFromFilePath(string filePath) {
		WWW www = new WWW(filePath);
		yield return www;
		Debug.Log ("LoadImageFromFilePath :" + filePath);
		Debug.Log ("LoadImageFromFilePath error :" + www.error);
		Debug.Log ("LoadImageFromFilePath error :" + www.texture);
		www.LoadImageIntoTexture(GetComponent<Image> ().sprite.texture);
		www.Dispose();
	}
		       
	void LoadFileIntoImage (string filePath)
	{
		byte[] pngDataBtyeArray = File.ReadAllBytes (filePath);
		// The 2x2 size is only a starting size, because LoadImage resizes the texture to the
		// decoded PNG.
		var texture = new Texture2D(2,2);
		texture.LoadImage(pngDataBtyeArray);
		GetComponent<Image> ().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		GetComponent<Image> ().color = Color.white;


	}

	IEnumerator DownloadImagePNG(string url, string cacheId, string placeholderImagePath) {
		
		// Hides whatever sprite is assigned now until the download ends.
		GetComponent<Image> ().color = Color.clear;


		WWW www = new WWW (url);
		yield return www;

		// Check for error message or assign the received image to image View.
		if (www.error == null) {
			var texture = www.texture;

			string filePath = FilePathForPNG (cacheId);
			// Written before display, so a later SetImageWithUploadId with the same id takes the
			// File.Exists branch and skips the request.
			WriteTextureIntoFilePNG(filePath, texture);

			Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
			GetComponent<Image>().sprite = sprite;
			GetComponent<Image>().color = Color.white;

		}

		else
		{
			Sprite sprite = null;
			if (url != null) {
				// The URL is tried as a Resources path first, then the placeholder; either result
				// stays hidden by the clear colour set below.
				sprite = Resources.Load<Sprite>(url);
				if (sprite == null) {
					sprite = Resources.Load<Sprite> (placeholderImagePath);
				} 
			}
			else {
				sprite = Resources.Load<Sprite>(placeholderImagePath);
			}
			this.GetComponent<Image>().sprite = sprite;
			this.GetComponent<Image>().color = Color.clear;

		}

		GetComponent<Image> ().preserveAspect = true;
		www.Dispose();
	}


	private void WriteTextureIntoFilePNG(string filePath, Texture2D texture) {
		byte[] pngData = texture.EncodeToPNG ();
		File.WriteAllBytes (filePath, pngData);
	}

	private string FilePathForPNG(string cacheId){
		// Example: id "abc" gives persistentDataPath + "/abc.png"; the id is used as given, so it
		// must be valid as a file name.
		return Application.persistentDataPath + "/" + cacheId + ".png";
	}
}
