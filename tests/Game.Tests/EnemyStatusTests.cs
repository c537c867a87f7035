// Enemies, and status, achievements and story replay, then the rules beneath them.
using UnityEngine;
using Xunit;

public class EnemyStatusTests
{
	[Fact]
	public void EnemyComesAfterTheIntervalAttacksIsTappedAwayAndShowsInTheLog()
	{
		World.StartInMain("prod", "50");
		// EnemyMark on the score board is on only while an enemy is out.
		EnemyManager em = EnemyManager.Instance;
		DataManager dm = DataManager.Instance;
		Renderer mark = GameObject.Find("CommonScene/ScoreBoard/EnemyMark").GetComponent<Renderer>();
		Assert.False(em.isAppear);
		// Prod 1000 is set before the interval runs out, so an enemy can be drawn (none comes
		// below 100) and has points to take.
		dm.Prod = 1000;
		// Ten seconds before appearTime nothing has come yet.
		Host.Wait(em.appearTime - 10);
		Assert.False(em.isAppear);
		World.Until(() => em.isAppear);
		string key = em.key;
		Assert.True(dm.tableEnemy.ContainsKey(key));
		World.Until(() => GameObject.Find("EnemyManager/" + key + "/DamageTemplate") != null);
		Assert.True(mark.enabled);
		// The first attack shows the points taken as a minus number with group separators.
		Assert.Equal("-" + (1000m - dm.Prod).ToString("N0"), World.Text("EnemyManager/" + key + "/DamageTemplate"));
		decimal lost = 1000m - dm.Prod;
		// It stands still between attacks; put it where no button lies in front of it (its draw is random).
		CommonSetting at = GameObject.Find("EnemyManager/" + key).GetComponent<CommonSetting>();
		at.x = 150;
		at.y = 300;
		Host.Wait(0.1f);
		// Tapping it away puts it first in the enemy log with the status 倒した and the points it
		// took, and counts one enemy beaten.
		World.Run("tap EnemyManager/" + key);
		Assert.False(em.isAppear);
		Assert.Equal(new[] { key, "倒した" }, new[] { dm.enemyNameLog[0], dm.enemyStatusLog[0] });
		// Compared to 20 decimal places.
		Assert.Equal(lost, dm.enemyDestroyLog[0], 20);
		Assert.Equal(1m, dm.enemyBreakOnApp);
		Host.Wait(0.2f);
		// The mark goes off a moment after the enemy is gone.
		Assert.False(mark.enabled);

		World.Run("tap CommonScene/SceneSelect/StatusButton");
		// The log row is filled after the scene builds, so the test waits for its text. Tapping
		// the row opens a popup titled with column 2 of the enemy's table row.
		World.Until(() => World.Text("StatusScene/EnemyLog/EnemyLog0/LogMes") != string.Empty);
		Assert.Equal("-" + lost.ToString("N0") + "個", World.Text("StatusScene/EnemyLog/EnemyLog0/LogMes"));
		World.Run("tap StatusScene/EnemyLog/EnemyLog0");
		Assert.Equal(dm.tableEnemy[key][2], World.Text("CommonScene/Popup/PopupManager/Popup/Title"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void StatusShowsCountersAndAchievementsAndAStoryAchievementReplaysItsStory()
	{
		// The saved counters for taps, encounters and beaten enemies show as values 4, 5 and 6 of
		// the status board.
		World.StartInMain("prod", "50", "TOUCH", "7", "ENEMYENCOUNT", "3", "ENEMYBREAK_ON_APP", "2");
		DataManager dm = DataManager.Instance;
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		World.Until(() => GameObject.Find("StatusScene/Achievement/Achievement/story0/AchieveButton") != null);
		Host.Wait(0.2f);
		string[] labels = World.Text("StatusScene/Board/StatusLeftBoard").Split('\n');
		// Labels come from the StatusBoard row starting at column 2, so label 0 is column 2 and
		// label 8 is column 10.
		Assert.Equal(dm.tableSomething["StatusBoard"][2], labels[0]);
		Assert.Equal(dm.tableSomething["StatusBoard"][10], labels[8]);
		string[] values = World.Text("StatusScene/Board/StatusBoard").Split('\n');
		Assert.Equal(new[] { "7", "3", "2" }, new[] { values[4], values[5], values[6] });
		// Only earned achievements join the grid: doku1 is shown, and AutoProd0, with no producer
		// bought, is not.
		Assert.NotNull(GameObject.Find("StatusScene/Achievement/Achievement/doku1"));
		Assert.Null(GameObject.Find("StatusScene/Achievement/Achievement/AutoProd0"));

		// The story0 achievement's popup replays its story: the buy button loads Story, and
		// skipping returns to Main.
		World.Run("tap StatusScene/Achievement/Achievement/story0/AchieveButton");
		Assert.Equal(dm.tableAchievement["story0"][1], World.Text("CommonScene/Popup/PopupManager/Popup/Title"));
		World.Run("tap CommonScene/Popup/PopupManager/Popup/bt_buy");
		World.Until(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null);
		Assert.Equal("Story", Application.loadedLevelName);
		World.Run("tap StoryManager/SkipButton(Clone)");
		World.Until(() => GameObject.Find("ProdScene") != null);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// Writes the space-separated weights into column 5 of doku1, doku2 and doku3 in turn, the
	/// column these tests use as the draw weight.
	/// </summary>
	static void Weights(string weights)
	{
		string[] w = weights.Split(' ');
		for (int i = 0; i < w.Length; i++) DataManager.Instance.tableEnemy["doku" + (i + 1)][5] = w[i];
	}

	/// <summary>
	/// With one weight set, only that enemy can be drawn; with Prod 99, no enemy appears whatever
	/// the weights.
	/// </summary>
	[Theory]
	[InlineData("5 0 0", 1000, "doku1")]
	[InlineData("0 3 0", 1000, "doku2")]
	[InlineData("0 0 2", 1000, "doku3")]
	[InlineData("5 3 2", 99, "")]
	public void EnemyIsDrawnByTheTableWeightsOnceProdReaches100(string weights, int prod, string drawn)
	{
		World.StartInMain("prod", "50");
		EnemyManager em = EnemyManager.Instance;
		Weights(weights);
		DataManager.Instance.Prod = prod;
		Host.Wait(em.appearTime + 1);
		Assert.Equal(drawn, em.isAppear ? em.key : "");
	}

	[Fact]
	public void AttacksTakeTheEnemysShareOfProdAndEnergyOnlyInTwoParameterMode()
	{
		World.StartInMain("prod", "50");
		EnemyManager em = EnemyManager.Instance;
		DataManager dm = DataManager.Instance;
		// Only doku2 can be drawn.
		Weights("0 3 0");
		dm.Prod = 900;
		World.Until(() => em.isAppear);
		// Column 3 of the Enemy row in tableSomething is how long it stays; one second more and it
		// has left.
		Host.Wait(float.Parse(dm.tableSomething["Enemy"][3]) + 1);
		Assert.False(em.isAppear);
		Assert.Equal("逃げた", dm.enemyStatusLog[0]);
		// It took 900 − 720 = 180, a fifth of the points, and leaving counts no enemy beaten.
		// Rounding to 10 places drops the decimal tail.
		Assert.Equal(720m, decimal.Round(dm.Prod, 10));
		Assert.Equal(180m, decimal.Round(dm.enemyDestroyLog[0], 10));
		Assert.Equal(0m, dm.enemyBreakOnApp);
		// An unknown key takes nothing, and outside two-parameter mode OnDamage returns 0 and
		// energy stays at 100.
		Assert.Equal(0m, em.OnDestroyed("nobody", 3, 900));
		Assert.Equal(0f, em.OnDamage("doku2", 3, 100));
		Assert.Equal(100f, dm.energy);
		try
		{
			Global.isTwoParamater = true;
			// With the flag on, the same call returns 20/3 ≈ 6.667 and takes that much energy. The
			// finally block turns the flag off again for other tests.
			Assert.Equal(20f / 3, em.OnDamage("doku2", 3, 100), 4);
			Assert.Equal(100f - 20f / 3, dm.energy, 4);
		}
		finally { Global.isTwoParamater = false; }
	}

	[Fact]
	public void EnemyLogKeepsTheLastFourNewestFirst()
	{
		World.StartInMain("prod", "50");
		DataManager dm = DataManager.Instance;
		// Five pushes, each with damage i and destroy i × 10; the fifth pushes doku1 out of the
		// four slots.
		for (int i = 1; i <= 5; i++) dm.PushEnemyLog("doku" + i, "s" + i, i, i * 10);
		Assert.Equal(new[] { "doku5", "doku4", "doku3", "doku2" }, dm.enemyNameLog);
		Assert.Equal(new[] { "s5", "s4", "s3", "s2" }, dm.enemyStatusLog);
		Assert.Equal(new[] { 5f, 4f, 3f, 2f }, dm.enemyDamageLog);
		Assert.Equal(new[] { 50m, 40m, 30m, 20m }, dm.enemyDestroyLog);
	}

	[Fact]
	public void TapsAndBuysEarnAchievementsThatJoinTheGrid()
	{
		World.StartInMain("prod", "50");
		DataManager dm = DataManager.Instance;
		dm.Prod = 1000;
		string[] keys = { "touchProd0", "AutoProd0", "AutoProd0UP1" };
		// Each of the three starts unearned.
		foreach (string k in keys) Assert.Equal(0, dm.achievement[k]);
		World.Run("tap ProdScene/TouchProd/TouchProd");
		Assert.Equal(1, dm.achievement["touchProd0"]);
		World.Run("tap ProdScene/AutoProd/AutoProd0/AddAutoProd0");
		World.Run("tap CommonScene/Popup/PopupManager/Popup/bt_buy");
		Assert.Equal(1, dm.achievement["AutoProd0"]);
		World.Run("tap CommonScene/Popup/PopupManager/Popup/bt_close");
		World.Run("tap CommonScene/SceneSelect/PurchaseButton");
		// Half a second lets the shop build before its item is tapped.
		Host.Wait(0.5f);
		World.Run("tap PurchaseScene/TuneUpItem/TuneUpItem/AutoProd0UP1/BG");
		World.Run("tap CommonScene/Popup/PopupManager/Popup/bt_buy");
		Assert.Equal(1, dm.achievement["AutoProd0UP1"]);
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		Host.Wait(0.5f);
		// The status grid shows a button for each newly earned achievement.
		foreach (string k in keys) Assert.NotNull(GameObject.Find("StatusScene/Achievement/Achievement/" + k + "/AchieveButton"));
	}
}

