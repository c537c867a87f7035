// The PurchaseScene as the editor would have saved it: the shop's items (TuneUpItem with its
// ItemButton template), the weapons, the boost button and its popup, share, review and ad buttons.
using UnityEngine;

public static class PurchaseScenePrefabs
{
	// Items stay at TuneUpItem's z -10 below the enemies' band; the buttons above it must be in front of
	// the wandering enemy (z -50, y 100..440), whose collider stays while its renderer is hidden here.
	const float ItemZ = -10f;
	const float ButtonZ = -55f;
	const float DecorZ = -56f;

	public static void Register()
	{
		Engine.Prefab("PurchaseScene/TuneUpItem/TuneUpItem", TuneUpItem);
		Engine.Prefab("PurchaseScene/Weapon/WeaponAA", root => Weapon(root, 90));
		Engine.Prefab("PurchaseScene/Weapon/WeaponAB", root => Weapon(root, 230));
		Engine.Prefab("PurchaseScene/BoostStart/BoostStart", root =>
		{
			Build.Place(root, 370, 250, ButtonZ);
			Build.Sprite(root, true);
			root.AddComponent<BoostStart>();
		});
		Engine.Prefab("PurchaseScene/BoostStart/BoostPopup", BoostPopup);
		Engine.Prefab("PurchaseScene/Share/Share", root =>
		{
			GameObject text = IconButton(root, 90, "TwitterIcon");
			Build.Add<ShareBoost>(root).Text = text;
		});
		Engine.Prefab("PurchaseScene/Share/Review", root =>
		{
			GameObject text = IconButton(root, 230, "ReviewIcon");
			Build.Add<ReviewBoost>(root).Text = text;
		});
		Engine.Prefab("PurchaseScene/Ad/FreeAD", root =>
		{
			GameObject text = IconButton(root, 370, "FreeADIcon");
			Build.Add<FreeADButton>(root).Text = text;
		});
		Engine.Prefab("PurchaseScene/Ad/AD", root =>
		{
			Build.Place(root, 510, 250, ButtonZ);
			Build.Sprite(root, true);
			root.AddComponent<ADButton>();
		});
		Engine.Prefab("PurchaseScene/Ad/PurchaseAdController", root => root.AddComponent<PurchaseAdController>());
	}

	/// <summary>TuneUpItem lays out one copy of its inactive ItemButton template per item, named by the item's key.</summary>
	static void TuneUpItem(GameObject root)
	{
		GameObject template = Build.Node(root, "ItemButton");
		const string path = "PurchaseScene/TuneUpItem/TuneUpItem/";
		GameObject bg = Build.Obj(template, "BG", 0, 0, ItemZ);
		Build.Sprite(bg, true, path + "BG.png");
		GameObject icon = Build.Obj(template, "Icon", 0, 0, ItemZ - 1);
		Build.Sprite(icon, false, path + "Icon.png");
		GameObject lockMark = Build.Obj(template, "Lock", 0, 0, ItemZ - 2);
		Build.Sprite(lockMark, false, path + "Lock.png");
		GameObject close = Build.Obj(template, "Close", 0, 0, ItemZ - 2);
		Build.Sprite(close, false, path + "Close.png");
		GameObject annotation = Build.Node(template, "Annotation");
		Build.Sprite(annotation, false, path + "Annotation.png");
		annotation.AddComponent<Annotation>();
		Build.Add<ItemButton>(bg, b =>
		{
			b.Icon = icon;
			b.Lock = lockMark;
			b.Close = close;
			b.Annotation = annotation;
		});
		template.SetActive(false);
		Build.Add<TuneUpItem>(root).ItemButton = template;
	}

	/// <summary>A weapon's card: WeaponButton takes its key from this root's name.</summary>
	static void Weapon(GameObject root, float x)
	{
		GameObject button = Build.Obj(root, "WeaponButton", x, 250, ButtonZ);
		Build.Sprite(button, true);
		GameObject icon = Build.Obj(root, "Icon", x, 250, DecorZ);
		Build.Sprite(icon, false);
		GameObject num = Build.Obj(root, "Num", x, 320, DecorZ);
		Build.Text(num);
		GameObject limit = Build.Obj(root, "Limit", x, 350, DecorZ);
		Build.Text(limit);
		Build.Add<WeaponButton>(button, w =>
		{
			w.weapon = icon;
			w.weaponText = new GameObject[] { num, limit };
		});
	}

	/// <summary>A button at row y 420 with its icon and text children; returns the text.</summary>
	static GameObject IconButton(GameObject root, float x, string iconName)
	{
		Build.Place(root, x, 420, ButtonZ);
		Build.Sprite(root, true);
		Build.Sprite(Build.Obj(root, iconName, x, 420, DecorZ), false);
		GameObject text = Build.Obj(root, "Text", x, 480, DecorZ);
		Build.Text(text);
		return text;
	}

	/// <summary>Saved inactive: BoostStart instantiates and activates it; its Popup child holds the texts and buttons.</summary>
	static void BoostPopup(GameObject root)
	{
		const string path = "PurchaseScene/BoostStart/BoostPopup/";
		root.AddComponent<Animator>();
		BoostPopup bp = Build.Add<BoostPopup>(root);
		GameObject popup = Build.Obj(root, "Popup", 320, 568, -85);
		Build.Sprite(popup, false, path + "Popup.png");
		Build.Text(Build.Obj(popup, "Title", 320, 330, -86), "闇の栄養剤");
		GameObject explain = Build.Obj(popup, "Explain", 320, 450, -86);
		Build.Text(explain);
		GameObject sub = Build.Obj(popup, "SubExplain", 320, 580, -86);
		Build.Text(sub);
		Build.Add<BoostText>(explain).SubExplain = sub;
		float[,] at = { { 180, 680 }, { 460, 680 }, { 180, 800 }, { 460, 800 } };
		for (int i = 0; i < 4; i++)
		{
			GameObject buy = Build.Obj(popup, "bt_buy" + (i + 1), at[i, 0], at[i, 1], -87);
			Build.Sprite(buy, true, path + buy.name + ".png");
			buy.AddComponent<BoostBuy>();
		}
		GameObject close = Build.Obj(popup, "bt_close", 320, 920, -87);
		Build.Sprite(close, true, path + "bt_close.png");
		Build.Add<Close>(close).Popup = root;
		bp.Popup = popup;
		popup.SetActive(false);
		root.SetActive(false);
	}
}
