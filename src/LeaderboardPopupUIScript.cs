/*
 * Shows the leaderboard in a popup table. CreateInstance instantiates the prefab under a parent.
 * Start sets this script as the table's data source and fetches the leaderboard behind a loading
 * overlay. The data source methods serve rows from the fetched array; on failure the overlay
 * closes and the table stays at zero rows.
 */
using UnityEngine;

using GameSparksApiResponses = GameSparks.Api.Responses;
using Prinovio;

public class LeaderboardPopupUIScript : BasePopupScript<bool>, ITableViewDataSource {

	public TableView tableView;
	public LeaderboardCell leaderboardCellPrefab;

	public static LeaderboardPopupUIScript CreateInstance(Transform parent) {
		GameObject infoPopupUIGo = GameObject.Instantiate(Resources.Load("Prefabs/LeaderboardPopupUI") as GameObject);
		// Passing false keeps the prefab's local layout instead of preserving its world position
		// under the new parent.
		infoPopupUIGo.transform.SetParent(parent, false);

		return infoPopupUIGo.GetComponent<LeaderboardPopupUIScript>();
	}

	GameSparkPlayerRatingInfo[] data;

	// Use this for initialization
	void Start () {
		tableView.dataSource = this;

		SimpleLoadingUIScript loading = SimpleLoadingUIScript.CreateInstance(this.transform.parent);
		loading.Show ();

		Singleton<GameSparkApiManager>.Instance.GetLeaderboard((GameSparkPlayerRatingInfo[] success) => {
			data = success;
			tableView.ReloadData();
			loading.Dismiss();
		}, (string fail) => {
			loading.Dismiss();
		});
	}

	public int GetNumberOfRowsForTableView(TableView tableView)
	{
		if (data != null) { 
			return data.Length;
		}
		return 0;	
	}
	
	/// <summary>
	/// Every row takes the prefab's height, so all rows are the same height.
	/// </summary>
	public float GetHeightForRowInTableView(TableView tableView, int row)
	{
		return (leaderboardCellPrefab.transform as RectTransform).rect.height;
	}
	
	public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
	{
		LeaderboardCell cell = tableView.GetReusableCell(leaderboardCellPrefab.reuseIdentifier) as LeaderboardCell;
		if (cell == null)
		{
			cell = Instantiate(leaderboardCellPrefab);
		}

		// Rows alternate starting with red: row 0 red, row 1 blue, row 2 red.
		if (row % 2 == 1) {
			cell.SetColor(LeaderboardCell.ColorType.Color_BLUE);
		}
		else {
			cell.SetColor(LeaderboardCell.ColorType.Color_RED);
		}

		cell.RatingInfo = data[row];

		return cell;
	}
}
