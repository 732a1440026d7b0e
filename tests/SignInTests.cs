/*
 * Drives the game through text commands such as press, type and wait, and checks the screen text
 * that Run returns. It covers guest sign-in with its name popup, Facebook sign-in and its cancel,
 * the profile's stats page, sign-ins that end in the error popup, and account calls made directly
 * on the API and user singletons. Several tests call host.Start() partway through to relaunch, so
 * a name, flag or stored file set before that call is what the next launch sees.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Facebook.Unity;
using GameSparks.Api.Responses;
using UnityEngine;
using Xunit;

// Sign-in (guest, Facebook, e-mail), the profile and its stats page, and the account calls that no
// screen makes.
public class SignInTests : GameTest
{
	/// <summary>
	/// Screen path of the name popup's confirm button. Its presence in a dump shows that the game
	/// is still asking for a name.
	/// </summary>
	const string NamePopup = "Canvas/SetUserNamePopupUI(Clone)/OnConfirm [button]";

	[Fact]
	public void AGuestNamesThemselfOnceAndReturnsStraightToTheProfile()
	{
		// Pressing confirm before any name is typed leaves the popup on screen.
		Assert.Contains(NamePopup, Run("press MenuSceneScript.OnDirectPlay", "press SetUserNamePopupUIScript.OnConfirm"));

		string profile = Run("type SetUserNamePopupUIScript.ifName Alice", "press SetUserNamePopupUIScript.OnConfirm");
		Assert.Contains(Screens.Profile + "myDisplayName: Alice", profile);
		// The user id is matched only by shape, 24 lowercase hex characters, because the test does
		// not fix its value.
		Assert.Matches(Regex.Escape(Screens.Profile) + "myUserId: [0-9a-f]{24}", profile);
		Assert.Contains(Screens.Profile + "myRating: 1000", profile);
		Assert.Contains(Screens.Profile + "myRank: #1", profile);
		// No menu element may remain once the profile shows.
		Assert.DoesNotContain("Canvas/MenuUI/", profile);

		// Relaunching checks that the name persists: a second direct play goes straight to the
		// profile with no name popup.
		host.Start();
		string again = Run("press MenuSceneScript.OnDirectPlay");
		Assert.Contains(Screens.Profile + "myDisplayName: Alice", again);
		Assert.DoesNotContain(NamePopup, again);
	}

	[Fact]
	public void AFacebookUserSignsInUnderTheirNameAndACancelLeavesTheMenu()
	{
		// The environment variable sets the name that the Facebook sign-in returns, and that name
		// then shows on the profile.
		Environment.SetEnvironmentVariable("DARTS_FACEBOOK_USER", "Carol");
		Device("phone-2");
		host.Start();
		Assert.Contains(Screens.Profile + "myDisplayName: Carol", Run("press MenuSceneScript.OnFacebookLogin"));

		// With the variable cleared, the login acts as a cancel. The menu stays with its Facebook
		// button, and the log records the cancellation.
		Environment.SetEnvironmentVariable("DARTS_FACEBOOK_USER", null);
		host.Start();
		string menu = Run("press MenuSceneScript.OnFacebookLogin");
		Assert.DoesNotContain(Screens.Profile, menu);
		Assert.Contains("Canvas/MenuUI/OnFacebookLogin [button]", menu);
		Assert.Contains("User cancelled login", Log);
	}

	[Fact]
	public void TheStatsPageShowsEveryTitleWithItsValue()
	{
		this.SignInAsGuest("Alice");
		string stats = Run("press ProfileUIScript.OnStat");

		// Opening the stats moves the profile's pager to its second and last page.
		Assert.Contains(Screens.Profile + "paging [page 2 of 2]", stats);
		string stat = Regex.Escape(Screens.Profile + "paging/content/StatPage/playerStat/");
		// Titles are matched anywhere in the dump, while three values are pinned by path. A new
		// guest has 0 wins, and last online and max duration are checked by format only.
		foreach (string title in new[] { "Win", "Lost", "Drawn", "PPR(Point per round)", "PPG(Point per game)", "Straight", "Flush", "Master Out", "Triple Out", "Double Out" })
			Assert.Contains("/title: " + title, stats);
		Assert.Matches(stat + "statWin/value: 0", stats);
		Assert.Matches(stat + @"statLastOnline/value: \d{4}-\d\d-\d\d \d\d:\d\d", stats);
		Assert.Matches(stat + @"statMaxDuration/value: \d\d:\d\d:\d\d", stats);

		// A local time is turned into Unix milliseconds and pushed into the live stat popup. The
		// value shown back in local time as year-month-day hour:minute proves that LAST_ONLINE is
		// read as milliseconds.
		long afternoon = new DateTimeOffset(new DateTime(2026, 12, 14, 15, 30, 0, DateTimeKind.Local)).ToUnixTimeMilliseconds();
		Live<PlayerStatPopupUIScript>()[0].SetStat(new GameSparkPlayerStat { LAST_ONLINE = afternoon });
		Assert.Matches(stat + "statLastOnline/value: 2026-12-14 15:30", host.Screen());
	}

	[Fact]
	public void AFailedSignInShowsTheMessagePopup()
	{
		// A direct play that is never named leaves an unnamed guest. After the relaunch the same
		// play fails to fetch the rating and shows the error popup instead of the profile.
		Run("press MenuSceneScript.OnDirectPlay");
		host.Start();
		string unnamed = Run("press MenuSceneScript.OnDirectPlay");
		Assert.Contains("Canvas/MessagePopupUI(Clone)/title: Error", unnamed);
		Assert.Contains("Canvas/MessagePopupUI(Clone)/content: Error: get my rating failed.", unnamed);
		Assert.DoesNotContain(Screens.Profile, unnamed);

		// Overwriting the stored players file with text that is not JSON makes sign-in fail. The
		// error popup appears and no name prompt does.
		File.WriteAllText(Path.Combine(folder, "server", "players.json"), "not json");
		host.Start();
		string failed = Run("press MenuSceneScript.OnDirectPlay");
		Assert.Contains("Canvas/MessagePopupUI(Clone)/title: Error", failed);
		Assert.DoesNotContain(NamePopup, failed);
	}

	[Fact]
	public void TheAccountCallsThatNoScreenMakesReachTheBackendAndBack()
	{
		// These calls are made directly on the singletons. Each check is preceded by a short wait
		// so that the answer from the backend has arrived.
		this.SignInAsGuest("Alice");
		GameSparkApiManager api = GameSparkApiManager.Instance;
		MyUserSingleton me = MyUserSingleton.Instance;

		// Registration stores the password in player prefs. A second registration with the same
		// e-mail leaves the stored password unchanged.
		api.RegisterByEmail("Dave", "dave@example.com", "secret");
		Run("wait 0.1");
		Assert.Equal("secret", PlayerPrefs.GetString(UserLogin.kPLAYER_PREFS_USER_PASSWORD));
		api.RegisterByEmail("Eve", "dave@example.com", "other");
		Run("wait 0.1");
		Assert.Equal("secret", PlayerPrefs.GetString(UserLogin.kPLAYER_PREFS_USER_PASSWORD));

		// The changed display name shows on the next details fetch. Registering a new e-mail and
		// then calling Authenticate switches the account, so the later details report the new
		// name.
		api.ChangeAccountDetails(displayname: "David");
		api.DeviceAuthentication(signedIn => { }, failed => { });
		api.Authenticate();
		AccountDetailsResponse details = null;
		api.GetAccountDetails(response => details = response);
		Run("wait 0.1");
		Assert.Equal("David", details.DisplayName);
		api.RegisterByEmail("Frank", "frank@example.com", "other");
		Run("wait 0.1");
		api.Authenticate();
		api.GetAccountDetails(response => details = response);
		Run("wait 0.1");
		Assert.Equal("Frank", details.DisplayName);

		// The two triggers together raise the rating event exactly once. The cached info and stats
		// still hold the guest's name and no wins.
		int updates = 0;
		MyUserSingleton.OnMyUserRatingInfoUpdatedListener += () => updates++;
		me.TriggerUpdate();
		me.TriggerUpdateStat();
		Run("wait 0.1");
		Assert.Equal(1, updates);
		Assert.Equal("Alice", me.Info.DISPLAY_NAME);
		Assert.Equal(0, me.Stat.WON_COUNT);
		// Logout clears the cached info.
		me.Logout();
		Assert.Null(me.Info);

		// The authenticated flag starts false. Once it is set, a relaunch no longer shows the
		// direct-play button.
		Assert.False(GameSparkApiManager.AuthenticatedBefore());
		GameSparkApiManager.SetAuthentificated(true);
		Assert.True(GameSparkApiManager.AuthenticatedBefore());
		host.Start();
		Assert.DoesNotContain("Canvas/MenuUI/OnDirectPlay", host.Screen());
	}
}
