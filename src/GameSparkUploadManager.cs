/*
 * Uploads PNG bytes through GameSparks in two stages and reports the result through a caller's
 * callback. UploadImage first requests an upload URL, then a coroutine posts the bytes as a
 * multipart form. A successful post does not call the callback. The callback waits in _dict until
 * an UploadCompleteMessage arrives; the handler then fetches the file's URL and completes it. That
 * listener is attached only while the component is enabled.
 */
using System.Collections;

using UnityEngine;
using GameSparksApiMessages = GameSparks.Api.Messages;

using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Api.Requests;
using System;

public class GameSparkUploadManager : Singleton<GameSparkUploadManager> {
	
	/// <summary>
	/// Keys include the ".png" suffix. A second upload with the same name replaces the earlier
	/// callback, which then never fires.
	/// </summary>
	public Dictionary<string, Action<GameSparkUploadCallback>> _dict = new Dictionary<string, Action<GameSparkUploadCallback>>();

	public void UploadImage(string base64String, string fileName, Action<GameSparkUploadCallback> callback) {
		byte[] byteArray = Convert.FromBase64String(base64String);
		UploadImage (byteArray, fileName, callback);
	}

	public void UploadImage(byte[] data, string fileName, Action<GameSparkUploadCallback> callback) {

		GetUploadUrlRequest request = new GetUploadUrlRequest ();

		request.Send ((uploadUrlResponse) => {
			if (uploadUrlResponse.HasErrors) {

				callback(new GameSparkUploadCallback(null, uploadUrlResponse.Errors.GetString("message"), null));

			} else {

				string uploadUrl = uploadUrlResponse.Url; 
				// The suffix is added here, so "avatar" is keyed and sent as "avatar.png".
				StartCoroutine(this.UploadImageData(uploadUrl, data, fileName + ".png", callback));
			}
		});
	}

	IEnumerator UploadImageData(string url, byte[] data, string fileName, Action<GameSparkUploadCallback> callback) {

		if (_dict.ContainsKey(fileName)) {
			_dict.Remove(fileName);
		}

		_dict.Add(fileName, callback);

		WWWForm form = new WWWForm();
		form.AddBinaryData("file", data, fileName, "image/png");
		WWW www = new WWW(url, form);
		
		yield return www;
		
		// On a transport error the entry is removed and the callback gets the URL with the error.
		// There is no return, so the logging and Dispose below still run.
		if (www.error != null) {

			Debug.Log("UploadImageData - error: " + www.error);
			_dict.Remove(fileName);
			callback(new GameSparkUploadCallback(url, www.error, null));
		}

		if (www.text != null) {
			Debug.Log("UploadImageData - text: " + www.text);
		}
		www.Dispose();

	}

	void OnEnable() {
		UploadCompleteMessage.Listener += OnUploadCompletMessage;
	}

	void OnDisable() {
		UploadCompleteMessage.Listener -= OnUploadCompletMessage;
	}

	void OnUploadCompletMessage (UploadCompleteMessage message) {

		// The server's original file name must equal the key stored by UploadImageData; an unknown
		// name throws KeyNotFoundException.
		Action<GameSparkUploadCallback> callback = _dict[message.UploadData.BaseData.GetString("origFileName")];
		_dict.Remove(message.UploadData.BaseData.GetString("origFileName"));

		GetUploadedRequest request = new GetUploadedRequest ();
		request.SetUploadId (message.UploadId);
		request.Send ((obj) => {

			if (obj.HasErrors) {

				callback(new GameSparkUploadCallback(null, obj.Errors.GetString("message"), null));


			} else {

				callback(new GameSparkUploadCallback(obj.Url, null, message.UploadId));

			}
		});
	}

}

[System.Serializable]
public class GameSparkUploadCallback {
	public string url;
	public string error;
	public string uploadId;

	public GameSparkUploadCallback(string url, string error, string uploadId) {
		this.url = url;
		this.error = error;
		this.uploadId = uploadId;
	}

	public bool hasError() {
		return (error != null);
	}
}
