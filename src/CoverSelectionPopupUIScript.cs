/*
 * Popup that lists eleven cover images in a TableView and saves the chosen one to the player's
 * profile. Start builds the data array and binds the table, which calls back here for row count,
 * row height and cells. A cell click goes to HandleCoverSelectionCellScriptListener, which moves
 * the SELECTED state and reloads the table. OnConfirm sends the chosen cover path to
 * GameSparkApiManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Core;
using Prinovio;

public class CoverSelectionPopupUIScript : BasePopupScript<bool> , Prinovio.ITableViewDataSource {

	public CoverAchivment[] data;
	/// <summary>
	/// Index in data of the selected cover; it is 0 until a cell is clicked.
	/// </summary>
	private int _selectedIndex = 0;

	public Prinovio.TableView tableView;
	public CoverSelectionCellScript cellPrefab;

	public Text txtTitle;
	public Text txtConfirm;


	public static CoverSelectionPopupUIScript CreateInstance(Transform parent)
	{
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/CoverSelectionPopupUI"));
		obj.transform.SetParent (parent,false);
		return obj.GetComponent<CoverSelectionPopupUIScript> ();
	}

	// Use this for initialization
	void Start () {

		data = new CoverAchivment[11];
		for (int i = 1 ; i <= 11 ; i ++) {
			CoverAchivment obj = new CoverAchivment ();
			// "D2" zero-pads the number, e.g. i = 3 gives "Images/cover_03", the Resources path
			// the cell loads.
			obj.COVER_URL = "Images/cover_" + i.ToString ("D2");


			data [i - 1] = obj;
		}

		tableView.dataSource = this;
		tableView.ReloadData ();
		txtTitle.text = LocalizationManager.instance.GetLocalizedValue ("COVER");
		txtConfirm.text = LocalizationManager.instance.GetLocalizedValue ("CONFIRM");
	}

	public void OnConfirm() {
		SimpleLoadingUIScript loadingUI = SimpleLoadingUIScript.CreateInstance (transform.parent);
		loadingUI.Show ();
		Dictionary<string,object> updateInfo = new Dictionary<string,object>();
		updateInfo.Add (GameSparkApiManager.kGAMESPARK_DISPLAY_COVER, data [_selectedIndex].COVER_URL);
		// The popup closes whether or not the update worked; a null result leaves the stored user
		// info unchanged.
		Singleton<GameSparkApiManager>.Instance.UpdatePlayerRatingInfo(updateInfo,
			(GameSparkPlayerRatingInfo obj) => {
				loadingUI.Dismiss ();
				if (obj != null) {
					Singleton<MyUserSingleton> .Instance.Info = obj;
				}
				Dismiss ();
			});
	}

	// ITableViewDataSource
	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		if (data != null)
			return data.Length;
		return 0;
	}

	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		// Every row takes the prefab's height.
		RectTransform rect = cellPrefab.transform as RectTransform;
		return rect.rect.height;
	}

	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		CoverSelectionCellScript cell = tableView.GetReusableCell (cellPrefab.reuseIdentifier) as CoverSelectionCellScript;
		if (cell == null) {
			cell = GameObject.Instantiate (cellPrefab);
			// The handler is attached only to newly created cells, so a reused cell is not
			// subscribed twice.
			cell.listener += HandleCoverSelectionCellScriptListener;
		}
		cell.coverAchivement = data [row];
		return cell;
	}

	void HandleCoverSelectionCellScriptListener(CoverSelectionCellScript cell)
	{
		// If the clicked cell's cover is not in data, the selection falls back to index 0.
		int selectedIndex = 0;
		for(int i=0;i<data.Length;i++) {
			if (data [i] == cell.coverAchivement) {
				selectedIndex = i;
				break;
			}
		}

		// The old selection is cleared before the new one is marked, so one cover is SELECTED at a
		// time; clicking the selected cover again leaves it SELECTED because the second assignment
		// wins.
		data [_selectedIndex].state = CoverAchivment.CoverUnlockState.UNLOCKED;
		data [selectedIndex].state = CoverAchivment.CoverUnlockState.SELECTED;
		_selectedIndex = selectedIndex;
		tableView.ReloadData ();
	}


}
