/*
 * Game-wide static state: the server address from the environment, flags and a counter that
 * scripts share, platform flags set by Init, and constants for a 640 by 1136 reference screen.
 */
using UnityEngine;

// Settings shared by the whole game; the server address comes from the GAME_SERVER environment variable.
public static class Global
{
	/// <summary>
	/// The variable is read again on each access, so this is null whenever GAME_SERVER is unset.
	/// SERVER_PATH_C returns the same value.
	/// </summary>
	public static string SERVER_PATH {
		get { return System.Environment.GetEnvironmentVariable ("GAME_SERVER"); }
	}

	public static string SERVER_PATH_C {
		get { return System.Environment.GetEnvironmentVariable ("GAME_SERVER"); }
	}

	public static bool isAnnotation;
	public static bool isTwoParamater = false;
	public static bool isBackInterstitial;
	public static int interstitial_cnt;

	public static bool isEditor;
	public static bool isAndroid;
	public static bool isIPhone;

	public const float BaseScreenWidth = 640f;
	public const float BaseScreenHeight = 1136f;
	public const float PixelToUnits = 100f;
	/// <summary>
	/// These are half the reference screen in units: -640 / 2 / 100 = -3.2 and 1136 / 2 / 100 =
	/// 5.68.
	/// </summary>
	public const float BaseTopLeftX = -3.2f;
	public const float BaseTopLeftY = 5.68f;
	public const float TopZ = -100f;
	public const float BottomZ = 100f;

	/// <summary>
	/// Until Init runs, all three platform flags are false. Only the Windows and macOS editors
	/// count as the editor.
	/// </summary>
	public static void Init ()
	{
		isEditor = Application.platform == RuntimePlatform.WindowsEditor
			|| Application.platform == RuntimePlatform.OSXEditor;
		isAndroid = Application.platform == RuntimePlatform.Android;
		isIPhone = Application.platform == RuntimePlatform.IPhonePlayer;
	}
}
