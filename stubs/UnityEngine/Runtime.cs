// Stand-in for Unity's runtime services: coroutines and their yield instructions, WWW, Time,
// Application, Resources, Debug, Screen, QualitySettings and Input (touches, mouse and keys that the
// host sets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal bool done, keepsRunning;
		internal int stepped = -1;
		object waitFor;
		float until;

		internal bool Ready()
		{
			if (waitFor is Coroutine c) return c.done;
			if (waitFor is WWW w) return w.isDone;
			if (waitFor is WaitForSeconds) return Time.time >= until;
			return true;
		}

		internal void Step()
		{
			stepped = Engine.frame;
			bool more;
			try { more = routine.MoveNext(); }
			catch (Exception e) { Engine.Fail(e); more = false; }
			if (!more) { done = true; Engine.coroutines.Remove(this); return; }
			waitFor = routine.Current;
			if (waitFor is WaitForSeconds s) until = Time.time + s.seconds;
			else if (waitFor is IEnumerator nested) waitFor = Engine.StartCoroutine(owner, nested);
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>A plain HTTP GET (file:// reads a file), done in the background.</summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });
		readonly Task<string> task;

		public WWW(string url)
		{
			if (url.StartsWith("file://")) task = Task.Run(() => File.ReadAllText(url.Substring(7)));
			else task = client.GetStringAsync(url);
		}
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.InnerException.Message : null; } }
		public string text { get { return task.IsCompletedSuccessfully ? task.Result : string.Empty; } }
		public void Dispose() { }
	}

	public static class Time
	{
		public static float deltaTime;
		public static float time;
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android }

	public static class Application
	{
		/// <summary>
		/// This is fixed to Android whatever the host is; Unity reports the platform the player
		/// actually runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static string persistentDataPath = ".";
		public static string loadedLevelName = string.Empty;
		public static int targetFrameRate;

		public static void LoadLevel(string name) { Engine.RequestLevel(name); }
		/// <summary>
		/// The address is only printed to the console; Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("[OpenURL] " + url); }

		/// <summary>No renderer: writes a blank 1x1 PNG at filename under persistentDataPath.</summary>
		public static void CaptureScreenshot(string filename)
		{
			string file = persistentDataPath + "/" + filename.TrimStart('/');
			Directory.CreateDirectory(Path.GetDirectoryName(file));
			File.WriteAllBytes(file, Convert.FromBase64String(
				"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR4nGP4//8/AwAI/AL+hc2rNAAAAABJRU5ErkJggg=="));
		}
	}

	public static class QualitySettings { public static int vSyncCount; }

	public static class Screen
	{
		public static int width = 640;
		public static int height = 1136;
	}

	public static class Resources
	{
		/// <summary>A prefab the host registered, else Resources/&lt;path&gt;.txt beside the program as a TextAsset.</summary>
		public static Object Load(string path)
		{
			if (Engine.prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file), name = Path.GetFileName(path) } : null;
		}
		public static T Load<T>(string path) where T : Object { return Load(path) as T; }
		public static void UnloadUnusedAssets() { }
	}

	public class TextAsset : Object { public string text; }

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum KeyCode { None, Escape }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly List<Touch> touches = new List<Touch>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static int touchCount { get { return touches.Count; } }
		public static Touch GetTouch(int index) { return touches[index]; }
		public static Vector3 mousePosition { get { return touches.Count > 0 ? touches[0].position : Vector2.zero; } }
		/// <summary>
		/// The button argument is ignored, so any index reports the first touch's phase, while
		/// Unity tracks each mouse button separately.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return touches.Count > 0 && touches[0].phase == TouchPhase.Began; }
		public static bool GetMouseButtonUp(int button) { return touches.Count > 0 && touches[0].phase == TouchPhase.Ended; }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		internal static void SetTouch(Vector2 position, TouchPhase phase)
		{
			touches.Clear();
			touches.Add(new Touch { position = position, phase = phase });
		}
		internal static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }
		internal static void Clear() { touches.Clear(); keys.Clear(); }
	}
}
