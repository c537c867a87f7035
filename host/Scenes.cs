// The host's scenes as the editor would have saved them (Start, Main, Story), the CommonScene and Lib
// prefabs, and the registration of every scene part's prefabs.
using UnityEngine;

/// <summary>
/// Register maps scene names to the Build methods below through Engine.Scene, and prefab paths to
/// builder callbacks through Engine.Prefab. Host.Start calls it before loading Start, so every name
/// must be registered by then.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		Engine.Scene("Start", BuildStart);
		Engine.Scene("Main", BuildMain);
		Engine.Scene("Story", BuildStory);
		RegisterCommonScene();
		RegisterExplains();
		ProdScenePrefabs.Register();
		PurchaseScenePrefabs.Register();
		StatusScenePrefabs.Register();
	}

	/// <summary>
	/// Start holds the managers that later scenes look up. FilterManager's Awake calls
	/// DontDestroyOnLoad, so its filter, indicator and fade children stay across scene loads.
	/// </summary>
	static void BuildStart()
	{
		GameObject init = Build.Node(null, "Init");
		Build.Add<Init>(init).Splash = Build.Node(init, "Splash");
		// The title sprite loads from title.png, which Host.Start captures into the save folder
		// when it is missing. 320, 568 is the middle of the 640x1136 screen.
		Build.Sprite(Build.Obj(null, "TitleScreen", 320, 568, 50), false, "title.png").gameObject.AddComponent<TitleScreen>();
		Build.Add<ServerManager>(Build.Node(null, "ServerManager"));
		Build.Add<DataManager>(Build.Node(null, "DataManager"));
		Build.Add<ExplainManager>(Build.Node(null, "ExplainManager"));
		Build.Add<SoundManager>(Build.Node(null, "SoundManager"), s =>
		{
			// One music clip and eight sound clips, named se0 to se7, fill the SoundManager's
			// arrays.
			s.bgm = new[] { new AudioClip { name = "bgm0" } };
			s.se = new AudioClip[8];
			for (int i = 0; i < s.se.Length; i++) s.se[i] = new AudioClip { name = "se" + i };
		});
		BuildStoryManager();
		Build.Add<SNSManager>(Build.Node(null, "SNSManager"));
		Build.Add<DialogManager>(Build.Node(null, "DialogManager"));
		GameObject fm = Build.Node(null, "FilterManager");
		Build.Add<FilterManager>(fm, f =>
		{
			f.filter = Build.Node(fm, "Filter");
			// The collider lets the filter catch taps. The scale stretches it over the whole base
			// screen in world units, and ShowFilter later centers it on the main camera.
			f.filter.AddComponent<BoxCollider2D>();
			f.filter.transform.localScale = new Vector3(Global.BaseScreenWidth / Global.PixelToUnits, Global.BaseScreenHeight / Global.PixelToUnits, 1);
			f.filter.SetActive(false);
			f.indicator = Build.Node(fm, "Indicator");
			f.indicator.SetActive(false);
			f.fade = Build.Node(fm, "Fade");
			f.fade.AddComponent<SpriteRenderer>();
			f.fade.SetActive(false);
		});
		Build.Add<OnAppIndicator>(Build.Node(null, "OnAppIndicator"));
		GameObject cam = Build.Node(null, "Main Camera");
		// Camera.main finds this camera by the MainCamera tag, and FilterManager.ShowFilter and
		// Host.Slide both use Camera.main.
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<MainCameraSetting>();
		GameObject sub = Build.Node(null, "Sub Camera");
		sub.AddComponent<Camera>();
		sub.AddComponent<SubCameraSetting>();
	}

	/// <summary>StoryManager with its inactive templates; the text's bt_start skips like the skip button.</summary>
	static void BuildStoryManager()
	{
		GameObject sm = Build.Node(null, "StoryManager");
		Build.Add<StoryManager>(sm, s =>
		{
			s.BG = Template(sm, "BG", 320, 568, 40, false);
			s.Banner = Template(sm, "Banner", 320, 60, 30, false);
			s.story = Template(sm, "Story", 320, 400, 20, false);
			s.Text = Template(sm, "Text", 320, 1400, 10, false);
			GameObject start = Build.Obj(s.Text, "bt_start", 320, 1000, 5);
			Build.Sprite(start, true, "StoryScene/bt_start.png");
			start.AddComponent<SkipButton>();
			s.skipButton = Template(sm, "SkipButton", 560, 1080, 0, true);
			s.skipButton.AddComponent<SkipButton>();
			s.Filter0 = Template(sm, "Filter0", 320, 100, 8, false);
			s.Filter1 = Template(sm, "Filter1", 320, 1036, 8, false);
		});
	}

	/// <summary>
	/// Every template ends up dynamic. A button gets a collider and the path
	/// StoryScene/&lt;name&gt;.png, so SkipButton reads StoryScene/SkipButton.png. A decoration
	/// gets a null path and has isDynamicSprite set afterwards.
	/// </summary>
	static GameObject Template(GameObject parent, string name, float x, float y, float z, bool button)
	{
		GameObject go = Build.Obj(parent, name, x, y, z);
		Build.Sprite(go, button, button ? "StoryScene/" + name + ".png" : null).isDynamicSprite = true;
		go.SetActive(false);
		return go;
	}

	/// <summary>
	/// Main and Story both get an InputManager and a WhiteBoard, so sliding works in either scene;
	/// Main also adds the gameplay managers.
	/// </summary>
	static void BuildMain()
	{
		Build.Add<InitMain>(Build.Node(null, "InitMain"));
		Build.Add<SceneCreator>(Build.Node(null, "SceneCreator"));
		Build.Add<EnemyManager>(Build.Node(null, "EnemyManager"));
		Build.Add<InputManager>(Build.Node(null, "InputManager"));
		Build.Add<BackGroundManager>(Build.Node(null, "BackGroundManager"));
		Build.Add<NotificationManager>(Build.Node(null, "NotificationManager"));
		Build.Add<AutoProdCondition>(Build.Node(null, "AutoProdCondition"));
		Build.Add<CaptureScreenShotManager>(Build.Node(null, "CaptureScreenShotManager"));
		WhiteBoard();
	}

	static void BuildStory()
	{
		Build.Add<InputManager>(Build.Node(null, "InputManager"));
		WhiteBoard();
	}

	/// <summary>A screen-wide collider far behind everything: sliding on it scrolls.</summary>
	static void WhiteBoard()
	{
		// Host.Slide finds this object by the name WhiteBoard, so renaming it stops slide
		// commands. The height scale of 1000 makes it far taller than the screen.
		GameObject wb = Build.Node(null, "WhiteBoard");
		wb.AddComponent<BoxCollider2D>();
		wb.transform.position = new Vector3(0, 0, Global.BottomZ - 1);
		wb.transform.localScale = new Vector3(Global.BaseScreenWidth / Global.PixelToUnits, 1000, 1);
	}

	static void RegisterCommonScene()
	{
		// The root carries the Animator, and the Popup child holds the texts and buttons and is
		// saved inactive. Its buttons at z -87 sit in front of the -85 plate and the -70 scene
		// buttons.
		Engine.Prefab("CommonScene/Popup/PopupManager", root =>
		{
			root.AddComponent<Animator>();
			PopupInit pi = Build.Add<PopupInit>(root);
			pi.Popup = Build.Obj(root, "Popup", 320, 568, -85);
			Build.Sprite(pi.Popup, false);
			Build.Text(Build.Obj(pi.Popup, "Title", 320, 330, -86));
			Build.Text(Build.Obj(pi.Popup, "Explain", 320, 520, -86));
			Build.Text(Build.Obj(pi.Popup, "SubExplain", 320, 640, -86));
			pi.icon = Build.Obj(pi.Popup, "TitleIcon", 320, 420, -86);
			Build.Sprite(pi.icon, false);
			pi.bt_buy = Build.Obj(pi.Popup, "bt_buy", 200, 760, -87);
			Build.Sprite(pi.bt_buy, true);
			pi.bt_buy.AddComponent<PopupBuy>();
			pi.bt_close = Build.Obj(pi.Popup, "bt_close", 460, 760, -87);
			Build.Sprite(pi.bt_close, true);
			pi.bt_close.AddComponent<PopupClose>();
			// Both share buttons sit at 200, 880. Only the Android one carries PopupBuy and the
			// two link components; the iOS one has only its sprite and collider.
			pi.bt_iOSShare = Build.Obj(pi.Popup, "bt_iOSShare", 200, 880, -87);
			Build.Sprite(pi.bt_iOSShare, true);
			pi.bt_AndroidShare = Build.Obj(pi.Popup, "bt_AndroidShare", 200, 880, -87);
			Build.Sprite(pi.bt_AndroidShare, true);
			pi.bt_AndroidShare.AddComponent<PopupBuy>();
			pi.bt_AndroidShare.AddComponent<LinkTwitterBoost>();
			pi.bt_AndroidShare.AddComponent<LinkFaceBookBoost>();
			pi.Popup.SetActive(false);
		});
		// The three buttons split the 640 px width: 107, 320 and 533 are about 1/6, 3/6 and 5/6 of
		// it. Their y of 1086 is the middle of the bottom band, 1036 to 1136.
		Engine.Prefab("CommonScene/SceneSelect/ProdButton", root => SceneButton<ProdButton>(root, 107));
		Engine.Prefab("CommonScene/SceneSelect/PurchaseButton", root => SceneButton<PurchaseButton>(root, 320));
		Engine.Prefab("CommonScene/SceneSelect/StatusButton", root => SceneButton<StatusButton>(root, 533));
		// The score texts stack 40 px apart at y 40, 80 and 120, and the energy bar continues the
		// column at 160.
		Engine.Prefab("CommonScene/ScoreBoard/ProdText", root => ScoreText<ProdText>(root, 40));
		Engine.Prefab("CommonScene/ScoreBoard/SpeedText", root => ScoreText<SpeedText>(root, 80));
		Engine.Prefab("CommonScene/ScoreBoard/BoostTimer", root => ScoreText<BoostTimer>(root, 120));
		Engine.Prefab("CommonScene/ScoreBoard/EnergyBar", root =>
		{
			Build.Place(root, 320, 160, -60);
			Build.Sprite(root, false);
			GameObject energy = Build.Obj(root, "energy", 320, 160, -61);
			Build.Sprite(energy, false);
			Build.Add<EnergyBar>(root).energy = energy;
		});
		Engine.Prefab("CommonScene/ScoreBoard/EnemyMark", root =>
		{
			Build.Place(root, 600, 40, -60);
			Build.Sprite(root, false);
			root.AddComponent<EnemyMark>();
		});
	}

	static void SceneButton<T>(GameObject root, float x) where T : MonoBehaviour, new()
	{
		Build.Place(root, x, 1086, -70);
		Build.Sprite(root, true);
		root.AddComponent<T>();
	}

	static void ScoreText<T>(GameObject root, float y) where T : MonoBehaviour, new()
	{
		Build.Place(root, 320, y, -60);
		Build.Text(root);
		root.AddComponent<T>();
	}

	/// <summary>The tutorial's steps: D = dialog with its next step, P = pointer.</summary>
	static void RegisterExplains()
	{
		// Each row is number, next step and dialog flag. Step 18 is absent because the enemy
		// prefab carries its own Explain18. For example, 17, 19, 1 makes Explain17 a dialog whose
		// next step is 19.
		int[,] steps = {
			{ 0, 1, 1 }, { 1, 0, 0 }, { 2, 3, 1 }, { 3, 0, 0 }, { 4, 0, 0 }, { 5, 6, 1 }, { 6, 7, 1 }, { 7, 0, 0 }, { 8, 0, 0 }, { 9, 0, 0 },
			{ 10, 11, 1 }, { 11, 0, 0 }, { 12, 13, 1 }, { 13, 14, 1 }, { 14, 15, 1 }, { 15, 0, 0 }, { 16, 0, 0 }, { 17, 19, 1 }, { 19, 0, 1 },
		};
		// Where each pointer bobs (x, lowest y): just above or below its target (TouchProd, the first
		// producer, the popup's bt_buy, PurchaseButton, WeaponAA, ProdButton, AutoProd0UP1).
		var at = new System.Collections.Generic.Dictionary<int, float[]> {
			{ 1, new float[] { 320, 430 } }, { 3, new float[] { 320, 640 } }, { 4, new float[] { 200, 660 } },
			{ 7, new float[] { 320, 980 } }, { 8, new float[] { 90, 330 } }, { 9, new float[] { 200, 660 } },
			{ 11, new float[] { 107, 980 } }, { 15, new float[] { 250, 435 } }, { 16, new float[] { 200, 660 } },
		};
		for (int i = 0; i < steps.GetLength(0); i++)
		{
			// n, next and dialog are declared inside the loop body, so each builder captures its
			// own copies. If a builder ran after the loop, capturing i instead would give it i's
			// final value.
			int n = steps[i, 0], next = steps[i, 1];
			bool dialog = steps[i, 2] == 1;
			// Steps missing from at use 320, 600. Step 1 reads 320, 430 and gets bottomY 430 and
			// topY 470.
			float x = at.ContainsKey(n) ? at[n][0] : 320, y = at.ContainsKey(n) ? at[n][1] : 600;
			Engine.Prefab("Lib/ExplainManager/Explain" + n, root =>
			{
				Build.Place(root, x, y, -95);
				Build.Add<Explain>(root, e =>
				{
					e.num = n;
					e.nextNum = next;
					e.isDialog = dialog;
					e.bottomY = y;
					e.topY = y + 40;
				});
			});
		}
	}
}
