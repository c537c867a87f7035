// Test helpers: a fresh game through the host's scenes, frames until a condition holds, typed commands.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
	public static string NewSave()
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		string dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dir);
		return dir;
	}

	/// <summary>Starts the game on a save folder (a new one when null).</summary>
	public static string Start(string save = null, bool serverUp = true)
	{
		save = save ?? NewSave();
		Host.Start(save, serverUp);
		return save;
	}

	/// <summary>A save folder whose tutorial is over, with extra saved values ("key", "value", ...).</summary>
	public static string PastTutorial(params string[] values)
	{
		string save = NewSave();
		var lines = new System.Text.StringBuilder();
		for (int i = 0; i < 30; i++) lines.Append("Explained" + i + "\ttrue\n");
		for (int i = 0; i + 1 < values.Length; i += 2) lines.Append(values[i] + "\t" + values[i + 1] + "\n");
		File.WriteAllText(Path.Combine(save, "Memorizer.txt"), lines.ToString());
		return save;
	}

	/// <summary>Starts a save past the tutorial and waits for Main with ProdScene and loaded data.</summary>
	public static void StartInMain(params string[] values)
	{
		Start(PastTutorial(values));
		Until(() => GameObject.Find("ProdScene") != null && GameObject.Find("Init") == null && DataManager.Instance.isLoadedAll && ServerManager.Instance.isServerInited);
		Host.Wait(0.5f);
	}

	public static void Until(Func<bool> condition, float seconds = 30)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition())
		{
			Assert.True(DateTime.UtcNow < end, "timed out");
			Host.Frames(1);
			System.Threading.Thread.Sleep(1); // so that game time does not race ahead of the server's answers
		}
	}

	public static string Run(string command) { return Host.Run(command); }

	/// <summary>What the game printed while act ran (sounds, shares, ads).</summary>
	public static string Printed(Action act)
	{
		TextWriter before = Console.Out;
		var sw = new StringWriter();
		Console.SetOut(sw);
		try { act(); }
		finally { Console.SetOut(before); }
		return sw.ToString();
	}

	public static string Dialog { get { return DialogManager.Instance != null && DialogManager.Instance.IsOpen ? DialogManager.Instance.OpenTitle : null; } }

	public static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }
}
