/*
 * Profile popup showing the player's own rating info, a stats page and a friends table. While
 * enabled it subscribes to MyUserSingleton updates and GameSparkApiManager friend updates, and it
 * removes each subscription on disable. It serves as the TableView data source from the friendList
 * array. Buttons either raise named events through PopupListener, move the pager, or open search
 * and friend popups. Search results go to an error message, a single profile, or a result list,
 * depending on how many come back.
 */
using UnityEngine;
using UnityEngine.UI;
using Prinovio;

public class ProfileUIScript : BasePopupScript<object>, ITableViewDataSource
{
    public const string ProfileUIScriptEventOnStartSingleGame = "ProfileUIScriptEventOnStartGame";
    public const string ProfileUIScriptEventOnRankGame = "ProfileUIScriptEventOnRankGame";
    public const string ProfileUIScriptEventOnLeaderboard = "ProfileUIScriptEventOnLeaderboard";
    public const string ProfileUIScriptEventOnChanllengePlayer = "ProfileUIScriptEventOnChanllengePlayer";
    public const string ProfileUIScriptEventOnEditProfile = "ProfileUIScriptEventOnEditProfile";
    
    public SLImageView myAvatar;
    public Image myCover;
    public Text myDisplayName;
    public Text myUserId;
    public Text myRating;
    public Text myRank;
    public EmptyViewScript tableEmptyView;
    public FriendListCell friendListCellPrefab;
    public TableView tableView;
    /// <summary>
    /// Starts empty rather than null, so the table can count rows before the first friend list
    /// arrives.
    /// </summary>
    public GameSparkPlayerRatingInfo[] friendList = new GameSparkPlayerRatingInfo[0];
    public PlayerStatPopupUIScript playerStat;
    public PagingScript paging;

    public static ProfileUIScript CreateInstance(Transform parent)
    {
        GameObject uiObject = Instantiate(Resources.Load<GameObject>("Prefabs/ProfileUI"));
        uiObject.transform.SetParent(parent, false);

        return uiObject.GetComponent<ProfileUIScript>();
    }

    void Start()
    {
        // Set before ReloadFriendList, so the reload's ReloadData call queries this object.
        tableView.dataSource = this;

        Singleton<MyUserSingleton>.Instance.TriggerUpdate();
        // Draws whatever Info holds right now; the refresh requested above arrives later through
        // HandleOnMyUserUpdatedDelegate. SetMyData reads fields without a null check, so Info must
        // already be set.
        SetMyData(Singleton<MyUserSingleton>.Instance.Info);

        ReloadFriendList();        
        Singleton<MyUserSingleton>.Instance.TriggerUpdateStat();
    }

    void OnEnable()
    {
        // Each += here is matched by a -= in OnDisable, so a disabled or destroyed popup no longer
        // receives updates.
        MyUserSingleton.OnMyUserRatingInfoUpdatedListener += HandleOnMyUserUpdatedDelegate;
        MyUserSingleton.OnMyUserStatUpdatedListener += HandleOnMyUserStatListener;
        tableEmptyView.listener += HandleEmptyViewDelegate;
        Singleton<GameSparkApiManager>.Instance.OnFriendUpdateListener += HandleForceUpdateFriendListTrigger;
    }

    void OnDisable()
    {
        MyUserSingleton.OnMyUserRatingInfoUpdatedListener -= HandleOnMyUserUpdatedDelegate;
        MyUserSingleton.OnMyUserStatUpdatedListener -= HandleOnMyUserStatListener;
        tableEmptyView.listener -= HandleEmptyViewDelegate;
        Singleton<GameSparkApiManager>.Instance.OnFriendUpdateListener -= HandleForceUpdateFriendListTrigger;
    }

    void HandleOnMyUserUpdatedDelegate()
    {
        SetMyData(Singleton<MyUserSingleton>.Instance.Info);
    }

    void HandleOnMyUserStatListener()
    {
        playerStat.SetStat(Singleton<MyUserSingleton>.Instance.Stat);
    }

    void HandleEmptyViewDelegate(EmptyViewScript view, EmptyViewScript.EmptyViewScriptEvent eventSent)
    {
        // The empty-table view opens the same search popup as OnAddFriend. The event type passed
        // in is ignored.
        SearchPopupUIScript search = SearchPopupUIScript.CreateInstance(transform.parent,
            "Search",
            (text) =>
            {
                searchFriend(text);
            },
            null);
        search.Show();
    }

    void HandleForceUpdateFriendListTrigger()
    {
        ReloadFriendList();
    }

    public void OnStartSingleGame()
    {
        if (this.PopupListener != null)
        {
            this.PopupListener(this, ProfileUIScriptEventOnStartSingleGame, null);
        }
    }

    public void OnStartRankGame()
    {
        if (PopupListener != null)
        {
            PopupListener(this, ProfileUIScriptEventOnRankGame, null);
        }
    }

    public void OnLeaderboard()
    {
        if (PopupListener != null)
        {
            PopupListener(this, ProfileUIScriptEventOnLeaderboard, null);
        }
    }

    public void OnEditProfile()
    {
        if (PopupListener != null)
        {
            PopupListener(this, ProfileUIScriptEventOnEditProfile, null);
        }
    }

    public void OnStat()
    {
        // Moves the pager to page 1, the second child of its content.
        paging.AnimateToIndex(1);
    }

    public void OnFriendList()
    {
        // Unlike the search popups, this one is parented under the profile itself rather than its
        // parent.
        FriendListUIScript friendListUI = FriendListUIScript.CreateInstance(transform);
        friendListUI.Show();
    }

    public void OnAddFriend()
    {
        SearchPopupUIScript search = SearchPopupUIScript.CreateInstance(transform.parent,
            "Search",
            (text) =>
            {
                searchFriend(text);
            },
            null);
        search.Show();
    }

    private void ReloadFriendList()
    {
        Singleton<GameSparkApiManager>.Instance.GetFreindList((friends) =>
        {
            // Replaces the whole array, and ReloadData then queries row count and cells again.
            friendList = friends;
            tableView.ReloadData();
        });
    }

    private void searchFriend(string keyword)
    {
        Singleton<GameSparkApiManager>.Instance.SearchPlayer(keyword,
            (result) =>
            {
                // A null result is treated as a failed request, while an empty array means no
                // match.
                if (result == null)
                {
                    MessagePopupUIScript error = MessagePopupUIScript.CreateInstance(transform.parent, "Error", "Please try again.", null, null);
                    error.Show();

                }
                else if (result.Length <= 0)
                {
                    MessagePopupUIScript error = MessagePopupUIScript.CreateInstance(transform.parent, "No Result", "Please try again.", null, null);
                    error.Show();

                }
                else if (result.Length == 1)
                {
                    // With exactly one match, the search skips the list and opens that player's
                    // profile directly.
                    FriendProfilePanelScript profile = FriendProfilePanelScript.CreateInstance(transform.parent);
                    profile.ShowWithPlayerID(result[0].playerId);
                }
                else
                {
                    SearchPlayerResultListPopupUIScript resultListUI = SearchPlayerResultListPopupUIScript.CreateInstance(transform.parent, result);
                    resultListUI.Show();
                }
            });
    }

    #region TABLEVIEW
    public int GetNumberOfRowsForTableView(TableView tableView)
    {
        int numberOfRows = friendList.Length;


        // Called on every reload, so the empty view is shown exactly when the table has zero rows.
        tableEmptyView.gameObject.SetActive(numberOfRows <= 0);

        return numberOfRows;
    }

    public float GetHeightForRowInTableView(TableView tableView, int row)
    {
        // Every row uses the prefab's height.
        return (friendListCellPrefab.transform as RectTransform).rect.height;
    }

    public TableViewCell GetCellForRowInTableView(TableView tableView, int row)
    {
        // Reuses a pooled cell when TableView has one; otherwise a fresh copy of the prefab is
        // made and activated.
        FriendListCell friendCell = tableView.GetReusableCell(friendListCellPrefab.reuseIdentifier) as FriendListCell;
        if (friendCell == null)
        {
            friendCell = GameObject.Instantiate(friendListCellPrefab);
            friendCell.gameObject.SetActive(true);
        }
        friendCell.friend = friendList[row];
        return friendCell;
    }
    #endregion

    // Private
    void SetMyData(GameSparkPlayerRatingInfo ratingInfo)
    {
        //Set Bio
        if (ratingInfo.DISPLAY_NAME == null || ratingInfo.DISPLAY_NAME.Length <= 0)
        {
            // Falls back to userName when DISPLAY_NAME is null or empty.
            myDisplayName.text = ratingInfo.userName;
        }
        else
        {
            myDisplayName.text = ratingInfo.DISPLAY_NAME;
        }
        myUserId.text = ratingInfo.playerId;
        myRating.text = string.Empty + ratingInfo.VALUE;
        myRank.text = "#" + ratingInfo.rank;

        //Set Avartar & Cover
        myAvatar.SetImageWithUploadId(ratingInfo.DISPLAY_AVATAR_UPLOAD_ID, GameConstants.AVATAR_DEFAULT_LOCAL_PATH);

        // DISPLAY_COVER is used as a Resources path. If nothing loads, the default cover sprite is
        // used instead.
        Sprite coverSprite = Resources.Load<Sprite>(ratingInfo.DISPLAY_COVER);
        if (coverSprite)
        {
            myCover.sprite = coverSprite;
            // Both branches set the tint to white, so the sprite shows in its own colours.
            myCover.color = Color.white;
        }
        else
        {
            myCover.sprite = Resources.Load<Sprite>(GameConstants.COVER_DEFAULT_LOCAL_PATH);
            myCover.color = Color.white;
        }
    }
}
