/*
 * Drives the profile screens through the host's typed commands (press, type, click, photo, wait)
 * and asserts on the screen text that comes back. Each line of that text is an object's path
 * followed by its texts and images, and an image is written as its name and size, such as
 * <cover_04 64x24>. Other players come from OtherPlayer, which signs in on a second phone against
 * the same server folder. Failures are forced by overwriting the server's players.json with text
 * that is not JSON; the tests then look for the error on the screen or in Log.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The profile's screens: edit profile with cover and avatar, the leaderboard, and friends.
public class ProfileTests : GameTest
{
	/// <summary>
	/// Path prefix of the friend profile panel's lines on the screen.
	/// </summary>
	const string Panel = "FriendProfileUIPanel(Clone)/";

	/// <summary>
	/// The text is escaped, so its brackets and dots match literally, and matches do not overlap.
	/// </summary>
	static int Count(string screen, string text) { return Regex.Matches(screen, Regex.Escape(text)).Count; }

	[Fact]
	public void EditingTheProfileChangesTheNameTheCoverAndTheAvatar()
	{
		this.SignInAsGuest("Alice");
		// The new name shows at once on the profile behind the edit screen.
		Assert.Contains(Screens.Profile + "myDisplayName: Alicia", Run("press ProfileUIScript.OnEditProfile", "type EditProfileUIScript.ifName Alicia", "press EditProfileUIScript.OnConfirm"));

		// CoverSelectionCellScript[3] is the cell showing cover_04; choosing it marks that cell,
		// and only that one, Selected.
		string covers = Run("press ProfileUIScript.OnEditProfile", "press EditProfileUIScript.OnEditCover", "press CoverSelectionCellScript[3].OnClick");
		Assert.Equal(1, Count(covers, "selectedUI/Text: Selected"));
		Assert.Contains("CoverSelectionCellScript(Clone): image <cover_04 64x24> | selectedUI/Text: Selected", covers);
		// Confirming puts the chosen cover on both the edit screen and the profile.
		string saved = Run("press CoverSelectionPopupUIScript.OnConfirm");
		Assert.Contains("Canvas/EditProfileUI(Clone)/imgCover <cover_04 64x24>", saved);
		Assert.Contains(Screens.Profile + "myCover <cover_04 64x24>", saved);

		// The upload names the avatar by a new upload id, shows it at the picture's 40 by 30 on
		// both screens, and stores it as that id's .png in the device's data folder.
		string uploaded = Run("photo " + Picture(40, 30));
		string uploadId = MyUserSingleton.Instance.Info.DISPLAY_AVATAR_UPLOAD_ID;
		Assert.Contains("Canvas/EditProfileUI(Clone)/imgProfile <" + uploadId + " 40x30>", uploaded);
		Assert.Contains(Screens.Profile + "myAvatar <" + uploadId + " 40x30>", uploaded);
		Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, uploadId + ".png")));

		// After a restart the avatar comes back at 40 by 30, now shown under the name picture.
		host.Start();
		Assert.Contains(Screens.Profile + "myAvatar <picture 40x30>", Run("press MenuSceneScript.OnDirectPlay"));
	}

	[Fact]
	public void AFailedUploadLeavesTheAvatarAndAnUnknownCoverFallsBackToTheDefault()
	{
		this.SignInAsGuest("Alice");
		// cover_99 is not a known cover, so the profile shows cover_01.
		GameSparkApiManager.Instance.UpdatePlayerRatingInfo(new Dictionary<string, object> { { "DISPLAY_COVER", "Images/cover_99" } }, info => MyUserSingleton.Instance.Info = info);
		Assert.Contains(Screens.Profile + "myCover <cover_01 64x24>", Run("wait 0.1"));

		Run("press ProfileUIScript.OnEditProfile");
		// Spoils the server's player store so the upload fails: the error reaches Log, the edit
		// screen keeps the guest icon and no upload id is stored.
		File.WriteAllText(Path.Combine(folder, "server", "players.json"), "not json");
		string screen = Run("photo " + Picture(40, 30));
		Assert.Contains("UpdateImageProfile failed", Log);
		Assert.Contains("Canvas/EditProfileUI(Clone)/imgProfile <icon_guest 32x32>", screen);
		Assert.Null(MyUserSingleton.Instance.Info.DISPLAY_AVATAR_UPLOAD_ID);
	}

	[Fact]
	public void TheLeaderboardListsEveryPlayerBestRatingFirst()
	{
		// Bob signs in first on phone-2 and keeps the 1000 rating his row shows; Alice is then
		// given 1200.
		OtherPlayer("phone-2", "Bob");
		this.SignInAsGuest("Alice");
		GameSparkApiManager.Instance.UpdatePlayerRatingInfo(new Dictionary<string, object> { { "VALUE", 1200 } }, info => { });
		string board = Run("press ProfileUIScript.OnLeaderboard");

		// Only the leaderboard cells, whose order is the ranking.
		string[] rows = board.Split('\n').Where(l => l.Contains("LeaderboardCell(Clone): ")).ToArray();
		Assert.Equal(2, rows.Length);
		Assert.Contains("lbRank: #1 | lbName: Alice | lbPoint: 1200", rows[0]);
		Assert.Contains("lbRank: #2 | lbName: Bob | lbPoint: 1000", rows[1]);
	}

	[Fact]
	public void APlayerIsFoundAddedAsFriendAndRemoved()
	{
		OtherPlayer("phone-2", "Bob");
		this.SignInAsGuest("Alice");
		// Searching an exact name opens that player's panel with Add and no second button.
		string panel = Run("press ProfileUIScript.OnAddFriend", "type SearchPopupUIScript.inputField Bob", "press SearchPopupUIScript.OnPositive");
		Assert.Contains(Panel + "txtName: Bob", panel);
		Assert.Contains(Panel + "btnFunctionUp [button] Add", panel);
		Assert.DoesNotContain("btnFunctionDown", panel);

		// Adding turns the buttons into Friend and Remove and puts Bob, online at 1000, into the
		// profile's friend table.
		string friends = Run("click btnFunctionUp");
		Assert.Contains(Panel + "btnFunctionUp [button] Friend", friends);
		Assert.Contains(Panel + "btnFunctionDown [button] Remove", friends);
		Assert.Contains(Screens.Profile + "tableView/content/FriendListCell(Clone): imgAvatar <icon_guest 32x32> | imgCover <cover_01 64x24> | txtName: Bob | txtRating: 1000 | txtStatus: Online", friends);
		Assert.DoesNotContain("No friends yet", friends);

		// The same friend shows in the friend list popup.
		string list = Run("press FriendProfilePanelScript.Dismiss", "press ProfileUIScript.OnFriendList");
		Assert.Contains(Screens.Profile + "FriendListPopupUI(Clone)/tableView/content/FriendListCell(Clone): imgAvatar <icon_guest 32x32> | imgCover <cover_01 64x24> | txtName: Bob", list);

		// Opening him from the list and removing him brings back Add and the empty table's
		// message.
		string removed = Run("press FriendListCell[1].OnClickCell", "click btnFunctionDown");
		Assert.Contains(Panel + "btnFunctionUp [button] Add", removed);
		Assert.Contains(Screens.Profile + "tableEmptyView/Text: No friends yet", removed);
	}

	[Fact]
	public void ASearchShowsNoResultOneProfileOrAListToPickFrom()
	{
		OtherPlayer("phone-2", "Bob");
		this.SignInAsGuest("Alice");
		string search = "press ProfileUIScript.OnAddFriend";

		// A name no player has gives a No Result message.
		Assert.Contains("Canvas/MessagePopupUI(Clone)/title: No Result", Run(search, "type SearchPopupUIScript.inputField zzz", "press SearchPopupUIScript.OnPositive"));

		// An empty search lists both players, Alice herself included.
		string list = Run("press MessagePopupUIScript.OnPositive", search, "type SearchPopupUIScript.inputField", "press SearchPopupUIScript.OnPositive");
		Assert.Equal(2, Count(list, "Canvas/SearchPlayerResultListPopupUI(Clone)/tableView/content/FriendListCell(Clone): "));
		string self = Run("press FriendListCell[1].OnClickCell");
		Assert.Contains(Panel + "txtName: Alice", self);
		// A player's own panel has no friend buttons.
		Assert.DoesNotContain(Panel + "btnFunction", self);

		// With the server's store spoilt, the search shows an Error message.
		File.WriteAllText(Path.Combine(folder, "server", "players.json"), "not json");
		Assert.Contains("Canvas/MessagePopupUI(Clone)/title: Error", Run("press FriendProfilePanelScript.Dismiss", search, "type SearchPopupUIScript.inputField Bob", "press SearchPopupUIScript.OnPositive"));
	}
}
