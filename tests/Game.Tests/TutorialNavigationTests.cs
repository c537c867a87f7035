// The tutorial from an empty save and navigation between scenes (back key, scrolling), with the rules
// beneath them (each tutorial gate, camera limits, story scrolling), the save round trip through
// DataManager, and SceneCreator's tree building and caching.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialNavigationTests
{
	/// <summary>
	/// Unlike the prefix in the other classes, this one has no trailing slash: it names the popup
	/// itself, and children are added with "/".
	/// </summary>
	const string Popup = "CommonScene/Popup/PopupManager/Popup";
	const string Purchase = "CommonScene/SceneSelect/PurchaseButton";

	/// <summary>
	/// The tutorial's per-step flags. Tests write them directly to jump to a step.
	/// </summary>
	static bool[] Explained { get { return ExplainManager.Instance.isExplained; } }

	/// <summary>Answers the open dialog, which must be tutorial dialog n.</summary>
	static void Ok(int n)
	{
		Assert.Equal(DataManager.Instance.tableSomething["Explain" + n][1], World.Dialog);
		World.Run("ok");
	}

	/// <summary>
	/// Waits until the object exists and meets the condition, then taps it.
	/// </summary>
	static void TapWhenReady(string path, System.Func<GameObject, bool> ready)
	{
		World.Until(() => GameObject.Find(path) != null && ready(GameObject.Find(path)));
		World.Run("tap " + path);
	}

	/// <summary>Taps the tutorial's enemy while it stands still and nothing covers it.</summary>
	static void TapEnemy(string path)
	{
		World.Until(() =>
		{
			GameObject enemy = GameObject.Find(path);
			float t = enemy.GetComponent<EnemyTemplate>().lifetimer;
			// The whole second of lifetimer must not be a multiple of 10, nor 0.3 s earlier. At t
			// = 21.2, 21 passes but 20.9 gives 20 and fails; at 21.5 both pass. The ray at the
			// enemy's position must hit the enemy itself.
			return (int)t % 10 != 0 && (int)(t - 0.3f) % 10 != 0
				&& Physics2D.Raycast(enemy.transform.position, Vector2.zero).collider.gameObject == enemy;
		});
		World.Run("tap " + path);
	}

	[Fact]
	public void WholeTutorialFromAnEmptySaveOpensEachStepInTurn()
	{
		AddProd.isFirstBuy = false;     // statics of a fresh process
		WeaponButton.isFirstBuy = false;
		World.Start();
		World.Until(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null);
		World.Run("tap StoryManager/SkipButton(Clone)");
		World.Until(() => World.Dialog != null);
		Ok(0);
		Assert.NotNull(GameObject.Find("ExplainManager/Explain1"));
		// Step 1 is still shut, so the purchase button builds no scene.
		World.Run("tap " + Purchase);
		Assert.Null(GameObject.Find("PurchaseScene"));

		// The fifteen taps reach step 3.
		for (int i = 0; i < 15; i++) World.Run("tap ProdScene/TouchProd/TouchProd");
		Assert.True(Explained[3]);
		Ok(2);
		World.Run("tap ProdScene/AutoProd/AutoProd0/AddAutoProd0");
		Assert.True(Explained[4]);
		World.Run("tap " + Popup + "/bt_buy");
		// Step 6 stays unmarked until dialog 5 is answered. Then step 7 is marked and the tutorial
		// enemy doku1 appears.
		Assert.False(Explained[6]);
		Ok(5);
		Assert.True(Explained[7]);
		Assert.NotNull(GameObject.Find("EnemyManager/doku1"));
		Ok(6);

		World.Run("tap " + Purchase);
		Assert.True(Explained[8]);
		// The weapon button is ready once its count text has been filled.
		TapWhenReady("PurchaseScene/Weapon/WeaponAA/WeaponButton", b => b.transform.parent.FindChild("Num").GetComponent<TextMesh>().text != string.Empty);
		Assert.True(Explained[9]);
		World.Run("tap " + Popup + "/bt_buy");
		Ok(10);
		Assert.True(Explained[11]);
		World.Run("tap CommonScene/SceneSelect/ProdButton");
		TapEnemy("EnemyManager/doku1");
		// Beating the enemy opens dialogs 12 to 14 in turn; step 13 is marked only after dialog 12
		// is answered.
		Assert.False(Explained[13]);
		Ok(12);
		Ok(13);
		Ok(14);
		Assert.True(Explained[15]);

		World.Run("tap " + Purchase);
		// Status 1 marks the upgrade as buyable.
		TapWhenReady("PurchaseScene/TuneUpItem/TuneUpItem/AutoProd0UP1/BG", b => b.GetComponent<ItemButton>().status == 1);
		Assert.True(Explained[16]);
		World.Run("tap " + Popup + "/bt_buy");
		// Dialogs 17 and 19 follow; after them no dialog is left, and the status scene opens.
		Assert.False(Explained[19]);
		Ok(17);
		Ok(19);
		Assert.Null(World.Dialog);
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		Assert.NotNull(GameObject.Find("StatusScene"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void RestartAfterTheFirstStepKeepsItsSavedStepsAndOpensEverything()
	{
		// Only step 0 is answered before quitting. On relaunch the store holds Explained1 true and
		// Explained5 false, yet every in-memory flag is true, so the whole game is open and no
		// dialog shows.
		string save = World.Start();
		World.Until(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null);
		World.Run("tap StoryManager/SkipButton(Clone)");
		World.Until(() => World.Dialog != null);
		Ok(0);
		World.Run("quit");

		World.Start(save);
		World.Until(() => GameObject.Find("ProdScene") != null && GameObject.Find("Init") == null);
		Assert.Equal("true", Memorizer.GetString("Explained1"));
		Assert.Equal("false", Memorizer.GetString("Explained5"));
		Assert.All(Explained, e => Assert.True(e));
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		Assert.NotNull(GameObject.Find("StatusScene"));
		Assert.Null(World.Dialog);
	}

	/// <summary>Steps 0..step seen, the rest not.</summary>
	static void Reach(int step)
	{
		for (int i = 0; i < Explained.Length; i++) Explained[i] = i <= step;
	}

	/// <summary>
	/// Effect codes: "away" holds when BackGroundManager.isCalced is false, a name ending in .png
	/// holds when that file exists under persistentDataPath, and any other name holds when the
	/// object exists, or is absent if the name starts with "!".
	/// </summary>
	static bool Happened(string effect)
	{
		if (effect == "away") return !BackGroundManager.Instance.isCalced;
		if (effect.EndsWith(".png")) return File.Exists(Path.Combine(Application.persistentDataPath, effect));
		return (GameObject.Find(effect.TrimStart('!')) != null) != effect.StartsWith("!");
	}

	// Each gate stays shut one step before its step and opens at it (setup is tapped with everything open).
	[Theory]
	[InlineData("", 3, "tap ProdScene/AutoProd/AutoProd0/AddAutoProd0", Popup)]
	[InlineData("", 4, "tap ProdScene/AutoProd/AutoProd1/AddAutoProd1", Popup)]
	[InlineData("", 17, "tap ProdScene/AutoProd/AutoProd0/AddAutoProd0", Popup)]
	[InlineData("", 17, "tap CommonScene/SceneSelect/StatusButton", "StatusScene")]
	[InlineData("", 19, "tap ProdScene/CaptureScreenShot/CaptureScreenShotButton", "Img/src.png")]
	[InlineData("", 17, "pause", "away")]
	[InlineData(Purchase, 11, "tap CommonScene/SceneSelect/ProdButton", "ProdScene")]
	[InlineData(Purchase, 17, "tap CommonScene/SceneSelect/ProdButton", "ProdScene")]
	[InlineData(Purchase, 15, "tap PurchaseScene/TuneUpItem/TuneUpItem/AutoProd0UP1/BG", Popup)]
	[InlineData(Purchase, 16, "tap PurchaseScene/TuneUpItem/TuneUpItem/touchProd1/BG", Popup)]
	[InlineData(Purchase, 17, "tap PurchaseScene/Weapon/WeaponAA/WeaponButton", Popup)]
	[InlineData("ProdScene/AutoProd/AutoProd0/AddAutoProd0", 5, "tap " + Popup + "/bt_close", "!" + Popup)]
	[InlineData("ProdScene/AutoProd/AutoProd0/AddAutoProd0", 10, "tap " + Popup + "/bt_close", "!" + Popup)]
	[InlineData("ProdScene/AutoProd/AutoProd0/AddAutoProd0", 17, "tap " + Popup + "/bt_close", "!" + Popup)]
	public void GateOpensAtItsStepAndNotBefore(string setup, int step, string command, string effect)
	{
		World.StartInMain("AutoProd0AutoProdNum", "1");
		if (setup != string.Empty)
		{
			World.Run("tap " + setup);
			// Lets the scene or popup opened by the setup tap build.
			Host.Wait(0.3f);
		}
		// For the step 3 row, flags 0 to 2 are set and tapping AddAutoProd0 opens no popup; once
		// flag 3 is set too, the same tap opens it.
		Reach(step - 1);
		World.Run(command);
		Assert.False(Happened(effect));
		Reach(step);
		World.Run(command);
		Assert.True(Happened(effect));
	}

	[Fact]
	public void SceneButtonsBuildOrShowScenesCachingTheOneLeftAndBackReturnsToProdScene()
	{
		World.StartInMain();
		GameObject prod = GameObject.Find("ProdScene");
		// Purchase and status scenes are built on their first tap, and the scene left is
		// deactivated rather than destroyed.
		World.Run("tap " + Purchase);
		GameObject purchase = GameObject.Find("PurchaseScene");
		Assert.NotNull(purchase);
		Assert.False(prod.activeSelf);
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		Assert.NotNull(GameObject.Find("StatusScene"));
		Assert.False(purchase.activeSelf);

		// Back held for three frames changes the scene once; back on ProdScene leaves no indicator on.
		Global.interstitial_cnt = 0;
		Engine.SetKey(KeyCode.Escape, true);
		Host.Frames(3);
		Engine.SetKey(KeyCode.Escape, false);
		Host.Frames(1);
		// Holding back for three frames counts one scene change, returns to the same ProdScene
		// object and removes StatusScene.
		Assert.Equal(1, Global.interstitial_cnt);
		Assert.Same(prod, GameObject.Find("ProdScene"));
		Assert.Null(GameObject.Find("StatusScene"));
		World.Run("back");
		Assert.False(FilterManager.Instance.indicator.activeSelf);
		World.Run("tap " + Purchase);
		// The purchase scene comes back from the cache as the same object.
		Assert.Same(purchase, GameObject.Find("PurchaseScene"));
		World.Run("tap CommonScene/SceneSelect/ProdButton");
		Assert.Same(prod, GameObject.Find("ProdScene"));

		// An open popup stops scrolling: its filter takes the touch, and without the filter InputManager refuses.
		World.Run("tap ProdScene/AutoProd/AutoProd0/AddAutoProd0");
		// This is the slide command's reply when the popup's filter takes the touch.
		Assert.Equal("nothing to slide on", World.Run("slide 400"));
		FilterManager.Instance.HideFilter();
		World.Run("slide 400");
		// Even with the filter hidden, the camera stays at 0 while the popup is open.
		Assert.Equal(0f, Camera.main.transform.position.y);
		Assert.Empty(Engine.Errors);
	}

	// Bottom limits: producers 150 px a row, shop items 110 px a row of 4, achievements 100 px a row of 4.
	[Theory]
	[InlineData("", Purchase, -215f)]
	[InlineData("", "CommonScene/SceneSelect/StatusButton", -600f)]
	[InlineData(Purchase, "CommonScene/SceneSelect/ProdButton", -290f)]
	public void SlideScrollsTheCameraWithinTheLimitsOfTheSceneShown(string via, string button, float bottom)
	{
		World.StartInMain();
		if (via != string.Empty) World.Run("tap " + via);
		World.Run("tap " + button);
		// The limit is in pixels and the camera moves in units of 100 pixels, so -215 px is -2.15.
		Assert.Equal(bottom, MainCameraSetting.Instance.limitBottomY);
		// A short slide stays inside the limits, a long one stops at the bottom, and a long slide
		// back stops at 0.
		World.Run("slide 20");
		float y = Camera.main.transform.position.y;
		Assert.InRange(y, bottom / 100f + 0.01f, -0.01f);
		World.Run("slide 400");
		Assert.Equal(bottom / 100f, Camera.main.transform.position.y, 3);
		World.Run("slide -400");
		Assert.Equal(0f, Camera.main.transform.position.y, 3);
	}

	[Fact]
	public void StoryTextSlidesWithinItsLimits()
	{
		World.Start();
		World.Until(() => GameObject.Find("StoryManager/Text(Clone)") != null);
		CommonSetting text = GameObject.Find("StoryManager/Text(Clone)").GetComponent<CommonSetting>();
		float y = text.y;
		// Sliding 200 moves the story text 200 to 210 units down. A slide of -3000 then leaves it
		// no more than 10 units below where it was.
		World.Run("slide 200");
		Assert.InRange(y - text.y, 200f, 210f);
		y = text.y;
		World.Run("slide -3000");
		Assert.InRange(y - text.y, 0f, 10f);
	}

	[Fact]
	public void SaveDataRoundTripsThroughMemorizersFile()
	{
		World.StartInMain();
		DataManager DM = DataManager.Instance;
		// The values test the store format: a decimal with 19 significant digits, a float, a
		// double, and a status string holding a tab, a newline and a backslash.
		DM.Prod = 123456789.0123456789m;
		DM.energy = 42.5f;
		DM.tensei = 3;
		DM.firstProdTime = "2024/01/02 03:04:05";
		DM.onPauseTime = 1234.5;
		DM.isEndDialog = "true";
		DM.enemyNameLog[1] = "doku2";
		DM.enemyStatusLog[1] = "a\tb\nc\\d";
		DM.enemyDestroyLog[1] = 12.3m;
		// DataManager writes into Memorizer before Memorizer saves its file; loading runs the
		// other way round, with the file first.
		DM.SaveSaveData();
		Memorizer.Save();
		// Every field is cleared, so the asserts can pass only if the values come back from the
		// file.
		DM.Prod = 0;
		DM.energy = DM.tensei = 0;
		DM.firstProdTime = DM.isEndDialog = DM.enemyNameLog[1] = DM.enemyStatusLog[1] = string.Empty;
		DM.onPauseTime = 0;
		DM.enemyDestroyLog[1] = 0;

		Memorizer.Load();
		DM.LoadSaveData();
		Assert.Equal(123456789.0123456789m, DM.Prod);
		Assert.Equal(42.5f, DM.energy);
		Assert.Equal(3, DM.tensei);
		Assert.Equal("2024/01/02 03:04:05", DM.firstProdTime);
		Assert.Equal(1234.5, DM.onPauseTime);
		Assert.Equal("true", DM.isEndDialog);
		Assert.Equal(new[] { "doku2", "a\tb\nc\\d" }, new[] { DM.enemyNameLog[1], DM.enemyStatusLog[1] });
		Assert.Equal(12.3m, DM.enemyDestroyLog[1]);
	}

	[Fact]
	public void SceneCreatorBuildsTheListedTreeAndKeepsCachesOrDestroysTheSceneLeftByMode()
	{
		World.StartInMain();
		SceneCreator SC = SceneCreator.Instance;
		GameObject prod = SC.nowScene;
		Assert.Equal("ProdScene", prod.name);
		Transform touch = GameObject.Find("ProdScene/TouchProd/TouchProd").transform;
		Assert.Same(prod.transform, touch.parent.parent);

		// Mode 0 builds PurchaseScene and leaves ProdScene active, mode 1 deactivates the scene
		// left, and mode 2 destroys it and reuses the cached PurchaseScene.
		SC.CreateDirectories("PurchaseScene", 0);
		GameObject purchase = GameObject.Find("PurchaseScene");
		Assert.True(prod.activeSelf);
		SC.CreateDirectories("StatusScene", 1);
		GameObject status = GameObject.Find("StatusScene");
		Assert.False(purchase.activeSelf);
		SC.CreateDirectories("PurchaseScene", 2);
		// The destroyed StatusScene is seen as gone only after a frame.
		Host.Frames(1);
		Assert.True(status == null);
		Assert.Same(purchase, GameObject.Find("PurchaseScene"));
		SC.CreateDirectories("StatusScene", 1);
		Assert.NotNull(GameObject.Find("StatusScene"));
		// Asking for the scene already shown, with mode 2, keeps it.
		SC.CreateDirectories("StatusScene", 2);
		Assert.NotNull(GameObject.Find("StatusScene"));
		// A scene taken from the cache and then destroyed is built anew when asked for again.
		SC.CreateDirectories("PurchaseScene", 1);
		SC.CreateDirectories("StatusScene", 2);
		Host.Frames(1);
		SC.CreateDirectories("PurchaseScene", 1);
		Assert.NotNull(GameObject.Find("PurchaseScene"));
		// A prefab three folder levels deep loads from its whole path.
		Engine.Prefab("Deep/A/B/Leaf", go => { });
		SC.dirList = new TextAsset { text = "Deep\nDeep/A\nDeep/A/B\nDeep/A/B/Leaf.prefab" };
		SC.CreateDirectories("Deep", 0);
		Assert.NotNull(GameObject.Find("Deep/A/B/Leaf"));
		// Building the new tree adds no second CommonScene root.
		Assert.Equal(1, Engine.FindAll<Transform>().Count(t => t.parent == null && t.name == "CommonScene"));
	}
}
