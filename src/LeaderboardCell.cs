/*
 * Displays one leaderboard row. Assigning RatingInfo fills rank, name and points and requests the
 * avatar by upload id, with a local default. OnEnable repeats that request when a cell with
 * existing info is re-enabled. SetColor tints the background.
 */
using UnityEngine;
using Prinovio;
using UnityEngine.UI;

public class LeaderboardCell : TableViewCell {

	public Text lbRank;
	public Text lbName;
	public Text lbPoint;

	public Image imgTheme;
	public SLImageView imgAvatar;

	GameSparkPlayerRatingInfo _ratingInfo = null;

	public GameSparkPlayerRatingInfo RatingInfo {
		get {
			return this._ratingInfo;
		}
		set {
			this._ratingInfo = value;

			// Rank 3 with VALUE 1250 shows "#3" and "1250". A null value throws here, because the
			// labels read from it.
			lbRank.text = "#" + _ratingInfo.rank;
			lbName.text = _ratingInfo.DISPLAY_NAME;
			lbPoint.text = "" + _ratingInfo.VALUE;

			imgAvatar.SetImageWithUploadId(_ratingInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
		}
	}

	void OnEnable() {
		if (_ratingInfo != null) {
			imgAvatar.SetImageWithUploadId(_ratingInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);
		}
	}

	public enum ColorType {
		Color_RED = 0,
		Color_BLUE,
		Color_SELF,
	}

	/// <summary>
	/// Half-transparent tints. Color_SELF and any unlisted value fall through to opaque white.
	/// </summary>
	private static Color red = new Color(1.0f, 24.0f / 255.0f, 0.0f, 0.5f);
	private static Color blue = new Color(0.0f, 24.0f / 255.0f, 1.0f, 0.5f);

	public void SetColor(ColorType type) {
		switch(type) {
		case ColorType.Color_RED:
			imgTheme.color = red;
			break;
		case ColorType.Color_BLUE:
			imgTheme.color = blue;
			break;
		case ColorType.Color_SELF:
		default :
			imgTheme.color = Color.white;
			break;
		}
	}

}
