/*
 * Builds each scene the engine can load by name, all registered by Register. Every scene gets a
 * camera and a canvas, plus the objects its scene script references, assigned by hand or through
 * Build.Add, which fills the rest. Buttons are created under the canvas or under their script and
 * wired to public methods, so Host's click and press commands reach the same code as a tap in the
 * game. The versus and test scenes also lay out a board with CreateBoard before the canvas is
 * built.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
	/// The game's three scenes, with the objects their scripts reference and the buttons wired to
	/// their methods.
	public static class Scenes
	{
		public static void Register()
		{
			// Host.Start loads MenuScene unless one of these other names is given.
			Engine.RegisterScene("MenuScene", MenuScene);
			Engine.RegisterScene("SingleGameScene", SingleGameScene);
			Engine.RegisterScene("VSGameScene", VSGameScene);
			Engine.RegisterScene("TestScene", TestScene);
			Engine.RegisterScene("DemoScene", DemoScene);
		}

		static GameObject Canvas()
		{
			// A canvas with a CanvasScaler, under which each scene builds its UI.
			GameObject canvas = Build.Object("Canvas");
			canvas.AddComponent<Canvas>();
			canvas.AddComponent<CanvasScaler>();
			return canvas;
		}

		static void MenuScene()
		{
			Build.Object("Main Camera").AddComponent<Camera>();
			Build.Object("GameSparks").AddComponent<GameSparksUnity>();
			Build.Object("GameManagerConfig").AddComponent<GameManagerConfigScript>();
			SoundManager sound = Build.Object("SoundManager").AddComponent<SoundManager>();
			// Fifteen audio sources, Audio0 to Audio14, created as children of the sound manager
			// and given to it as its array.
			sound.audios = Enumerable.Range(0, 15).Select(i => Build.Object("Audio" + i, sound.transform).AddComponent<AudioSource>()).ToArray();

			GameObject canvas = Canvas();
			MenuSceneScript menu = Build.Object("MenuScene").AddComponent<MenuSceneScript>();
			menu.canvas = canvas;
			menu.imgCanvasBackground = Build.Picture(canvas.transform, "Background", Build.Blank("background", 54, 96));
			// The login object serves as the menu UI, but its four login buttons call the menu
			// script, not Login.
			Login login = Build.Object("MenuUI", canvas.transform).AddComponent<Login>();
			menu.menuUI = login.gameObject;
			login.BtnGuestLogin = Build.Button(login.transform, menu, "OnDirectPlay").gameObject;
			login.BtnFacebookLogin = Build.Button(login.transform, menu, "OnFacebookLogin").gameObject;
			login.BtnGameCenterLogin = Build.Button(login.transform, menu, "OnGameCenterLogin").gameObject;
			login.BtnGooglePlayLogin = Build.Button(login.transform, menu, "OnGooglePlayLogin").gameObject;
			// GameCenterButton is handed the image added here and the label that Build.Button
			// made.
			GameCenterButton gameCenter = login.BtnGameCenterLogin.AddComponent<GameCenterButton>();
			gameCenter.image = login.BtnGameCenterLogin.AddComponent<Image>();
			gameCenter.text = login.BtnGameCenterLogin.GetComponentInChildren<Text>();
			// All four login buttons start hidden.
			foreach (GameObject button in new[] { login.BtnGuestLogin, login.BtnFacebookLogin, login.BtnGameCenterLogin, login.BtnGooglePlayLogin })
				button.SetActive(false);
			Button test = Build.Button(canvas.transform, menu, "OnTestButtion");
			// Replacing the event drops the listener without an argument that Build.Button added,
			// so the only listener left passes the button's own object.
			test.onClick = new Button.ButtonClickedEvent();
			test.onClick.AddPersistentListener(menu, "OnTestButtion", test.gameObject);
			test.transform.localPosition = new Vector3(540, 960, 0);
		}

		static ChancePanelScript ChancePanel(Transform parent)
		{
			ChancePanelScript panel = Build.Object("ChancePanel", parent).AddComponent<ChancePanelScript>();
			// Three dart toggles, Dart0 to Dart2. Build.Add fills each toggle's references first,
			// so imgDart exists when its sprite is set.
			panel.dartToggles = Enumerable.Range(0, 3).Select(i =>
			{
				DartTextToggle toggle = Build.Add<DartTextToggle>("Dart" + i, panel.transform);
				toggle.imgDart.sprite = Build.Blank("dart", 8, 24);
				return toggle;
			}).ToArray();
			return panel;
		}

		static void SingleGameScene()
		{
			Build.Object("Main Camera").AddComponent<Camera>();
			GameObject canvas = Canvas();
			SingleGameSceneScript game = Build.Object("SingleGame").AddComponent<SingleGameSceneScript>();
			game.canvas = canvas.GetComponent<Canvas>();
			// Both texts start empty.
			game.txtTarget = Build.Label(canvas.transform, "txtTarget", string.Empty);
			game.txtScore = Build.Label(canvas.transform, "txtScore", string.Empty);
			game.chancePanel = ChancePanel(canvas.transform);
			TouchEffect touch = Build.Object("TouchEffect", canvas.transform).AddComponent<TouchEffect>();
			touch.canvas = game.canvas;
			// The touch effect is given the inactive template that Prefabs.TouchEffect builds.
			touch.prefab = Prefabs.TouchEffect();
		}

		static void VSGameScene()
		{
			Build.Object("Main Camera").AddComponent<Camera>();
			// The board is made inactive, gets VSGameBoard, and is generated with a null argument
			// before any UI exists.
			CreateBoard board = Prefabs.Board("VSGameBoard", null, false);
			VSGameBoard gameBoard = board.gameObject.AddComponent<VSGameBoard>();
			board.GenerateNewVSBoard(null);

			GameObject canvas = Canvas();
			VSGameSceneScript game = Build.Object("VSGame").AddComponent<VSGameSceneScript>();
			game.canvas = canvas;
			game.gameBoard = gameBoard;
			game.allTargetUI = Build.Add<AllTagetUI>("AllTargetUI", canvas.transform);
			game.swapableAvatarUI = Build.Add<SwapableAvatarUI>("SwapableAvatarUI", canvas.transform);
			// The two avatars sit 300 units either side of the centre and 800 up.
			game.swapableAvatarUI.playerA.transform.localPosition = new Vector3(-300, 800, 0);
			game.swapableAvatarUI.playerB.transform.localPosition = new Vector3(300, 800, 0);
			game.chancePanel = ChancePanel(canvas.transform);
			game.timerUI = Build.Add<TimerUI>("TimerUI", canvas.transform);
			game.DebugText = Build.Label(canvas.transform, "DebugText", string.Empty);
			// DebugText is assigned to the script but starts hidden.
			game.DebugText.gameObject.SetActive(false);
			Build.Add<ScoreTargetPanelUIScript>("ScoreTargetPanel", canvas.transform);
			// The drop-left menu gets one button per emoji method, each wired to the menu itself.
			Build.Buttons(Build.Add<DropLeftMenuScript>("DropLeftMenu", canvas.transform), "OnEmojiFingerThumb", "OnEmojiConfuse", "OnEmojiLOL", "OnEmojiSmile", "OnEmojiCry");
			Build.Button(canvas.transform, game, "OnSwitchButton");
		}
	
		/// The test harness: a versus board with a fish, the avatars, the chance panel and the
		/// development components.
		static void TestScene()
		{
			Build.Object("Main Camera").AddComponent<Camera>();
			Build.Object("FPS").AddComponent<FPSDisplay>();
			// Unlike in the versus scene, this board is made active.
			CreateBoard board = Prefabs.Board("VSGameBoard");
			VSGameBoard gameBoard = board.gameObject.AddComponent<VSGameBoard>();
			board.GenerateNewVSBoard(null);

			GameObject canvas = Canvas();
			Test test = Build.Object("Test").AddComponent<Test>();
			test.canvas = canvas.transform;
			test.gameboard = gameBoard;
			test.fish = Prefabs.Fish("Fish").GetComponent<BonusFishScript>();
			test.target = Build.Object("target", canvas.transform);
			test.SwapableAvatar = Build.Add<SwapableAvatarUI>("SwapableAvatarUI", canvas.transform);
			test.ChancePanel = ChancePanel(canvas.transform);
			Build.Buttons(test, "SwitchAvatar", "ShowPopup");

			ConstantlyMovingScrollRect scroll = Build.Object("AutoScroll", canvas.transform).AddComponent<ConstantlyMovingScrollRect>();
			// ConstantlyMovingScrollRect was added without Build.Add, so the ScrollRect that comes
			// with it is filled here by hand.
			Build.Fill(scroll.GetComponent<ScrollRect>());
			HoleInImage hole = Build.Add<HoleInImage>("HoleInImage", canvas.transform);
			hole.image.texture = new Texture2D(522, 522) { name = "photo" };
			hole.holeTex = new Texture2D(512, 512) { name = "hole" };
			// Pixels run row by row: pixel i sits at x = i % 512, y = i / 512, and is white within
			// 100 of (256, 256) and black beyond. For example, i = 256 * 512 + 300 is x 300, y
			// 256, which is 44 away, so it is white.
			hole.holeTex.SetPixels(Enumerable.Range(0, 512 * 512).Select(i => (i % 512 - 256) * (i % 512 - 256) + (i / 512 - 256) * (i / 512 - 256) < 100 * 100 ? Color.white : Color.black).ToArray());
			ParticlesPlayer particles = Build.Add<ParticlesPlayer>("Particles", canvas.transform);
			Build.Buttons(particles, "ShowParticles", "StartContinuousEmission", "StopEmission");
			Build.Buttons(Build.Add<ParticlesDisplayer>("ParticlesDisplayer", canvas.transform), "ResetPosition");
			TableCellBattleListScript cell = Build.Add<TableCellBattleListScript>("BattleListCell", canvas.transform);
			Build.Buttons(cell, "OnActionClick");

			// A second avatar with no parent, outside the canvas, carrying an Animator and the two
			// sprite renderers A and B.
			SwapableAvatar avatar = Build.Object("SwapableAvatar").AddComponent<SwapableAvatar>();
			avatar.gameObject.AddComponent<Animator>();
			avatar.spriteA = Build.Object("spriteA", avatar.transform).AddComponent<SpriteRenderer>();
			avatar.spriteB = Build.Object("spriteB", avatar.transform).AddComponent<SpriteRenderer>();
			// A text-mesh object whose MeshRenderer gets sorting order 3 through
			// SortingLayerExposer.
			Build.Object("TextMesh").AddComponent<MeshRenderer>().gameObject.AddComponent<SortingLayerExposer>().SortingOrder = 3;
		}

		/// The photo demo: a picture from the phone's camera or gallery, through the native interface.
		static void DemoScene()
		{
			Build.Object("Main Camera").AddComponent<Camera>();
			GameObject canvas = Canvas();
			DemoSceneScript demo = Build.Add<DemoSceneScript>("Demo", canvas.transform);
			// One button for each photo source, wired to the demo script.
			Build.Buttons(demo, "OnLoadPhotoGallery", "OnLoadCamera");
		}
	}
}
