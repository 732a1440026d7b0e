/*
 * Table cell that shows one friend's avatar, name, rating, online status and cover when its friend
 * property is assigned, and forwards taps to an optional listener delegate.
 */
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class FriendListCell : TableViewCell
{
	public delegate void FriendListCellOnClickListener (FriendListCell cell);

	public FriendListCellOnClickListener listener;

	public SLImageView imgAvatar;
	public Image imgCover;
	public Text txtName;
	public Text txtRating;
	public Text txtStatus;

	GameSparkPlayerRatingInfo _friend;

	public GameSparkPlayerRatingInfo friend {
		get {
			return _friend;
		}
		set {
			// The backing field is set first because the lines below read the friend getter, which
			// must already return the new value.
			_friend = value;

			imgAvatar.CleanSprite ();
			imgAvatar.SetImageWithUploadId (friend.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
			txtName.text = value.DISPLAY_NAME;
			txtRating.text = "" + value.VALUE;

			if (value.isOnline) {
				txtStatus.color = Color.green;
				txtStatus.text = "Online";
			} else {
				txtStatus.color = Color.red;
				txtStatus.text = "Offline";
			}

			// Resources.Load returns null for a missing path, so an unknown cover falls back to
			// the default cover image.
			Sprite spr = Resources.Load<Sprite> (friend.DISPLAY_COVER);
			if (spr) {
				imgCover.sprite = spr;
				imgCover.color = Color.white;
			} else {
				imgCover.sprite = Resources.Load<Sprite> (GameConstants.COVER_DEFAULT_LOCAL_PATH);
				imgCover.color = Color.white;
			}
			imgCover.preserveAspect = true;
		}
	}

	public void OnClickCell ()
	{
		if (listener != null) {
			listener (this);
		}
	}
}
