using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void FirstRunPlaysStorySkipsToMainThenRelaunchGoesStraightToMain()
	{
		string save = World.Start();
		World.Until(() => GameObject.Find("StoryManager/SkipButton(Clone)") != null);
		Assert.Equal("Story", Application.loadedLevelName);
		World.Run("tap StoryManager/SkipButton(Clone)");
		World.Until(() => World.Dialog != null);
		Assert.Equal("Main", Application.loadedLevelName);
		Assert.NotNull(GameObject.Find("ProdScene"));
		World.Until(() => World.Text("CommonScene/ScoreBoard/ProdText").StartsWith("BONSAI力"));
		Assert.Equal(DataManager.Instance.tableSomething["Explain0"][1], World.Dialog);
		World.Run("ok");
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
}
