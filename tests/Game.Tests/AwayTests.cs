// Away time (pause, resume, quit and relaunch) and two-parameter mode (energy, death, the ending),
// with the rules beneath them. Time moves through the server's and the notification side's clocks.
using System;
using UnityEngine;
using Xunit;

public class AwayTests : IDisposable
{
	/// <summary>
	/// Path of the shared popup; its bt_buy child is the confirm button, tapped below both to close
	/// the death popup and to buy an item.
	/// </summary>
	const string Popup = "CommonScene/Popup/PopupManager/Popup";

	/// <summary>
	/// xUnit disposes the class after each test; the clocks and Global.isTwoParamater are static,
	/// so without this reset a test's fake time or mode would carry into the next. Host.Server is
	/// checked because it may be null.
	/// </summary>
	public void Dispose()
	{
		if (Host.Server != null) Host.Server.Now = () => DateTime.UtcNow;
		BraradorNotification.Now = () => DateTime.UtcNow;
		Global.isTwoParamater = false;
	}

	/// <summary>
	/// Turns the game's stored Unix seconds into a DateTime, so the server clock can be set
	/// relative to a saved pause time, e.g. At(1000045) is 45 s after onPauseTime 1000000.
	/// </summary>
	static DateTime At(double unixSeconds) { return DateTime.UnixEpoch.AddSeconds(unixSeconds); }

	/// <summary>Pauses, lets `seconds` pass on the server (and `device` on the notification side), resumes and waits for the credit.</summary>
	static void Away(double seconds, double device)
	{
		DateTime start = DateTime.UtcNow;
		// The notification clock is frozen at start before the pause, so the away interval it
		// reports on resume is exactly `device` seconds.
		BraradorNotification.Now = () => start;
		World.Run("pause");
		double pausedAt = DataManager.Instance.onPauseTime;
		BraradorNotification.Now = () => start.AddSeconds(device);
		// The server clock is set from the pause time the game itself recorded, so its gap is
		// exactly `seconds` whatever real time passed during the test.
		Host.Server.Now = () => At(pausedAt + seconds);
		World.Run("resume");
		// The credit for the away time is not finished when resume returns, so the test waits for
		// isCalced before anything asserts on it.
		World.Until(() => BackGroundManager.Instance.isCalced);
	}

	/// <summary>The notification plugin answering with a fixed message (what a device reports).</summary>
	class Plugin
	{
		public string Message;
		public void startService(int[] have, int interval, double maxprod, double speed, double prod, float energy, float damage, bool two, string[] enemyInfo, string[] message) { }
		public string stopService() { return Message; }
	}

	[Fact]
	public void PauseHandsOverResumeCreditsTheNotificationAndRelaunchCreditsTheQuitGap()
	{
		World.StartInMain("speed", "2", "WeaponAAWeaponNum", "2", "WeaponABWeaponNum", "2");
		string save = Application.persistentDataPath;
		DataManager DM = DataManager.Instance;

		// With both clocks agreeing at 130 s, the notification is used, so Prod matches
		// NotificationManager's figure and both enemies are logged as fled.
		Away(130, 130);
		Assert.Equal("false", DM.isQuitBack);
		Assert.Equal(NotificationManager.Instance._prod, DM.Prod);
		Assert.Equal(new[] { "逃げた", "逃げた" }, new[] { DM.enemyStatusLog[0], DM.enemyStatusLog[1] });
		Assert.Equal(2, DM.WeaponNum["WeaponAA"]);

		// Quitting stores onPauseTime and the current Prod; the relaunch below measures its gap
		// from these two values.
		World.Run("quit");
		decimal prod = DM.Prod;
		double quitAt = DM.onPauseTime;
		Assert.Empty(Engine.Errors);

		// 150 s away with the app closed: two 60 s steps of speed 2, the last 30 s dropped; weapons meet both enemies.
		World.Start(save);
		Host.Server.Now = () => At(quitAt + 150);
		World.Until(() => DataManager.Instance.isLoadedAll && DataManager.Instance.isQuitBack == "false");
		DM = DataManager.Instance;
		Assert.Equal(prod + 240m, DM.Prod);
		Assert.Equal(new[] { "倒した", "倒した" }, new[] { DM.enemyStatusLog[0], DM.enemyStatusLog[1] });
		// The start had two of each weapon, four in all; two remain after both fights, and the
		// test does not fix which kind was spent.
		Assert.Equal(2, DM.WeaponNum["WeaponAA"] + DM.WeaponNum["WeaponAB"]);
		// Two enemies defeated while away, matching the two 倒した entries.
		Assert.Equal(2m, DM.enemyBreakOnBack);
		Assert.Empty(Engine.Errors);
	}

	// The notification's interval is trusted unless it is 60 s or more longer than the server's gap, or -60 s or less.
	[Theory]
	[InlineData(130, 130, "逃げた")]
	[InlineData(185, 130, "逃げた")]
	[InlineData(190, 130, "倒した")]
	[InlineData(-60, 130, "倒した")]
	public void ResumeFallsBackToItsOwnReckoningWhenTheIntervalsDisagree(double device, double server, string lastEnemy)
	{
		World.StartInMain("speed", "2", "WeaponAAWeaponNum", "2", "WeaponABWeaponNum", "2");
		Away(server, device);
		Assert.Equal(lastEnemy, DataManager.Instance.enemyStatusLog[0]);
	}

	[Fact]
	public void FallBackCreditsAGapShorterThanOneStepInProportionWithoutEnemies()
	{
		// The save claims a quit at Unix time 1000000; the server then reads 45 s later, three
		// quarters of a 60 s step. At speed 2 that credits 45 × 2 = 90 and meets no enemy.
		string save = World.PastTutorial("speed", "2", "isQuitBack", "true", "onPauseTime", "1000000");
		World.Start(save);
		Host.Server.Now = () => At(1000045);
		World.Until(() => DataManager.Instance.isLoadedAll && DataManager.Instance.isQuitBack == "false");
		Assert.Equal(90m, DataManager.Instance.Prod);
		Assert.Equal(0m, DataManager.Instance.enemyEncount);
	}

	[Fact]
	public void ResumeWithoutServerTimeCountsNoTimeAway()
	{
		World.StartInMain();
		DataManager.Instance.OnAppTime = 130;
		World.Run("pause");
		// Points the game's server at an address where the request fails, so the resume gets no
		// server time and must count nothing.
		Environment.SetEnvironmentVariable("GAME_SERVER", "http://127.0.0.1:1");
		World.Run("resume");
		World.Until(() => BackGroundManager.Instance.isCalced);
		Assert.Equal(0m, DataManager.Instance.enemyEncount);
	}

	// "seconds,weapons,prod,sumprod,maxprod,energy,log…": N1 rounding, weapons by position, enemies by "n|damage destroy|status".
	[Theory]
	[InlineData(false, 0f)]
	[InlineData(true, 4f)]
	public void NotificationMessageIsParsedAndCredited(bool two, float damage)
	{
		Global.isTwoParamater = two;
		World.Start(World.PastTutorial("WeaponAAWeaponNum", "1"));
		// Fields in order: 130 s; weapons 2|1 give AA=2 and AB=1; prod 500.26 rounds to 500.3;
		// sumprod adds 260; maxprod 600.04 rounds to 600; energy 40. The enemy entries are logged
		// last first: 1|0 5|0 (doku1, 5, status 0, fled) becomes index 0, and 3|4 12.34|1 (doku3,
		// 12.3, status 1, defeated) becomes index 1. Its damage 4 counts only in two-parameter
		// mode.
		var plugin = new Plugin { Message = "130,2|1,500.26,260,600.04,40,3|4 12.34|1,1|0 5|0" };
		Engine.RegisterJava(BraradorNotification.ClassName, plugin);
		World.Until(() => GameObject.Find("ProdScene") != null && DataManager.Instance.isLoadedAll);
		Host.Wait(0.5f);
		DataManager DM = DataManager.Instance;
		// Captured so the assertion checks only the 260 that the message adds.
		decimal sumprod = DM.sumprod;

		Away(130, 130);
		Assert.Equal(500.3m, DM.Prod);
		Assert.Equal(sumprod + 260m, DM.sumprod);
		Assert.Equal(600m, DM.maxprod);
		Assert.Equal(40f, DM.energy);
		Assert.Equal(new[] { 2, 1 }, new[] { DM.WeaponNum["WeaponAA"], DM.WeaponNum["WeaponAB"] });
		Assert.Equal(new[] { "doku1", "doku3" }, new[] { DM.enemyNameLog[0], DM.enemyNameLog[1] });
		Assert.Equal(new[] { "逃げた", "倒した" }, new[] { DM.enemyStatusLog[0], DM.enemyStatusLog[1] });
		Assert.Equal(new[] { 5m, 12.3m }, new[] { DM.enemyDestroyLog[0], DM.enemyDestroyLog[1] });
		Assert.Equal(damage, DM.enemyDamageLog[1]);
		Assert.Equal(damage, DM.enemyDamage);
		Assert.Equal(2m, DM.enemyEncount);
		Assert.Equal(1m, DM.enemyBreakOnBack);
	}

	[Fact]
	public void TwoParameterModeDrainsEnergyToDeathWhoseOkRestartsWithTenseiCounted()
	{
		Global.isTwoParamater = true;
		World.StartInMain();
		DataManager DM = DataManager.Instance;
		// In two-parameter mode, energy drains by itself until death. Dying shows the 残念 popup,
		// refills energy to 100 and raises tensei to 2.
		World.Until(() => DM.isDead);
		Assert.Equal("残念", World.Text(Popup + "/Title"));
		Assert.Equal(100f, DM.energy);
		Assert.Equal(2, DM.tensei);

		World.Run("tap " + Popup + "/bt_buy");
		Assert.False(DM.isDead);
		Assert.Null(GameObject.Find(Popup));
		DM.energy = 40f;
		Host.Frames(1);
		// The bar's x scale is energy out of 100: 40 gives 0.4. One frame is needed for the bar to
		// pick up the new value.
		Assert.Equal(0.4f, GameObject.Find("CommonScene/ScoreBoard/EnergyBar/energy").transform.localScale.x, 3);
		DM.Prod = 500;
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		Assert.StartsWith("2回目の人生\n通算BONSAI力", World.Text("StatusScene/Board/StatusLeftBoard"));
		Assert.Equal(10, World.Text("StatusScene/Board/StatusBoard").Split('\n').Length - 1);
		// A second death resets Prod from 500 to 0, counts tensei 3 and returns to ProdScene.
		World.Until(() => DM.isDead);
		Assert.Equal(0m, DM.Prod);
		Assert.Equal(3, DM.tensei);
		Assert.NotNull(GameObject.Find("ProdScene"));
		Assert.Empty(Engine.Errors);
	}

	[Theory]
	[InlineData(false, 0f)]
	[InlineData(true, 8f)]
	public void EnemyTakesItsDamageShareOfEnergyOnlyInTwoParameterMode(bool two, float taken)
	{
		World.StartInMain();
		// The flag is set after start, so only OnDamage runs in the chosen mode; energy falls by
		// exactly the returned share, 80 to 72 in two-parameter mode.
		Global.isTwoParamater = two;
		DataManager.Instance.energy = 80f;
		Assert.Equal(taken, EnemyManager.Instance.OnDamage("doku2", 2, 80f));
		Assert.Equal(80f - taken, DataManager.Instance.energy);
	}

	[Fact]
	public void EnergyItemRestoresEnergyUpToFull()
	{
		World.StartInMain("prod", "1000", "energy", "20");
		World.Run("tap CommonScene/SceneSelect/PurchaseButton");
		string item = "PurchaseScene/TuneUpItem/TuneUpItem/energy1/BG";
		// Taps only count once the item button exists and has finished updating.
		World.Until(() => GameObject.Find(item) != null && GameObject.Find(item).GetComponent<ItemButton>().isUpdate);
		foreach (float energy in new[] { 70f, 100f })
		{
			World.Run("tap " + item);
			World.Run("tap " + Popup + "/bt_buy");
			Assert.Equal(energy, DataManager.Instance.energy);
		}
	}

	[Fact]
	public void EndingDialogShowsOnceAtOneKeiAndMarksStory9()
	{
		// 10000000000000000 is one 京. A single tap reaches it, shows the ending dialog, marks
		// story9 and stores END_DIALOG, so the second tap shows nothing.
		World.StartInMain("prod", "10000000000000000");
		World.Run("tap ProdScene/TouchProd/TouchProd");
		Assert.Equal("1京のBONSAI力達成！！", World.Dialog);
		Assert.Equal("true", DataManager.Instance.itemAnnotation["story9"]);
		Assert.Equal("true", Memorizer.GetString("END_DIALOG"));
		World.Run("ok");
		World.Run("tap ProdScene/TouchProd/TouchProd");
		Assert.Null(World.Dialog);
		Assert.Empty(Engine.Errors);
	}
}
