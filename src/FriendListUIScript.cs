/*
 * Popup that lists the player's friends in a table view. Start makes it the data source, shows a
 * loading overlay and requests the list. The callback stores the array, reloads the table and
 * hides the overlay. Tapping a cell opens a friend profile panel on the same parent.
 */
using UnityEngine;
using Prinovio;
using UnityEngine.UI;

public class FriendListUIScript : BasePopupScript<bool>, ITableViewDataSource
{
	public Text txtTitle;
	public TableView tableView;
	public FriendListCell friendListCellPrefab;

	GameSparkPlayerRatingInfo[] data;

	public static FriendListUIScript CreateInstance (Transform parent)
	{		
		GameObject obj = Instantiate (Resources.Load<GameObject> ("Prefabs/FriendListPopupUI"));
		obj.transform.SetParent (parent, false);
		return obj.GetComponent<FriendListUIScript> ();
	}

	void Start ()
	{
		txtTitle.text = LocalizationManager.instance.GetLocalizedValue ("FRIENDS");

		tableView.dataSource = this;
		SimpleLoadingUIScript loading = SimpleLoadingUIScript.CreateInstance (transform.parent);
		loading.Show (null);
		GameSparkApiManager.Instance.GetFreindList ((GameSparkPlayerRatingInfo[] obj) => {

			data = obj;
			Debug.Log ("" + data);
			tableView.ReloadData ();
			loading.Dismiss ();

		});
	}

	#region ITableViewDataSource implementation

	public int GetNumberOfRowsForTableView (TableView tableView)
	{
		// Until the request returns, data is null and the table shows no rows.
		if (data != null) {
			return data.Length;
		}
		return 0;
	}

	public float GetHeightForRowInTableView (TableView tableView, int row)
	{
		// Every row takes the prefab's height, so all rows are equal.
		RectTransform rt = friendListCellPrefab.transform as RectTransform;
		return rt.rect.height;
	}

	public TableViewCell GetCellForRowInTableView (TableView tableView, int row)
	{
		FriendListCell cell = tableView.GetReusableCell (friendListCellPrefab.reuseIdentifier) as FriendListCell;
		// The click handler is attached only when a cell is created, so reused cells keep exactly
		// one subscription.
		if (cell == null) {
			cell = GameObject.Instantiate (friendListCellPrefab);
			cell.listener += HandleFriendListCellOnClickListener;
		}
		cell.friend = data [row];
		return cell;
	}

	#endregion

	void HandleFriendListCellOnClickListener (FriendListCell cell)
	{
		FriendProfilePanelScript panel = FriendProfilePanelScript.CreateInstance (this.transform.parent);
		panel.ShowWithPlayerID (cell.friend.playerId);
	}
}
