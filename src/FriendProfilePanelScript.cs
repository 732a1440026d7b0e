/*
 * Profile popup for one player. ShowWithPlayerID stores the id, shows a loading overlay and
 * fetches online rating info, and the panel appears only when that data arrives. The info setter
 * fills the texts and avatar and configures two buttons by relationship. Add and remove requests
 * refetch and reapply the info when they succeed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendProfilePanelScript : BasePopupScript<bool>
{
	public Text txtName;
	public Text txtRating;
	public Text txtRank;
	public Image imgCover;
	public Image imgProfile;

	public Button btnFunctionUp;
	public Button btnFunctionDown;

	string _playerId;

	public static FriendProfilePanelScript CreateInstance (Transform parent)
	{
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/FriendProfileUIPanel"));
		obj.transform.SetParent (parent, false);
		return obj.GetComponent<FriendProfilePanelScript> ();
	}

	GameSparkPlayerRatingOnlineInfo info {
		set {
			// Null info clears the texts and image and hides both buttons with their listeners
			// removed.
			if (value == null) {
				txtName.text = string.Empty;
				txtRating.text = string.Empty;
				txtRank.text = string.Empty;
				imgProfile.sprite = null;
				btnFunctionUp.onClick.RemoveAllListeners ();
				btnFunctionDown.onClick.RemoveAllListeners ();
				btnFunctionUp.gameObject.SetActive (false);
				btnFunctionDown.gameObject.SetActive (false);	
			} else {
				
				txtName.text = value.DISPLAY_NAME;
				txtRank.text = "#" + value.rank;
				txtRating.text = "" + value.VALUE;
				SLStatic.LoadImageWithUrl (this, value.DISPLAY_AVATAR, imgProfile, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);

				// Listeners are removed before any are added, so repeated reloads never stack
				// duplicate handlers on the same button.
				btnFunctionUp.onClick.RemoveAllListeners ();
				btnFunctionDown.onClick.RemoveAllListeners ();
				if (value.RELATIONSHIP.Equals (GameSparkPlayerRatingOnlineInfo.RELATIONSHIP_NONE)) {
					btnFunctionUp.gameObject.SetActive (true);
					btnFunctionDown.gameObject.SetActive (false);	
					btnFunctionUp.onClick.AddListener (OnAdd);
					btnFunctionUp.GetComponentInChildren<Text> ().text = "Add";
				} else if (value.RELATIONSHIP.Equals (GameSparkPlayerRatingOnlineInfo.RELATIONSHIP_FRIEND)) {
					// For a friend, the upper button only shows the Friend label and has no
					// listener; removal goes through the lower button.
					btnFunctionUp.gameObject.SetActive (true);
					btnFunctionUp.GetComponentInChildren<Text> ().text = "Friend";
					btnFunctionDown.gameObject.SetActive (true);
					btnFunctionDown.onClick.AddListener (OnRemove);
					Text txt = btnFunctionDown.GetComponentInChildren<Text> ();
					txt.text = "Remove";	
					txt.color = Color.red;
				} else {
					btnFunctionUp.gameObject.SetActive (false);
					btnFunctionDown.gameObject.SetActive (false);	
				}

			}

		}
	}

	public void ShowWithPlayerID (string playerId)
	{
		// Kept for OnAdd, OnRemove and ReloadData, which all act on this id.
		this._playerId = playerId;
		SimpleLoadingUIScript loading = SimpleLoadingUIScript.CreateInstance (transform.parent);
		loading.Show (null);
		GameSparkApiManager.Instance.GetPlayerRatingOnlineInfo (_playerId, (GameSparkPlayerRatingOnlineInfo obj) => {
			Show (null);
			info = obj;
			loading.Dismiss ();
		});
	}


	void OnAdd ()
	{
		GameSparkApiManager.Instance.AddFriend (_playerId, (bool obj) => {
			// A failed request leaves the panel as it is.
			if (obj) {
				ReloadData ();
			}
		});
	}

	void OnRemove ()
	{
		GameSparkApiManager.Instance.RemoveFriend (_playerId, (bool obj) => {
			if (obj) {
				ReloadData ();
			}
		});
	}

	/// <summary>
	/// Refetches without a loading overlay and passes the result to the info setter.
	/// </summary>
	void ReloadData ()
	{
		GameSparkApiManager.Instance.GetPlayerRatingOnlineInfo (_playerId, (GameSparkPlayerRatingOnlineInfo obj) => {
			info = obj;
		});
	}
}
