// Starts the game in a console: the save folder is the first argument (default ./save); typed
// commands arrive one a line while frames run in real time at 30 a second.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;

public static class Program
{
	public static void Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		Host.RealTime = true;
		Host.Start(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save"));
		var lines = new BlockingCollection<string>();
		new Thread(() =>
		{
			string line;
			while ((line = Console.ReadLine()) != null) lines.Add(line);
			lines.CompleteAdding();
		}) { IsBackground = true }.Start();
		while (true)
		{
			if (lines.TryTake(out string command))
			{
				Console.WriteLine("> " + command);
				string output = Host.Run(command);
				if (output.Length > 0) Console.WriteLine(output.TrimEnd('\n'));
				if (command.Trim() == "quit") break;
			}
			else if (lines.IsCompleted) { Host.Run("quit"); break; }
			else Host.Frames(1);
		}
		Host.Server.Stop();
	}
}
