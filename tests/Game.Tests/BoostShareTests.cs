// Boost with chips, share for a reward (and the screenshot share), review reward, offer wall and
// interstitials, then the rules beneath them. Chips live on the server stand-in (Host.Server).
using System;
using System.IO;
using System.Net.Http;
using SylaRiaFramework;
using UnityEngine;
using Xunit;

public class BoostShareTests
{
	/// <summary>
	/// Shared by every test in the class; with the proxy turned off, requests go straight to
	/// Host.Server's URL.
	/// </summary>
	static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false });
	/// <summary>
	/// Prefix of the shared popup's path; tests append a child name such as bt_buy, bt_close or
	/// bt_AndroidShare, so it ends in a slash.
	/// </summary>
	const string Popup = "CommonScene/Popup/PopupManager/Popup/";

	/// <summary>
	/// Reads the server's chip count with a blocking GET. Unlike SetChips it does not start the
	/// World, so a test calls SetChips first.
	/// </summary>
	static int Chips() { return int.Parse(http.GetStringAsync(Host.Server.Url + "/chip.php").Result); }

	/// <summary>
	/// Each chip test calls this first: it starts the World when no server exists yet, then sets
	/// the chip count and waits for the request, so the game starts against that count.
	/// </summary>
	static void SetChips(int n)
	{
		if (Host.Server == null) World.Start();
		http.GetStringAsync(Host.Server.Url + "/chip.php?chip=" + n).Wait();
	}

	/// <summary>A day of its own on the server's clock, so its share count starts at 0.</summary>
	static void ShareDay(int day) { Host.Server.Now = () => new DateTime(2001, 1, day, 12, 0, 0, DateTimeKind.Utc); }

	/// <summary>
	/// Opens the purchase scene from the scene-select bar and gives it half a second to build its
	/// buttons.
	/// </summary>
	static void ToPurchase()
	{
		World.Run("tap CommonScene/SceneSelect/PurchaseButton");
		Host.Wait(0.5f);
	}

	[Fact]
	public void BoostBoughtWithServerChipsSpeedsProductionForItsTime()
	{
		// 100 chips buy one bt_buy1 boost and leave 80, so that boost costs 20. Speed is saved at
		// 3 so the boosted text can be compared with the plain one.
		SetChips(100);
		World.StartInMain("prod", "50", "AutoProd0AutoProdNum", "3", "speed", "3");
		DataManager dm = DataManager.Instance;
		ToPurchase();
		World.Run("tap PurchaseScene/BoostStart/BoostStart");
		Assert.EndsWith("所持闇の栄養剤数:100個", World.Text("BoostPopup/Popup/Explain"));
		World.Run("tap BoostPopup/Popup/bt_buy1");
		// A successful buy closes the popup by itself; chips are read only after it has gone.
		World.Until(() => GameObject.Find("BoostPopup") == null);
		Assert.Equal(80, Chips());
		Assert.Equal(decimal.Parse(Server.GetBind("boostx")), dm.boostX);
		Assert.StartsWith("ブースト残り時間:0:0:5", World.Text("CommonScene/ScoreBoard/BoostTimer"));
		// While the boost runs the speed shows 6.0, twice the saved 3, and the timer text counts
		// down.
		Assert.Equal("6.0/秒", World.Text("CommonScene/ScoreBoard/SpeedText"));
		// Waiting the boost time read from the bind file ends the boost: the timer text empties
		// and the speed falls back to 3.0.
		Host.Wait(float.Parse(Server.GetBind("boosttime")));
		Assert.Equal("", World.Text("CommonScene/ScoreBoard/BoostTimer"));
		Assert.Equal("3.0/秒", World.Text("CommonScene/ScoreBoard/SpeedText"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void SharingPaysTwentyChipsAndTheScreenshotOpensItsSharePopup()
	{
		SetChips(5);
		World.StartInMain("prod", "50");
		// The finally block puts real UTC time back on the server's clock, so later tests do not
		// run on this pinned day.
		ShareDay(1);
		try
		{
			ToPurchase();
			World.Run("tap PurchaseScene/Share/Share");
			// Printed captures what the tap writes; the share request shows up there as a tagged
			// line.
			string printed = World.Printed(() => World.Run("tap " + Popup + "bt_AndroidShare"));
			Assert.Contains("[Twitter] ", printed);
			// The reward arrives asynchronously, so the server is polled until it holds 5 + 20 =
			// 25.
			World.Until(() => Chips() == 25);
			World.Run("tap " + Popup + "bt_close");

			World.Run("tap CommonScene/SceneSelect/ProdButton");
			// The screenshot button writes Img/src.png under persistentDataPath and opens the same
			// share popup with shareType "screenshot"; that share then carries the image path.
			World.Run("tap ProdScene/CaptureScreenShot/CaptureScreenShotButton");
			World.Until(() => GameObject.Find(Popup + "bt_AndroidShare") != null);
			Assert.True(File.Exists(Application.persistentDataPath + "/Img/src.png"));
			Assert.Equal("screenshot", PopupInit.Instance.shareType);
			printed = World.Printed(() => World.Run("tap " + Popup + "bt_AndroidShare"));
			Assert.Contains("image: " + Application.persistentDataPath + "/Img/src.png", printed);
			Assert.Empty(Engine.Errors);
		}
		finally { Host.Server.Now = () => DateTime.UtcNow; }
	}

	[Fact]
	public void ReviewOpensTheStoreAndPaysAndTheOfferWallOpens()
	{
		SetChips(0);
		World.StartInMain("prod", "50");
		ToPurchase();
		// All four taps run inside one capture, so both the store link and the offer-wall line
		// land in printed.
		string printed = World.Printed(() =>
		{
			World.Run("tap PurchaseScene/Share/Review");
			World.Run("tap " + Popup + "bt_buy");
			// The review reward takes the chips from 0 to 20 before the offer wall is opened.
			World.Until(() => Chips() == 20);
			World.Run("tap PurchaseScene/Ad/FreeAD");
			World.Run("tap " + Popup + "bt_buy");
		});
		Assert.Contains("[OpenURL] " + Server.GetBind("review_url"), printed);
		Assert.Contains("[CAReward] OpenWall", printed);
		Assert.Null(GameObject.Find(Popup));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>
	/// bt_buy1 with 19 chips is one short of its 20-chip cost: the shake sound plays, the 19 stay
	/// and boostX stays 0. bt_buy4 with 160 chips spends all 160 and sets boostX to 8.
	/// </summary>
	[Theory]
	[InlineData("bt_buy1", 19, 19, 0)]
	[InlineData("bt_buy4", 160, 0, 8)]
	public void BoostBuyNeedsTheChipsItCostsElseShakesAndSpendsNothing(string button, int chips, int left, int boostX)
	{
		SetChips(chips);
		World.StartInMain("prod", "50");
		ToPurchase();
		World.Run("tap PurchaseScene/BoostStart/BoostStart");
		string printed = World.Printed(() => World.Run("tap BoostPopup/Popup/" + button));
		Assert.Equal(boostX == 0, printed.Contains("se2"));
		// A refused buy leaves the popup open, so it is closed here; a successful one closes
		// itself. Both cases then wait for it to go.
		if (boostX == 0) World.Run("tap BoostPopup/Popup/bt_close");
		World.Until(() => GameObject.Find("BoostPopup") == null);
		Assert.Equal(left, Chips());
		Assert.Equal(boostX, DataManager.Instance.boostX);
	}

	[Fact]
	public void SharesPayOnlyWhileTheServersDailyLimitAllows()
	{
		SetChips(0);
		World.StartInMain("prod", "50");
		ShareDay(2);
		try
		{
			// Each share pays 20 until the server's daily limit: the third share reaches 60, and
			// the fourth and fifth pay nothing.
			int[] expected = { 20, 40, 60, 60, 60 };
			for (int i = 0; i < expected.Length; i++)
			{
				// The share callbacks act on this flag: it is set before each one, and the
				// callback clears it once it is done.
				App.isPostBoost = true;
				// Alternating the two callbacks shows that both count toward the same daily limit.
				if (i % 2 == 0) SNSManager.Instance.OnPostTwitter("OK");
				else SNSManager.Instance.OnPostFacebook("OK");
				World.Until(() => !App.isPostBoost);
				// The local count is checked first; the server's copy is polled, since it may land
				// later.
				Assert.Equal(expected[i], User.chip);
				World.Until(() => Chips() == expected[i]);
			}
			// A new day starts a new count, so the next share pays again: 60 + 20 = 80.
			ShareDay(3);
			App.isPostBoost = true;
			SNSManager.Instance.OnPostTwitter("OK");
			World.Until(() => !App.isPostBoost);
			Assert.Equal(80, User.chip);
		}
		finally { Host.Server.Now = () => DateTime.UtcNow; }
	}

	/// <summary>
	/// The doku1 achievement's share has no image to send. Both callbacks print NotFound, the flag
	/// stays false, and half a second later no chip has been paid on either side.
	/// </summary>
	[Fact]
	public void SharingAMissingImageAnswersNotFoundAndGivesNothing()
	{
		SetChips(0);
		World.StartInMain("prod", "50");
		World.Run("tap CommonScene/SceneSelect/StatusButton");
		World.Until(() => GameObject.Find("StatusScene/Achievement/Achievement/doku1/AchieveButton") != null);
		Host.Wait(0.2f);
		World.Run("tap StatusScene/Achievement/Achievement/doku1/AchieveButton");
		string printed = World.Printed(() => World.Run("tap " + Popup + "bt_AndroidShare"));
		Assert.Contains("OnPostTwitter NotFound", printed);
		Assert.Contains("OnPostFacebook NotFound", printed);
		Assert.False(App.isPostBoost);
		Host.Wait(0.5f);
		Assert.Equal(0, User.chip);
		Assert.Equal(0, Chips());
	}

	[Fact]
	public void ReviewPaysOncePerInstallEvenAcrossLaunches()
	{
		SetChips(0);
		// Both launches use the same save folder. After each review tap the chips read 20, not 40,
		// and the file named by is_review_file exists in that folder, so the second launch pays
		// nothing.
		string save = World.PastTutorial("prod", "50");
		for (int launch = 0; launch < 2; launch++)
		{
			World.Start(save);
			World.Until(() => GameObject.Find("ProdScene") != null && ServerManager.Instance.isServerInited);
			Host.Wait(0.5f);
			ToPurchase();
			World.Run("tap PurchaseScene/Share/Review");
			World.Run("tap " + Popup + "bt_buy");
			// Gives a second payment time to land before the server is compared with the local
			// count.
			Host.Wait(2.5f);
			World.Until(() => Chips() == User.chip);
			Assert.Equal(20, Chips());
			Assert.True(File.Exists(Path.Combine(save, Server.GetBind("is_review_file"))));
			World.Run("quit");
		}
	}

	[Fact]
	public void EveryInterstitialCntthSceneChangeRequestsAnInterstitial()
	{
		World.StartInMain("prod", "50");
		// interstitial_cnt from the bind file is the period. The global counter is reset so that
		// counting starts with this loop.
		int cnt = int.Parse(Server.GetBind("interstitial_cnt"));
		Global.interstitial_cnt = 0;
		for (int i = 1; i <= 2 * cnt; i++)
		{
			// Alternating two buttons makes every tap a real scene change. With a period of 3,
			// taps 3 and 6 request an interstitial and the rest do not.
			string button = i % 2 == 1 ? "PurchaseButton" : "ProdButton";
			string printed = World.Printed(() => World.Run("tap CommonScene/SceneSelect/" + button));
			Assert.Equal(i % cnt == 0, printed.Contains("[AdMob] RequestInterStitial"));
		}
	}

	[Fact]
	public void AdmodeZeroTakesAwayTheReviewAndOfferWallButtons()
	{
		string bind = Path.Combine(AppContext.BaseDirectory, "Resources", "DataFile", "Bind.txt");
		string original = File.ReadAllText(bind);
		try
		{
			// Rewrites the bind file in place and reloads it. Replace changes nothing if the file
			// lacks that exact tab-separated line.
			File.WriteAllText(bind, original.Replace("admode\t1", "admode\t0"));
			Server.SetBind();
			World.StartInMain("prod", "50");
			ToPurchase();
			// With admode 0 the share button stays, while the review and offer-wall buttons are
			// not built.
			Assert.NotNull(GameObject.Find("PurchaseScene/Share/Share"));
			Assert.Null(GameObject.Find("PurchaseScene/Share/Review"));
			Assert.Null(GameObject.Find("PurchaseScene/Ad/FreeAD"));
		}
		finally
		{
			// Restores the bind file and reloads it, so later tests see the first value.
			File.WriteAllText(bind, original);
			Server.SetBind();
		}
	}
}
