// The host's part of the game: starts the game server stand-in and the notification stand-in, points
// the game at them, loads the Start scene and runs frames; typed commands become touches, keys, pauses
// and dialog answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Host
{
	public const float FrameTime = 1f / 30f;
	public static GameServer Server;
	/// <summary>Frames keep real time (the console); tests run them as fast as they go.</summary>
	public static bool RealTime;

	/// <summary>Starts a fresh world with its save in saveDir; serverUp false leaves the server unreachable.</summary>
	public static void Start(string saveDir, bool serverUp = true)
	{
		Engine.Reset();
		paused = false;
		Directory.CreateDirectory(saveDir);
		Application.persistentDataPath = saveDir;
		// The title image that shares send; there is no art, so it is a blank picture.
		if (!File.Exists(Path.Combine(saveDir, "title.png"))) Application.CaptureScreenshot("title.png");
		if (Server == null)
		{
			Server = new GameServer(Path.Combine(AppContext.BaseDirectory, "Data"));
			Server.Start();
		}
		Environment.SetEnvironmentVariable("GAME_SERVER", serverUp ? Server.Url : "http://127.0.0.1:1");
		BraradorNotification.Register();
		Scenes.Register();
		Engine.LoadLevel("Start");
	}

	/// <summary>While the app is paused (in the background) no frames run; time only passes.</summary>
	static bool paused;

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			DateTime next = DateTime.UtcNow.AddSeconds(FrameTime);
			if (!paused) Engine.Frame(FrameTime);
			if (RealTime && next > DateTime.UtcNow) Thread.Sleep(next - DateTime.UtcNow);
		}
	}

	public static void Wait(float seconds) { Frames((int)Math.Ceiling(seconds / FrameTime)); }

	/// <summary>Runs one typed command; returns what it prints.</summary>
	public static string Run(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		switch (words[0])
		{
			case "tap": return Tap(arg);
			case "slide": return Slide(float.Parse(arg));
			case "back":
				Engine.SetKey(KeyCode.Escape, true);
				Frames(1);
				Engine.SetKey(KeyCode.Escape, false);
				Frames(1);
				return string.Empty;
			case "ok":
				if (DialogManager.Instance == null || !DialogManager.Instance.IsOpen) return "no dialog";
				DialogManager.Instance.Answer();
				Frames(1);
				return string.Empty;
			case "pause": Engine.Pause(true); paused = true; return string.Empty;
			case "resume": paused = false; Engine.Pause(false); Frames(1); return string.Empty;
			case "wait": Wait(float.Parse(arg)); return string.Empty;
			case "show": return Show();
			case "quit": Engine.Quit(); return string.Empty;
			case "": return string.Empty;
			default: return "commands: tap <object path>, slide <pixels>, back, ok, pause, resume, wait <seconds>, show, quit";
		}
	}

	/// <summary>A touch at the object's screen point: began, held for its CommonSetting.minTime, ended.</summary>
	static string Tap(string path)
	{
		GameObject go = GameObject.Find(path);
		if (go == null) return "not found: " + path;
		Vector2 p = Engine.ScreenPoint(go);
		CommonSetting cs = go.GetComponent<CommonSetting>();
		Engine.Touch(p, TouchPhase.Began);
		Frames(1);
		for (float held = FrameTime; cs != null && held <= cs.minTime; held += FrameTime)
		{
			Engine.Touch(p, TouchPhase.Stationary);
			Frames(1);
		}
		Engine.Touch(p, TouchPhase.Ended);
		Frames(1);
		Engine.ReleaseTouch();
		Frames(1);
		return string.Empty;
	}

	/// <summary>A finger put down where the WhiteBoard is front-most and moved up by pixels (down when negative).</summary>
	static string Slide(float pixels)
	{
		for (float y = 200; y < Screen.height - 200; y += 50)
			for (float x = 20; x < Screen.width; x += 50)
			{
				Vector2 p = new Vector2(x, y);
				RaycastHit2D hit = Physics2D.Raycast(Camera.main.ScreenPointToRay(p).origin, Vector2.zero);
				if (hit.collider == null || hit.collider.gameObject.name != "WhiteBoard") continue;
				Engine.Touch(p, TouchPhase.Began);
				Frames(1);
				Engine.Touch(new Vector2(x, y + pixels), TouchPhase.Moved);
				Frames(1);
				Engine.Touch(new Vector2(x, y + pixels), TouchPhase.Ended);
				Frames(1);
				Engine.ReleaseTouch();
				Frames(1);
				return string.Empty;
			}
		return "nothing to slide on";
	}

	/// <summary>The text of every active TextMesh by path, and the open dialog.</summary>
	static string Show()
	{
		var sb = new StringBuilder();
		foreach (TextMesh tm in Engine.FindAll<TextMesh>())
			if (tm.text != string.Empty) sb.AppendLine(PathOf(tm.transform) + ": " + tm.text.Replace("\n", " / "));
		if (DialogManager.Instance != null && DialogManager.Instance.IsOpen)
			sb.AppendLine("[dialog] " + DialogManager.Instance.OpenTitle + ": " + DialogManager.Instance.OpenMessage.Replace("\n", " / "));
		return sb.ToString();
	}

	public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }
}
