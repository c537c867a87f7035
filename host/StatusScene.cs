// The StatusScene part of the host: the prefabs of the StatusScene tree as the editor would have saved
// them (status board, log of the last enemies, share buttons, grid of earned achievements with its
// templates), placed on the 640x1136 screen through CommonSetting.
using UnityEngine;

public static class StatusScenePrefabs
{
	public static void Register()
	{
		// Status board: a plate behind the labels (left) and the values (right).
		Engine.Prefab("StatusScene/Board/BoardTitle", root =>
		{
			Build.Place(root, 320, 360, 10);
			Build.Sprite(root, false);
		});
		Engine.Prefab("StatusScene/Board/StatusLeftBoard", root =>
		{
			Build.Place(root, 40, 220, 0);
			Build.Text(root);
			root.AddComponent<StatusLeftBoard>();
		});
		Engine.Prefab("StatusScene/Board/StatusBoard", root =>
		{
			Build.Place(root, 420, 220, 0);
			Build.Text(root);
			root.AddComponent<StatusBoard>();
		});

		// Log of the last four enemies: a button each, with its Icon and LogMes children.
		for (int i = 0; i < 4; i++)
		{
			int num = i;
			float x = 95 + 150 * num;
			Engine.Prefab("StatusScene/EnemyLog/EnemyLog" + num, root =>
			{
				Build.Place(root, x, 600, -10);
				Build.Sprite(root, true);
				Build.Add<EnemyLogButton>(root, e => e.num = num);
				Build.Obj(root, "Icon", x, 600, -11).AddComponent<SpriteRenderer>();
				Build.Text(Build.Obj(root, "LogMes", x, 670, -11));
			});
		}

		// Share buttons.
		ShareButton<LinkTwitter>("LinkTwitter", 110);
		ShareButton<LinkFaceBook>("LinkFaceBook", 250);
		ShareButton<LinkLine>("LinkLine", 390);
		ShareButton<ShareButton>("ShareButton", 530);

		// Grid of earned achievements: Achievement instantiates the inactive templates per entry, rows
		// 110 px apart from its y; 921 keeps every row (921, 1031, 1141, ...) off the scene buttons (y 1036..1136).
		Engine.Prefab("StatusScene/Achievement/Achievement", root =>
		{
			Build.Place(root, 0, 921, 0);
			GameObject button = Build.Obj(root, "AchieveButton", 0, 0, -10);
			Build.Sprite(button, true).isPivotCenter = false;
			button.AddComponent<AchievementButton>();
			button.SetActive(false);
			GameObject icon = Build.Obj(root, "AchieveIcon", 0, 0, -11);
			Build.Sprite(icon, false, "StatusScene/Achievement/AchieveIcon.png");
			icon.SetActive(false);
			Build.Add<Achievement>(root, a =>
			{
				a.button = button;
				a.icon = icon;
			});
		});
	}

	static void ShareButton<T>(string name, float x) where T : MonoBehaviour, new()
	{
		Engine.Prefab("StatusScene/Share/" + name, root =>
		{
			Build.Place(root, x, 780, -10);
			Build.Sprite(root, true);
			root.AddComponent<T>();
		});
	}
}
