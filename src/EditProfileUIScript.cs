/*
 * Profile editing popup. Start copies the current MyUserSingleton info into tempProfile and fills
 * the localized labels, avatar, name field and cover image. While enabled it listens for photos
 * from the native interface and for user info updates, and an update refreshes the same fields.
 * OnConfirm saves the name. A photo is uploaded first and its url and upload id are then saved to
 * the rating info, each server step behind its own loading popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GameSparks.Core;

public class EditProfileUIScript : BasePopupScript<bool> {

	public InputField ifName;
	public SLImageView imgProfile;
	public Text txtTitle;
	public Text txtCoverTitle;
	public Text txtIconTitle;
	public Text txtNameTitle;
	public Text txtNamePlaceholder;
	public Text txtBtnConnectFB;
	public Text txtConfirm;
	public Image imgCover;
	public static EditProfileUIScript CreateInstance(Transform parent)
	{
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/EditProfileUI"));
		obj.transform.SetParent (parent,false);
		return obj.GetComponent<EditProfileUIScript> ();
	}
	/// <summary>
	/// Copy of the user info that supplies the player id for upload names;
	/// HandleOnMyUserUpdatedDelegate refreshes it.
	/// </summary>
	GameSparkPlayerRatingInfo tempProfile;
	// Use this for initialization
	void Start () {
		tempProfile = Singleton<MyUserSingleton> .Instance.Info;
		txtTitle.text = LocalizationManager.instance.GetLocalizedValue ("EDIT_PROFILE");
		txtCoverTitle.text = LocalizationManager.instance.GetLocalizedValue ("COVER");
		txtIconTitle.text = LocalizationManager.instance.GetLocalizedValue ("AVATAR");
		txtNameTitle.text = LocalizationManager.instance.GetLocalizedValue ("DISPLAY_NAME");
		txtNamePlaceholder.text = LocalizationManager.instance.GetLocalizedValue ("DISPLAY_NAME_INPUT_PLACEHOLDER");
		txtBtnConnectFB.text = LocalizationManager.instance.GetLocalizedValue ("CONNECT_TO_FACEBOOK");
		txtConfirm.text = LocalizationManager.instance.GetLocalizedValue ("CONFIRM");
		// Falls back to the default local avatar path.
		imgProfile.SetImageWithUploadId(tempProfile.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
		ifName.text = tempProfile.DISPLAY_NAME;

		// Resources.Load gives null when no sprite exists at that path, and the cover is then
		// hidden with a clear color.
		Sprite sprCover = Resources.Load<Sprite>(tempProfile.DISPLAY_COVER);
		if(sprCover) {
			imgCover.sprite = sprCover;
			imgCover.color = Color.white;
		}
		else {
			imgCover.color = Color.clear;
		}

	}

	public void OnEditCover() {
		Debug.Log ("OnEditCover");
		// Parented to this popup's parent, so it opens beside this popup rather than inside it.
		CoverSelectionPopupUIScript.CreateInstance (transform.parent).Show ();
	}

	public void OnEditProfileIcon() {
		// Every branch here only logs the platform.
		if (Application.platform == RuntimePlatform.WebGLPlayer) {
			Debug.Log ("Application.platform == RuntimePlatform.WebGLPlayer");
		} else if (Application.platform == RuntimePlatform.OSXEditor) {
			Debug.Log ("Application.platform == RuntimePlatform.OSXEditor");
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			Debug.Log ("Application.platform == RuntimePlatform.IPhonePlayer");
		}
	}

	public void OnConnectToFacebook() {

	}

	public void OnConfirm() {
		SimpleLoadingUIScript simpleLoading = SimpleLoadingUIScript.CreateInstance (transform.parent);
		simpleLoading.Show ();
		Dictionary<string,object> updateInfo = new Dictionary<string,object>();
		// Only the display name is sent; a successful reply replaces the stored user info, and the
		// popup closes either way.
		updateInfo.Add (GameSparkApiManager.kGAMESPARK_DISPLAY_NAME, ifName.text);
		Singleton<GameSparkApiManager>.Instance.UpdatePlayerRatingInfo(updateInfo,
			(GameSparkPlayerRatingInfo obj) => {
				simpleLoading.Dismiss ();
				if (obj != null) {
					Singleton<MyUserSingleton> .Instance.Info = obj;
				}
				Dismiss ();
			});
	}

	public void OnClose() {
		Dismiss ();
	}

	void OnEnable ()
	{
		// Both subscriptions follow the enabled state and are removed again in OnDisable.
		Singleton<SLUnityNativeInterface>.Instance.OnSLUnityNativeInterfacePhotoListener += HandleSLUnityNativeInterfacePhotoDelegate;
		MyUserSingleton.OnMyUserRatingInfoUpdatedListener += HandleOnMyUserUpdatedDelegate;
	}

	void OnDisable ()
	{
		Singleton<SLUnityNativeInterface>.Instance.OnSLUnityNativeInterfacePhotoListener -= HandleSLUnityNativeInterfacePhotoDelegate;
		MyUserSingleton.OnMyUserRatingInfoUpdatedListener -= HandleOnMyUserUpdatedDelegate;
	}

	private void UpdateImageProfile(string base64String) {
		string playerId = tempProfile.playerId;
		// The upload short code comes from the player id through the file-name format constant.
		string shortCode = string.Format (GameConstants.FORMAT_FILE_NAME_DISPLAY_AVATAR , playerId);
		SimpleLoadingUIScript simpleLoading1 = SimpleLoadingUIScript.CreateInstance (transform.parent);
		simpleLoading1.Show ();
		// Two server steps: upload the image, then save its url and upload id to the profile. An
		// upload error is only logged, and the avatar changes only after the second step returns
		// info, built from the same base64 data without downloading it.
		Singleton<GameSparkApiManager>.Instance.UploadImage (base64String, shortCode,
			(GameSparkUploadCallback obj) => {
				simpleLoading1.Dismiss ();
				if (obj.hasError ()) {
					Debug.Log ("UpdateImageProfile failed: " + obj.error);
				} else {
					SimpleLoadingUIScript simpleLoading2 = SimpleLoadingUIScript.CreateInstance (transform.parent);
					simpleLoading2.Show ();
					Dictionary<string,object> updateInfo = new Dictionary<string,object>();
					updateInfo.Add (GameSparkApiManager.kGAMESPARK_DISPLAY_AVATAR, obj.url);
					// Start and the update handler load the avatar from DISPLAY_AVATAR_UPLOAD_ID.
					updateInfo.Add ("DISPLAY_AVATAR_UPLOAD_ID", obj.uploadId);
					Singleton<GameSparkApiManager>.Instance.UpdatePlayerRatingInfo(updateInfo,
					 (GameSparkPlayerRatingInfo updatedInfo) => {
						simpleLoading2.Dismiss ();
							if (updatedInfo != null) {
							Singleton<MyUserSingleton> .Instance.Info = updatedInfo;
							imgProfile.sprite = SLStatic.CreateSpriteFromBase64String (base64String);
							}
					});
				}
			});
	}

	/// <summary>
	/// Same two steps for raw bytes, but each failure opens an error message popup.
	/// </summary>
	void UpdateImageProfileWithData (byte[] bytes)
	{
		string playerId = tempProfile.playerId;
		string shortCode = string.Format (GameConstants.FORMAT_FILE_NAME_DISPLAY_AVATAR , playerId);
		SimpleLoadingUIScript simpleLoading1 = SimpleLoadingUIScript.CreateInstance (transform.parent);
		simpleLoading1.Show ();
		Singleton<GameSparkApiManager>.Instance.UploadImage (bytes, shortCode,
			(GameSparkUploadCallback obj) => {
				simpleLoading1.Dismiss();
				if (obj.hasError ()) {
					MessagePopupUIScript.CreateInstance (transform.parent, LocalizationManager.instance.GetLocalizedValue ("ERROR"), obj.error,
						() => {

						}, null).Show ();
				} else {
					SimpleLoadingUIScript simpleLoading2 = SimpleLoadingUIScript.CreateInstance (transform.parent);
					simpleLoading2.Show ();
					Dictionary<string,object> updateInfo = new Dictionary<string,object>();
					updateInfo.Add (GameSparkApiManager.kGAMESPARK_DISPLAY_AVATAR, obj.url);
					updateInfo.Add ("DISPLAY_AVATAR_UPLOAD_ID", obj.uploadId);
					Singleton<GameSparkApiManager>.Instance.UpdatePlayerRatingInfo(updateInfo,
						(GameSparkPlayerRatingInfo updatedInfo) => {
							simpleLoading2.Dismiss ();
							if (updatedInfo != null) {
								Singleton<MyUserSingleton> .Instance.Info = updatedInfo;
							imgProfile.sprite = SLStatic.CreateSpriteFromData(bytes);
							} else {
					// A null reply from the profile update leaves the avatar unchanged and reports
					// the error.
					MessagePopupUIScript.CreateInstance (transform.parent, LocalizationManager.instance.GetLocalizedValue ("ERROR"), "Error, please try again",
						() => {

						}, null).Show ();
					Debug.Log ("UpdateImageProfile ChangeAccountDetails failed: ");
				}
					});
				}
			});

	}

	void HandleSLUnityNativeInterfacePhotoDelegate (string base64String)
	{
		// The native interface delivers the photo as base64, so it takes the string upload path.
		UpdateImageProfile(base64String);
	}
	void HandleOnMyUserUpdatedDelegate ()
	{
		// Re-reads the shared info so the fields show the latest saved name, avatar and cover.
		tempProfile = Singleton<MyUserSingleton> .Instance.Info;
		imgProfile.SetImageWithUploadId(tempProfile.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
		ifName.text = tempProfile.DISPLAY_NAME;

		Sprite sprCover = Resources.Load<Sprite>(tempProfile.DISPLAY_COVER);
		if(sprCover) {
			imgCover.sprite = sprCover;
			imgCover.color = Color.white;
		}
		else {
			imgCover.color = Color.clear;
		}
	}

}
