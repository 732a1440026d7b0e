/*
 * Shows player search results in a popup table. The static factory loads and parents the prefab
 * and hands it the result array; Start then makes this script the table's data source and reloads
 * it, so the data has to be set before the first frame. The table pulls the row count, row height
 * and cells from the methods below, and tapping a cell opens a profile panel for that player next
 * to this popup.
 */
using Prinovio;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class SearchPlayerResultListPopupUIScript : BasePopupScript<bool>, ITableViewDataSource
{
    public Text txtTitle;

    public TableView tableView;

    public FriendListCell friendListCellPrefab;

    /// <summary>
    /// Null until CreateInstance sets it; a null array gives zero rows.
    /// </summary>
    private GameSparkPlayerRatingInfo[] data = null;

    public static SearchPlayerResultListPopupUIScript CreateInstance(Transform parent, GameSparkPlayerRatingInfo[] data)
    {
        GameObject go = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Prefabs/SearchPlayerResultListPopupUI"));
        go.transform.SetParent(parent,false);
        SearchPlayerResultListPopupUIScript script = go.GetComponent<SearchPlayerResultListPopupUIScript>();

        script.data = data;

        return script;
    }

    void Start()
    {
        txtTitle.text = LocalizationManager.instance.GetLocalizedValue("PLAYERS");
        tableView.dataSource = this;
        tableView.ReloadData();
    }

    #region TableView

    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        if (data != null)
        {
            return data.Length;
        }
        return 0;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        return (friendListCellPrefab.transform as RectTransform).rect.height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        FriendListCell cell = tableView.GetReusableCell(friendListCellPrefab.reuseIdentifier) as FriendListCell;
        if (cell == null)
        {
            cell = GameObject.Instantiate(friendListCellPrefab);
            // The click handler is added only when a cell is first created, so a reused cell keeps
            // a single subscription.
            cell.listener += HandleFriendListCellOnClickListener;
        }

        cell.friend = data[row];

        return cell;
    }
    #endregion

    private void HandleFriendListCellOnClickListener(FriendListCell cell)
    {
        FriendProfilePanelScript popup = FriendProfilePanelScript.CreateInstance(this.transform.parent);
        popup.ShowWithPlayerID(cell.friend.playerId);
    }
}
