/*
 * A table row for one cover choice. Assigning coverAchivement loads its sprite from Resources and
 * shows the locked or selected overlay from its state, and a click passes the cell itself to
 * listener.
 */
using UnityEngine;
using Prinovio;
using UnityEngine.UI;

public class CoverSelectionCellScript : TableViewCell {

	public delegate void CoverSelectionCellScriptListener(CoverSelectionCellScript cell);
	public CoverSelectionCellScriptListener listener;
	public GameObject lockedUI;

	public GameObject selectedUI;

	public Image image;

	private CoverAchivment _coverAchivement;
	public CoverAchivment coverAchivement {
		get { return _coverAchivement; }
		set {
			_coverAchivement = value;
			// Assigning null keeps the previous sprite and overlays.
			if (_coverAchivement == null)
				return;
			
			
			image.sprite = Resources.Load<Sprite> (_coverAchivement.COVER_URL);
			lockedUI.SetActive(_coverAchivement.state == CoverAchivment.CoverUnlockState.LOCKED);
			selectedUI.SetActive(_coverAchivement.state == CoverAchivment.CoverUnlockState.SELECTED);
		}
	}

	public void OnClick () {
		if (listener != null)
			listener (this);
	}
}
