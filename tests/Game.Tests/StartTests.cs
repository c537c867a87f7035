/*
 * Startup paths: a first run plays the story, skips into Main and keeps its points through a
 * relaunch from the same save, while an unreachable server or a server lacking one CSV table ends
 * on the connection-error dialog.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunPlaysStorySkipsToMainThenRelaunchGoesStraightToMain()
	{
		// World.Start returns the new save folder, which the relaunch below reuses.
		string save = World.Start();
		World.Until(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null);
		Assert.Equal("Story", Application.loadedLevelName);
		World.Run("tap StoryManager/SkipButton(Clone)");
		World.Until(() => World.Dialog != null);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("ProdScene"));
		Assert.False(FilterManager.Instance.indicator.activeSelf);
		World.Until(() => World.Text("CommonScene/ScoreBoard/ProdText").StartsWith("BONSAI力"));
		Assert.Equal(DataManager.Instance.tableSomething["Explain0"][1], World.Dialog);
		World.Run("ok");
		// Set before quitting, so the relaunch can show that the points were saved.
		DataManager.Instance.Prod = 42;
		World.Run("quit");
		Assert.Empty(Engine.Errors);

		World.Start(save);
		World.Until(() => GameObject.Find("ProdScene") != null);
		Assert.Equal("Main", Application.loadedLevelName);
		World.Until(() => DataManager.Instance.isLoadedAll);
		Assert.Equal(42m, DataManager.Instance.Prod);
	}

	[Fact]
	public void UnreachableServerShowsTheConnectionDialog()
	{
		World.Start(null, false);
		World.Until(() => World.Dialog != null);
		Assert.Equal("接続エラー", World.Dialog);
	}

	[Fact]
	public void TableThatFailsToLoadShowsTheConnectionDialogAndLeavesTheDataUnloaded()
	{
		string data = Path.Combine(World.NewSave(), "Data");
		Directory.CreateDirectory(Path.Combine(data, "CSV"));
		foreach (string file in Directory.GetFiles(Path.Combine(System.AppContext.BaseDirectory, "Data", "CSV")))
			if (!file.EndsWith("tableEnemy.csv")) File.Copy(file, Path.Combine(data, "CSV", Path.GetFileName(file)));
		// A second server reads a copy of the CSV folder without tableEnemy.csv. The finally block
		// stops it and puts the shared server back.
		GameServer shared = Host.Server;
		Host.Server = new GameServer(data);
		Host.Server.Start();
		try
		{
			World.Start(World.PastTutorial());
			World.Until(() => World.Dialog != null);
			Host.Wait(2);
			Assert.Equal("接続エラー", World.Dialog);
			Assert.False(DataManager.Instance.isLoadedAll);
			Assert.Empty(Engine.Errors);
		}
		finally
		{
			Host.Server.Stop();
			Host.Server = shared;
		}
	}
}
