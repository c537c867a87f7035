// The economy: tap, production over time, producers, shop items, weapons; then the
// rules beneath them: cost growth, producer unlocks, item unlocks and effects, weapon limit, short BONSAI力.
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	const string Tap = "tap ProdScene/TouchProd/TouchProd";
	const string Popup = "CommonScene/Popup/PopupManager/Popup/";
	const string Buy = "tap " + Popup + "bt_buy";
	const string Shop = "PurchaseScene/TuneUpItem/TuneUpItem/";
	const string Weapon = "PurchaseScene/Weapon/WeaponAA/WeaponButton";
	const string Speed = "CommonScene/ScoreBoard/SpeedText";

	static DataManager DM { get { return DataManager.Instance; } }

	/// <summary>
	/// Returns null when that popup child is absent, which is how "no popup opened" shows up in the
	/// item-unlock theory.
	/// </summary>
	static string PopupText(string child)
	{
		GameObject go = GameObject.Find(Popup + child);
		return go == null ? null : go.GetComponent<TextMesh>().text;
	}

	/// <summary>Runs a command and returns what it printed (the sounds: se2 is the popup's shake).</summary>
	static string Heard(string command) { return World.Printed(() => World.Run(command)); }

	/// <summary>
	/// Opens the shop through the scene button and waits for its items and weapons. Init shows ProdScene
	/// again (mode 0) one second into Main, so the shop opens after Init is gone.
	/// </summary>
	static void OpenShop()
	{
		World.Until(() => GameObject.Find("Init") == null);
		World.Run("tap CommonScene/SceneSelect/PurchaseButton");
		// Items and weapons are built after the scene appears, so the helper waits for the first
		// item's background and the weapon button, then lets them settle.
		World.Until(() => GameObject.Find(Shop + "boost1/BG") != null && GameObject.Find(Weapon) != null);
		Host.Wait(0.5f);
	}

	[Fact]
	public void TapAddsTheTapValueCountsItShowsPlusNAndSendsKobitosThatFade()
	{
		// The starting save holds nothing, so each tap adds the base tap value of 1.
		World.StartInMain();
		World.Run(Tap);
		World.Run(Tap);
		Assert.Equal(2m, DM.Prod);
		Assert.Equal(2m, DM.touch);
		// Each tap shows +1 and sends one ProdObject. Six seconds later both kinds are gone, while
		// the two points stay.
		Assert.Equal("+1", Engine.FindAll<DamageTemplate>()[0].tm.text);
		Assert.Equal(2, Engine.FindAll<ProdObject>().Count);
		Host.Wait(6);
		Assert.Empty(Engine.FindAll<ProdObject>());
		Assert.Empty(Engine.FindAll<DamageTemplate>());
		Assert.Equal("BONSAI力: 2.0個", World.Text("CommonScene/ScoreBoard/ProdText"));
		Assert.Empty(Engine.Errors);
	}

	[Fact]
	public void FifteenthTapOfTheTutorialCallsItsNextStep()
	{
		World.Start();
		World.Until(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null);
		World.Run("tap StoryManager/SkipButton(Clone)");
		// Waits for the first dialog and for every table to load, since the dialog text checked
		// later comes from tableSomething.
		World.Until(() => World.Dialog != null && DM.isLoadedAll);
		World.Run("ok");
		// Fourteen taps leave no dialog; the fifteenth opens dialog Explain2.
		for (int i = 0; i < 14; i++) World.Run(Tap);
		Assert.Null(World.Dialog);
		World.Run(Tap);
		Assert.Equal(DM.tableSomething["Explain2"][1], World.Dialog);
	}

	[Fact]
	public void ProductionRunsAtTheSpeedTimesTheBoostWhileItLastsAndSendsKobitos()
	{
		// Saved speed 3 with boostX 2 shows 6.0 per second. Waiting for 3.0 lets the boost run
		// out, and the points gathered by then show that production ran while boosted.
		World.StartInMain("AutoProd0AutoProdNum", "3", "AutoProd0AutoProdStatus", "0", "speed", "3", "boost", "2", "boostX", "2");
		Assert.Equal("6.0/秒", World.Text(Speed));
		World.Until(() => World.Text(Speed) == "3.0/秒");
		decimal boosted = DM.Prod;
		Assert.True(boosted > 0);
		World.Until(() => Engine.FindAll<Kobito>().Count > 0);
		// After the boost, production keeps going at the base speed, which the producer's meter
		// also shows.
		Host.Wait(3);
		Assert.True(DM.Prod > boosted);
		Assert.Equal("3.0/秒", World.Text("ProdScene/AutoProd/AutoProd0/Meter"));
		Assert.Empty(Engine.Errors);
	}

	/// <summary>StatusChara raises the chara level by BONSAI力, StatusObject by speed and sets the stage of the level.</summary>
	[Theory]
	[InlineData("prod", "99", 0, false)]
	[InlineData("prod", "150", 1, false)]
	[InlineData("speed", "20000", 2, true)]
	public void CharaLevelAndStageFollowTheThresholds(string key, string value, int level, bool stage2)
	{
		// The save folder becomes persistentDataPath, so the screenshot lands inside it as the
		// Stage2 image. Prod 99 stays at level 0, prod 150 reaches 1, and speed 20000 reaches
		// level 2 and is the only case that sets the stage sprite.
		string save = World.PastTutorial(key, value);
		Application.persistentDataPath = save;
		Application.CaptureScreenshot("Img/ProdScene/Stage/Stage2.png");
		World.Start(save);
		World.Until(() => GameObject.Find("ProdScene/Stage/Stage") != null && DM.isLoadedAll);
		Host.Wait(1);
		Assert.Equal(level, DM.charaLevel);
		Assert.Equal(stage2, GameObject.Find("ProdScene/Stage/Stage").GetComponent<SpriteRenderer>().sprite != null);
	}

	[Fact]
	public void BuyingAProducerSpendsRaisesTheCostAddsSpeedAndOpensTheNextOne()
	{
		World.StartInMain("AutoProd0AutoProdNum", "2", "AutoProd0AutoProdStatus", "0", "speed", "2");
		// AutoProd1 is still shut: its popup shows ????? and has no buy button.
		DM.Prod = 1000;
		World.Run("tap ProdScene/AutoProd/AutoProd1/AddAutoProd1");
		Assert.Equal("?????", PopupText("Title"));
		Assert.Null(GameObject.Find(Popup + "bt_buy"));
		World.Run("tap " + Popup + "bt_close");
		World.Run("tap ProdScene/AutoProd/AutoProd0/AddAutoProd0");
		// The expected costs fit 15 × 1.15^n. At two owned the cost is 15 × 1.3225 ≈ 19.84, shown
		// as 20; spending 19.84 leaves about 980.16, hence the range.
		Assert.StartsWith("必要コスト:20\n個数:2", PopupText("Explain"));
		World.Run(Buy);
		Assert.InRange(DM.Prod, 980m, 981m);
		Assert.StartsWith("必要コスト:23\n個数:3", PopupText("Explain"));
		// Each AutoProd0 unit adds 1 to the speed and one Decoration object, so three units show
		// 3.0 and three decorations.
		Assert.Equal("3.0/秒", World.Text(Speed));
		Assert.Equal("ぼんさい係:3", World.Text("ProdScene/AutoProd/AutoProd0/Name"));
		Assert.Equal(3, Engine.FindAll<CommonSetting>().FindAll(c => c.gameObject.name == "Decoration").Count);
		World.Run("tap " + Popup + "bt_close");
		// Owning three AutoProd0 opens AutoProd1: its title is still hidden, but a buy button is
		// there now.
		World.Run("tap ProdScene/AutoProd/AutoProd1/AddAutoProd1");
		Assert.Equal("?????", PopupText("Title"));
		World.Run(Buy);
		Assert.Equal("ぼんさい畑", PopupText("Title"));
		// Buying AutoProd1 reveals its name and lifts the speed from 3.0 to 11.0, so one unit adds
		// 8.
		Assert.Equal("11.0/秒", World.Text(Speed));
		Assert.Equal(0, DM.autoprodStatus["AutoProd1"]);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>The first cost, times the factor for each unit owned (saved counts).</summary>
	[Theory]
	[InlineData("ProdScene/AutoProd/AutoProd0/AddAutoProd0", "AutoProd0AutoProdNum", "0", "必要コスト:15\n")]
	[InlineData("ProdScene/AutoProd/AutoProd0/AddAutoProd0", "AutoProd0AutoProdNum", "5", "必要コスト:30\n")]
	[InlineData(Weapon, "WeaponAAWeaponNum", "0", "必要コスト:50\n")]
	[InlineData(Weapon, "WeaponAAWeaponNum", "3", "必要コスト:169\n")]
	public void CostGrowsByTheFactorForEachOwnedUnit(string button, string key, string owned, string cost)
	{
		// Producer costs fit 15 × 1.15^n: at 5 owned, 15 × 2.011 ≈ 30.17, shown as 30. Weapon
		// costs fit 50 × 1.5^n: at 3 owned, 168.75, shown as 169.
		World.StartInMain(key, owned, "AutoProd0AutoProdStatus", "0");
		// The weapon button lives in the shop; the producer button is in the starting scene.
		if (button == Weapon) OpenShop();
		World.Run("tap " + button);
		Assert.StartsWith(cost, PopupText("Explain"));
	}

	/// <summary>AutoProd2 opens at AutoProd0 5 and AutoProd1 2: every listed count must be met.</summary>
	[Theory]
	[InlineData("5", "2", true)]
	[InlineData("6", "1", false)]
	[InlineData("4", "2", false)]
	public void ProducerOpensOnlyWhenEveryListedCountIsMet(string prod0, string prod1, bool open)
	{
		// Both producers are saved as open. The case 6 and 1 shows that a surplus of AutoProd0
		// does not make up for AutoProd1, and 4 and 2 shows the reverse.
		World.StartInMain("AutoProd0AutoProdNum", prod0, "AutoProd1AutoProdNum", prod1, "AutoProd0AutoProdStatus", "0", "AutoProd1AutoProdStatus", "0");
		World.Run("tap ProdScene/AutoProd/AutoProd2/AddAutoProd2");
		Assert.Equal("?????", PopupText("Title"));
		Assert.Equal(open, GameObject.Find(Popup + "bt_buy") != null);
		// The status ends at 1 when the buy button is there and at 2 when it is not.
		Assert.Equal(open ? 1 : 2, DM.autoprodStatus["AutoProd2"]);
	}

	[Fact]
	public void ShopItemUnlockedByTapsIsMarkedBoughtAndMakesTapsStronger()
	{
		// TOUCH 30 unlocks touchProd1, which carries an Annotation mark until its popup is first
		// opened.
		World.StartInMain("TOUCH", "30");
		DM.Prod = 500;
		OpenShop();
		Assert.NotNull(GameObject.Find(Shop + "touchProd1/Annotation"));
		World.Run("tap " + Shop + "touchProd1/BG");
		Assert.Equal("つよいタップ", PopupText("Title"));
		Assert.Null(GameObject.Find(Shop + "touchProd1/Annotation"));
		World.Run(Buy);
		// The item costs 100 of the 500, and the popup closes after the buy.
		Assert.Equal(400m, DM.Prod);
		// Find is given the popup's path without its trailing slash.
		Assert.Null(GameObject.Find(Popup.TrimEnd('/')));
		World.Run("tap CommonScene/SceneSelect/ProdButton");
		World.Until(() => GameObject.Find("ProdScene/TouchProd/TouchProd") != null);
		Host.Wait(0.5f);
		// After the upgrade, one tap adds 2 (400 to 402) and sends two ProdObjects instead of one.
		World.Run(Tap);
		Assert.Equal(402m, DM.Prod);
		Assert.Equal(2, Engine.FindAll<ProdObject>().Count);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>Locked (?????), closed (no popup) and open items by taps, prerequisite and producer counts.</summary>
	[Theory]
	[InlineData("touchProd1", "?????", "TOUCH", "29")]
	[InlineData("touchProd1", "つよいタップ", "TOUCH", "30")]
	[InlineData("WeaponAAUP1", "?????")]
	[InlineData("WeaponAAUP1", "じょうろ置き場", "touchProd1ItemStatus", "0")]
	[InlineData("AutoProd0UP1", null)]
	[InlineData("AutoProd0UP1", "ぼんさい係の研修", "AutoProd0AutoProdNum", "1")]
	[InlineData("AutoProd1", null)]
	[InlineData("AutoProd1", "ぼんさい畑", "AutoProd1AutoProdNum", "1")]
	public void ItemsUnlockByTheirConditions(string item, string title, params string[] save)
	{
		// A null title means no popup opened; ????? means a popup with no buy button. touchProd1
		// needs 30 taps, WeaponAAUP1 needs touchProd1 bought (status 0), and the two AutoProd
		// items need one unit of their producer.
		World.StartInMain(save);
		OpenShop();
		World.Run("tap " + Shop + item + "/BG");
		Assert.Equal(title, PopupText("Title"));
		Assert.Equal(title != null && title != "?????", GameObject.Find(Popup + "bt_buy") != null);
	}

	/// <summary>Types 1 to 6 of ItemButton.OnBuy: each spends its cost and takes its effect.</summary>
	[Theory]
	[InlineData(1, "touchProd1", "TOUCH", "30")]
	[InlineData(2, "WeaponAAUP1", "touchProd1ItemStatus", "0")]
	[InlineData(3, "AutoProd0UP1", "AutoProd0AutoProdNum", "2", "AutoProd0AutoProdStatus", "0", "speed", "2")]
	[InlineData(4, "boost1")]
	[InlineData(5, "energy1", "energy", "20")]
	[InlineData(6, "story1")]
	public void EachItemTypeTakesItsEffect(int type, string item, params string[] save)
	{
		World.StartInMain(save);
		// 2000 points cover each listed item.
		DM.Prod = 2000;
		OpenShop();
		World.Run("tap " + Shop + item + "/BG");
		World.Run(Buy);
		// Column 3 of the item's table row is read as its cost; the check lets the spend fall up
		// to 1 short of it.
		decimal cost = decimal.Parse(DM.tableItem[item][3]);
		Assert.InRange(2000 - DM.Prod, cost - 1, cost);
		switch (type)
		{
			// Type 1 sets the tap producer, 2 raises the weapon limit to 10, 3 turns two AutoProd0
			// units from 2.0 to 4.0 per second and sets their status to -1, 4 adds a boost1 to the
			// stock, 5 adds 50 to the saved 20 energy, and 6 loads Story.
			case 1: Assert.Equal("touchProd1", DM.TouchprodName); break;
			case 2: Assert.Equal("最大:10個\n", World.Text("PurchaseScene/Weapon/WeaponAA/Limit")); break;
			case 3:
				Assert.Equal("4.0/秒", World.Text(Speed));
				Assert.Equal(-1, DM.autoprodStatus["AutoProd0"]);
				break;
			case 4: Assert.Equal(1, DM.itemNum["boost1"]); break;
			case 5: Assert.Equal(70f, DM.energy); break;
			case 6:
				World.Until(() => Application.loadedLevelName == "Story");
				break;
		}
		// Types 4 and 5 end with status -1; the others end with 0.
		Assert.Equal(type == 4 || type == 5 ? -1 : 0, DM.itemStatus[item]);
	}

	[Fact]
	public void WeaponBuysSpendTheGrowingCostAndCount()
	{
		World.StartInMain();
		DM.Prod = 1000;
		OpenShop();
		World.Run("tap " + Weapon);
		// The first weapon costs 50, and the table's limit is 3.
		Assert.StartsWith("必要コスト:50\n個数:0\n所持制限:3", PopupText("Explain"));
		World.Run(Buy);
		World.Run(Buy);
		// Two buys spend 50 + 75 = 125, the second at 50 × 1.5.
		Assert.Equal(875m, DM.Prod);
		Assert.Equal("×2\n", World.Text("PurchaseScene/Weapon/WeaponAA/Num"));
		Assert.StartsWith("必要コスト:113\n個数:2", PopupText("Explain"));
		Assert.Equal(2, DM.weaponNum["WeaponAA"]);
		Assert.Empty(Engine.Errors);
	}

	/// <summary>At the limit (table 3, or a saved limit from the shop's upgrade) a buy shakes and spends nothing.</summary>
	[Theory]
	[InlineData("0", false)]
	[InlineData("10", true)]
	public void WeaponBuyAtTheLimitShakesAndSpendsNothing(string limit, bool bought)
	{
		// Three are owned. A saved limit of 0 leaves the table's 3 in force, so the buy is
		// refused; a saved 10 lets the fourth go through at 50 × 1.5³ = 168.75.
		World.StartInMain("WeaponAAWeaponNum", "3", "WeaponAAWeaponLimit", limit);
		DM.Prod = 1000;
		OpenShop();
		World.Run("tap " + Weapon);
		string heard = Heard(Buy);
		// The shake plays once, as se2, only when the buy is refused.
		Assert.Equal(!bought, heard.Contains("once se2 "));
		Assert.Equal(bought ? 4 : 3, DM.weaponNum["WeaponAA"]);
		Assert.Equal(bought ? 1000 - 168.75m : 1000, DM.Prod);
	}

	/// <summary>Producer, item and weapon: a buy that costs more than BONSAI力 shakes the popup and spends nothing.</summary>
	[Theory]
	[InlineData("ProdScene/AutoProd/AutoProd0/AddAutoProd0")]
	[InlineData(Shop + "boost1/BG")]
	[InlineData(Weapon)]
	public void BuyingWithoutEnoughProdShakesAndSpendsNothing(string button)
	{
		World.StartInMain();
		// 10 points are below each first cost: 15 for the producer, 50 for the weapon, and more
		// than 10 for boost1.
		DM.Prod = 10;
		// Only the producer button is in the starting scene; the other two need the shop open.
		if (button != "ProdScene/AutoProd/AutoProd0/AddAutoProd0") OpenShop();
		World.Run("tap " + button);
		string explain = PopupText("Explain");
		Assert.Contains("once se2 ", Heard(Buy));
		Assert.Equal(10m, DM.Prod);
		// The popup text is unchanged, and no unit of any of the three was added.
		Assert.Equal(explain, PopupText("Explain"));
		Assert.Equal(0, DM.autoprodNum["AutoProd0"] + DM.itemNum["boost1"] + DM.weaponNum["WeaponAA"]);
	}
}
