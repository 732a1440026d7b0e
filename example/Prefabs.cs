/*
 * Supplies a builder for each prefab path the game's scripts load, all registered with the engine
 * by Register. Most builders make the script's root through Build.Prefab, which fills unassigned
 * references with child objects, then add what Fill cannot make: buttons wired to the script's
 * methods, labels, pages, and moved or hidden children. Animated popups get an Animator clip
 * length and the event sent at the clip's end. The board, fish, touch effect and particle builders
 * assemble sprites, colliders and render orders by hand. Host calls Register in its constructor,
 * before Start loads any scene.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// Every Prefabs/... path the scripts load, as the game's assets would hold them: popups with
	/// their buttons wired to their methods, the animated ones with the clip end event their script
	/// waits for, and the board, fish and particle prefabs.
	public static class Prefabs
	{
		/// <summary>
		/// Each path must match the string a script loads, and each builder constructs its objects
		/// anew whenever it is called.
		/// </summary>
		public static void Register()
		{
			Engine.RegisterPrefab("Prefabs/ProfileUI", ProfileUI);
			Engine.RegisterPrefab("Prefabs/SimpleLoadingUI", () => WithLabel(Build.Prefab<SimpleLoadingUIScript>("SimpleLoadingUI"), "Loading..."));
			Engine.RegisterPrefab("Prefabs/SetUserNamePopupUI", () => WithButtons(Build.Prefab<SetUserNamePopupUIScript>("SetUserNamePopupUI"), "OnConfirm"));
			Engine.RegisterPrefab("Prefabs/MessagePopupUI", () => WithButtons(Build.Prefab<MessagePopupUIScript>("MessagePopupUI"), "OnPositive", "OnNagative"));
			Engine.RegisterPrefab("Prefabs/LeaderboardPopupUI", () => WithButtons(Build.Prefab<LeaderboardPopupUIScript>("LeaderboardPopupUI"), "Dismiss"));
			Engine.RegisterPrefab("Prefabs/EditProfileUI", () => WithButtons(Build.Prefab<EditProfileUIScript>("EditProfileUI"), "OnEditCover", "OnEditProfileIcon", "OnConnectToFacebook", "OnConfirm", "OnClose"));
			Engine.RegisterPrefab("Prefabs/CoverSelectionPopupUI", CoverSelectionPopupUI);
			Engine.RegisterPrefab("Prefabs/FriendListPopupUI", () => FriendCells<FriendListUIScript>(WithButtons(Build.Prefab<FriendListUIScript>("FriendListPopupUI"), "Dismiss"), p => p.friendListCellPrefab));
			Engine.RegisterPrefab("Prefabs/FriendProfileUIPanel", () => WithButtons(Build.Prefab<FriendProfilePanelScript>("FriendProfileUIPanel", active: false), "Dismiss"));
			Engine.RegisterPrefab("Prefabs/SearchPopupUI", () => WithButtons(Build.Prefab<SearchPopupUIScript>("SearchPopupUI"), "OnPositive", "OnNagative"));
			Engine.RegisterPrefab("Prefabs/SearchPlayerResultListPopupUI", () => FriendCells<SearchPlayerResultListPopupUIScript>(WithButtons(Build.Prefab<SearchPlayerResultListPopupUIScript>("SearchPlayerResultListPopupUI"), "Dismiss"), p => p.friendListCellPrefab));
			Engine.RegisterPrefab("Prefabs/FullScreenLoadingUI", FullScreenLoadingUI);
			// Built inactive. Its 3 s clip ends with AnimationComplete rather than
			// OnAnimationCompleted.
			Engine.RegisterPrefab("Prefabs/MatchingUI", () => Build.Prefab<MatchingUIScript>("MatchingUI", clip: 3f, clipEvent: "AnimationComplete", active: false).gameObject);
			Engine.RegisterPrefab("Prefabs/CutSceneTextUI", () => Build.Prefab<CutSceneTextUIScript>("CutSceneTextUI", clip: 1.5f, clipEvent: "OnAnimationCompleted").gameObject);
			Engine.RegisterPrefab("Prefabs/CutSceneTitleContentUI", () => Build.Prefab<CutSceneTitleContentUIScript>("CutSceneTitleContentUI", clip: 1.5f, clipEvent: "OnAnimationCompleted").gameObject);
			Engine.RegisterPrefab("Prefabs/GamePanelPopupUI", () => Build.Prefab<GamePanelPopupUIScript>("GamePanelPopupUI", clip: 2f, clipEvent: "OnAnimationCompleted").gameObject);
			Engine.RegisterPrefab("Prefabs/GameResultUI", () => WithLabel(WithButtons(Build.Prefab<GameResultUIScript>("GameResultUI"), "OnHome", "OnShare"), "Game Over"));
			Engine.RegisterPrefab("Prefabs/RoundFailUI", () => WithLabel(Build.Prefab<RoundFailUIScript>("RoundFailUI", clip: 1.5f, clipEvent: "OnAnimationCompleted"), "Failed"));
			Engine.RegisterPrefab("Prefabs/RoundDoneUI", RoundDoneUI);
			Engine.RegisterPrefab("Prefabs/RoundBonusFlushAnimationUI", () => WithLabel(Build.Prefab<RoundBonusFlushAnimation>("RoundBonusFlushAnimationUI", clip: 2f, clipEvent: "OnAnimationCompleted"), "Flush!"));
			Engine.RegisterPrefab("Prefabs/RoundBonusStraightAnimationUI", () => WithLabel(Build.Prefab<RoundBonusStraightAnimation>("RoundBonusStraightAnimationUI", clip: 2f, clipEvent: "OnAnimationCompleted"), "Straight!"));
			Engine.RegisterPrefab("Prefabs/VSGameResultWinUI", VSGameResultWinUI);
			Engine.RegisterPrefab("Prefabs/VSGameResultLostUI", VSGameResultLostUI);
			Engine.RegisterPrefab("Prefabs/VSGameResultDrawUI", VSGameResultDrawUI);
			Engine.RegisterPrefab("Prefabs/VSIngameEmojiLayer", () => Build.Prefab<VSIngameEmojiScript>("VSIngameEmojiLayer").gameObject);
			Engine.RegisterPrefab("Prefabs/LoginUI", () => WithButtons(Build.Prefab<LoginUIScript>("LoginUI"), "OnLogin"));
			Engine.RegisterPrefab("Prefabs/Board", () => Board("Board").gameObject);
			Engine.RegisterPrefab("Prefabs/Fish", () => Fish("Fish"));
			Engine.RegisterPrefab("Prefabs/Hippo", () => Fish("Hippo"));
			Engine.RegisterPrefab("Prefabs/GlassExplodePS", GlassExplodePS);
		}

		/// <summary>
		/// Adds one button per method as a child of the popup, named after that method and wired to
		/// it, and returns the popup's object, which is the type the registration expects.
		/// </summary>
		static GameObject WithButtons(Component popup, params string[] methods)
		{
			Build.Buttons(popup, methods);
			return popup.gameObject;
		}

		/// <summary>
		/// Lets the component that Build.Prefab returns feed straight in.
		/// </summary>
		static GameObject WithLabel(Component popup, string text) { return WithLabel(popup.gameObject, text); }
		static GameObject WithLabel(GameObject popup, string text)
		{
			Build.Label(popup.transform, "Label", text);
			return popup;
		}

		/// <summary>
		/// Puts an OnClickCell button on the cell that the popup's field points to; Build.Prefab
		/// has already filled that field by the time this runs.
		/// </summary>
		static GameObject FriendCells<T>(GameObject popup, System.Func<T, FriendListCell> cell) where T : Component
		{
			Build.Buttons(cell(popup.GetComponent<T>()), "OnClickCell");
			return popup;
		}

		static GameObject ProfileUI()
		{
			ProfileUIScript profile = Build.Prefab<ProfileUIScript>("ProfileUI");
			// The pager counts pages as this content's children, so the two pages made here make
			// the profile show "[page n of 2]".
			Transform pages = profile.paging.GetComponent<ScrollRect>().content;
			Build.Object("ProfilePage", pages);
			// The stat panel that Fill made under the profile moves into the second page and keeps
			// its local layout.
			profile.playerStat.transform.SetParent(Build.Object("StatPage", pages).transform, false);
			Build.Label(profile.tableEmptyView.transform, "Text", "No friends yet");
			// This button is wired to the empty view itself, not to the profile.
			Build.Button(profile.tableEmptyView.transform, profile.tableEmptyView, "OnInvite");
			Build.Buttons(profile.friendListCellPrefab, "OnClickCell");
			Build.Buttons(profile, "OnStartSingleGame", "OnStartRankGame", "OnLeaderboard", "OnEditProfile", "OnStat", "OnFriendList", "OnAddFriend");
			return profile.gameObject;
		}

		static GameObject CoverSelectionPopupUI()
		{
			CoverSelectionPopupUIScript popup = Build.Prefab<CoverSelectionPopupUIScript>("CoverSelectionPopupUI");
			// Makes the cell's image its first child, so Screen lists the picture ahead of the
			// lock and selection labels.
			popup.cellPrefab.image.transform.SetSiblingIndex(0);
			Build.Label(popup.cellPrefab.lockedUI.transform, "Text", "Locked");
			Build.Label(popup.cellPrefab.selectedUI.transform, "Text", "Selected");
			Build.Buttons(popup.cellPrefab, "OnClick");
			return WithButtons(popup, "OnConfirm", "Dismiss");
		}

		static GameObject FullScreenLoadingUI()
		{
			FullScreenLoadingUIScript loading = Build.Prefab<FullScreenLoadingUIScript>("FullScreenLoadingUI");
			// The close button starts hidden; once shown, a click on it calls Dismiss.
			loading.btnClose.onClick.AddPersistentListener(loading, "Dismiss");
			loading.btnClose.gameObject.SetActive(false);
			return WithLabel(loading, "Loading...");
		}

		static GameObject RoundDoneUI()
		{
			RoundDoneUIScript done = Build.Prefab<RoundDoneUIScript>("RoundDoneUI", clip: 2f, clipEvent: "OnAnimationCompleted");
			// The title texts that Fill created get their fixed words here.
			done.txtScoreTitle.text = "Score";
			done.txtBonusTitle.text = "Bonus";
			return done.gameObject;
		}

		/// The rating that counts up: a Text carrying the AnimatedTextScript.
		static AnimatedTextScript CountingText(Component popup)
		{
			// The Text is added before the counting script, on the same object.
			GameObject score = Build.Object("txtScore", popup.transform);
			score.AddComponent<Text>();
			return score.AddComponent<AnimatedTextScript>();
		}

		static GameObject VSGameResultWinUI()
		{
			// setUp runs before Fill, so txtScore is already assigned and Fill leaves it alone
			// rather than adding a child without a Text. The 1 s clip then sends
			// OnStartAnimationCompleted.
			VSGameResultUIWinScript win = Build.Prefab<VSGameResultUIWinScript>("VSGameResultWinUI", w => w.txtScore = CountingText(w), 1f, "OnStartAnimationCompleted");
			win.btnHome.onClick.AddPersistentListener(win, "OnHome");
			win.btnShare.onClick.AddPersistentListener(win, "OnShare");
			return win.gameObject;
		}

		static GameObject VSGameResultLostUI()
		{
			VSGameResultUILostScript lost = Build.Prefab<VSGameResultUILostScript>("VSGameResultLostUI", l => l.txtScore = CountingText(l), 1f, "OnStartAnimationCompleted");
			lost.btnHome.onClick.AddPersistentListener(lost, "OnHome");
			return lost.gameObject;
		}

		static GameObject VSGameResultDrawUI()
		{
			// No clip is given, so the draw popup gets no Animator.
			VSGameResultDrawUIScript draw = Build.Prefab<VSGameResultDrawUIScript>("VSGameResultDrawUI");
			draw.btnHome.onClick.AddPersistentListener(draw, "OnHome");
			draw.btnShare.onClick.AddPersistentListener(draw, "OnShare");
			return draw.gameObject;
		}

		/// A tap's effect: shown by TouchEffect, its clip's end hides it again (DismissScript).
		public static GameObject TouchEffect()
		{
			// Made through BuildAsset as an inactive template with a 32 by 32 blank picture; after
			// its 1 s clip, the InActive event is sent.
			return Engine.BuildAsset(() =>
			{
				GameObject effect = Build.Object("TouchEffect", null, false);
				effect.AddComponent<DismissScript>();
				effect.AddComponent<Image>().sprite = Build.Blank("touch", 32, 32);
				Animator animator = effect.AddComponent<Animator>();
				animator.clipLength = 1f;
				animator.clipEvent = "InActive";
				return effect;
			});
		}

		// ---- the board: two area styles with four pieces at their rings, and the bull ----

		const float PieceRadius = 0.35f;
		/// <summary>
		/// Four rings with one piece per ring, so each area style holds four pieces at increasing
		/// distance from its origin.
		/// </summary>
		static readonly float[] RingRadii = { 1.5f, 2.5f, 3.2f, 4f };

		static GameObject Area(string name, float[] radii, float pieceRadius)
		{
			// Areas are inactive templates with no parent, handed to CreateBoard.
			GameObject area = Build.Object(name, null, false);
			BoardArea boardArea = area.AddComponent<BoardArea>();
			// Piece i sits at radii[i]. The bull's single radius of 0 puts its one piece at the
			// area's origin, with a larger 0.6 collider.
			boardArea.Pieces = radii.Select((radius, i) => Piece(area.transform, i, radius, pieceRadius)).ToArray();
			return area;
		}

		static BoardPiece Piece(Transform area, int index, float radius, float pieceRadius)
		{
			GameObject piece = Build.Object("Piece" + index, area);
			// Placed straight along the area's local y axis.
			piece.transform.localPosition = new Vector3(0, radius, 0);
			BoardPiece boardPiece = piece.AddComponent<BoardPiece>();
			// Uses GetComponent, not AddComponent: the SpriteRenderer is already present once
			// BoardPiece is added. It gets an 8 by 8 blank sprite.
			piece.GetComponent<SpriteRenderer>().sprite = Build.Blank("field", 8, 8);
			piece.AddComponent<CircleCollider2D>().radius = pieceRadius;
			return boardPiece;
		}

		/// A board whose areas CreateBoard lays out around its centre.
		public static CreateBoard Board(string name, Transform parent = null, bool active = true)
		{
			CreateBoard board = Build.Object(name, parent, active).AddComponent<CreateBoard>();
			board.prefabStyle1 = Area("AreaStyle1", RingRadii, PieceRadius);
			board.prefabStyle2 = Area("AreaStyle2", RingRadii, PieceRadius);
			board.prefabBull = Area("Bull", new[] { 0f }, 0.6f);
			return board;
		}

		/// A bonus fish, drawn above the board.
		public static GameObject Fish(string name)
		{
			GameObject fish = Build.Object(name);
			fish.AddComponent<BonusFishScript>();
			fish.AddComponent<RenderOrder>().renderOrder = 5;
			// As with BoardPiece, the SpriteRenderer and CircleCollider2D are read, not added, so
			// they come with BonusFishScript. The sprite is named after the prefab in lower case,
			// so Hippo gets "hippo".
			fish.GetComponent<SpriteRenderer>().sprite = Build.Blank(name.ToLowerInvariant(), 16, 8);
			fish.GetComponent<CircleCollider2D>().radius = 0.3f;
			return fish;
		}

		static GameObject GlassExplodePS()
		{
			GameObject ps = Build.Object("GlassExplodePS");
			// Adds the particle system, its renderer and the render-order helper; no emission is
			// started here.
			ps.AddComponent<ParticleSystem>();
			ps.AddComponent<ParticleSystemRenderer>();
			ps.AddComponent<ParticleRenderOrder>();
			return ps;
		}
	}
}
