// The ProdScene part of the host: the prefabs of the ProdScene scene tree (stage, character, tap
// target, producers list, spore, screenshot button) and the prefabs its scripts load (the auto kobito,
// the enemy, the damage text), as Unity's editor would have saved them.
using UnityEngine;

public static class ProdScenePrefabs
{
	public static void Register()
	{
		// The stage that StatusObject finds as Stage/Stage; the kobitos fly to it.
		GameObject stage = Engine.Prefab("ProdScene/Stage/Stage", root =>
		{
			Build.Place(root, 320, 400, 20);
			Build.Sprite(root, false);
		});

		Engine.Prefab("ProdScene/StatusChara/StatusChara", root =>
		{
			Build.Place(root, 320, 330, 10);
			Build.Sprite(root, true);
			Build.Add<StatusChara>(root, c => c.diffSize = 1f);
		});

		Engine.Prefab("ProdScene/StatusObject/StatusObject", root => root.AddComponent<StatusObject>());

		// The tap target; it places itself (x, y, z) and keeps its own kobito template, which flies to the stage.
		Engine.Prefab("ProdScene/TouchProd/TouchProd", root =>
		{
			root.transform.localScale = new Vector3(1.8f, 1.8f, 1f);
			Build.Sprite(root, true);
			GameObject kobito = Build.Obj(root, "kobito", 320, 600, -10);
			kobito.AddComponent<SpriteRenderer>();
			Build.Add<ProdObject>(kobito, p => p.Stage = stage);
			kobito.SetActive(false);
			Build.Add<TouchProd>(root, t =>
			{
				t.isAutoAddCollision = true;
				t.x = 320;
				t.y = 550;
				t.z = 0;
				t.kobito = kobito;
			});
		});

		// The kobito that StatusObject sends up every second: thrown from the bottom towards the stage.
		Engine.Prefab("ProdScene/TouchProd/kobito", root =>
		{
			root.transform.position = new Vector3(0, Global.BaseTopLeftY - 1000 / Global.PixelToUnits, -10);
			root.AddComponent<SpriteRenderer>();
			root.AddComponent<Rigidbody2D>();
			Build.Add<Kobito>(root, k => k.force = 650);
			root.SetActive(false);
		});

		Engine.Prefab("ProdScene/AutoProd/AutoProdManager", root =>
		{
			Build.Add<AutoProdManager>(root).AutoProd = ProducerTemplate(root);
		});

		Engine.Prefab("ProdScene/Spore/Spore", root =>
		{
			Build.Place(root, 460, 300, 5);
			Build.Sprite(root, false);
			root.AddComponent<Spore>();
		});

		Engine.Prefab("ProdScene/CaptureScreenShot/CaptureScreenShotButton", root =>
		{
			Build.Place(root, 580, 220, -60);
			Build.Sprite(root, true);
			root.AddComponent<CaptureScreenShotButton>();
		});

		// The enemy that EnemyManager instantiates under itself (sprite path from its EnemyManager parent).
		Engine.Prefab("ProdScene/Enemy/doku", root =>
		{
			Build.Place(root, 320, 300, -50);
			Build.Sprite(root, true);
			root.AddComponent<EnemyTemplate>();
			GameObject pointer = Build.Obj(root, "Explain18", 320, 60, -51);
			Build.Sprite(pointer, false);
			Build.Add<Explain>(pointer, e =>
			{
				e.num = 18;
				e.bottomY = 60;
				e.topY = 100;
			});
			pointer.SetActive(false);
			root.SetActive(false);
		});

		// The "+N" / "-N" text of taps and enemy attacks.
		Engine.Prefab("Lib/EnemyManager/DamageTemplate", root =>
		{
			TextMesh tm = Build.Text(root);
			Build.Add<DamageTemplate>(root, d => d.tm = tm);
		});
	}

	/// <summary>
	/// One row of the producers list (inactive, copied per producer by AutoProdManager, which moves the
	/// placed children down 150 px a row). Add is the row's button; the rest are decorations and texts.
	/// </summary>
	static GameObject ProducerTemplate(GameObject parent)
	{
		const float y = 720;
		GameObject row = Build.Obj(parent, "AutoProd", 320, y, 0);

		GameObject bg = Build.Obj(row, "BG", 320, y, 2);
		Build.Sprite(bg, false);

		GameObject add = Build.Obj(row, "Add", 320, y, -5);
		add.transform.localScale = new Vector3(6.2f, 1.2f, 1f);
		Build.Sprite(add, true);
		GameObject deco = Build.Obj(add, "Decoration", 40, y + 30, -4);
		Build.Sprite(deco, false).isDynamicSprite = true;
		deco.SetActive(false);
		Build.Add<AddProd>(add, a =>
		{
			a.Decoration = deco;
			a.BG = bg;
		});

		// Icon and filter follow the row in Unity (no CommonSetting); the code sets the icon's path.
		GameObject icon = Build.Node(row, "AutoProd");
		icon.transform.position = new Vector3(Global.BaseTopLeftX + 60 / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits, -6);
		Build.Sprite(icon, false).isDynamicSprite = true;

		GameObject filter = Build.Node(row, "ProdFilter");
		filter.transform.position = new Vector3(0, Global.BaseTopLeftY - y / Global.PixelToUnits, -1);
		filter.AddComponent<SpriteRenderer>();
		filter.AddComponent<ProdFilter>();

		GameObject name = Build.Obj(row, "Name", 220, y, -7);
		Build.Text(name);
		name.AddComponent<AutoProdName>();

		GameObject meter = Build.Obj(row, "Meter", 500, y, -7);
		Build.Text(meter);
		meter.AddComponent<AutoProdMeter>();

		row.SetActive(false);
		return row;
	}
}
