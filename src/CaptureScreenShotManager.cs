/*
 * Captures the screen to a PNG, asks the Android media scanner to index the file, waits, then
 * opens a share popup through PopupInit. CaptureScreenShot starts a coroutine that requests the
 * capture, yields a frame and then starts ScanMedia. The isSave flag is shared between runs of
 * ScanMedia and is reset at its end.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

public class CaptureScreenShotManager : SMonoBehaviour<CaptureScreenShotManager>
{
	private const string temporaryScreenshotFilename = "src.png";
	
	public GameObject CSButton;
	
	// 保存判定
	private bool isSave = false;
	
    [DllImport("__Internal", EntryPoint="_PlaySystemShutterSound")]
    private static extern void _PlaySystemShutterSound();
    
    [DllImport("__Internal", EntryPoint="_WriteImageToAlbum")]
    private static extern void _WriteImageToAlbum(string path);
	
	public void CaptureScreenShot()
	{
		Debug.Log("CaptureScreenShot ()");
		StartCoroutine (AndroidCaptureScreenShot ());
	}
	
	private IEnumerator AndroidCaptureScreenShot()
	{
		Application.CaptureScreenshot ("/Img/src.png");
		
		// Yields one frame so the capture request is handled before the scan coroutine starts.
		yield return 0; //wait frame
		
		StartCoroutine(ScanMedia(temporaryScreenshotFilename));
	}
		
	private IEnumerator ScanMedia(string fileName)
	{
		using (AndroidJavaClass jcUnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (AndroidJavaObject joActivity = jcUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using (AndroidJavaObject joContext = joActivity.Call<AndroidJavaObject>("getApplicationContext"))
				{
					using (AndroidJavaClass jcMediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
					{
						using (AndroidJavaClass jcEnvironment = new AndroidJavaClass("android.os.Environment")) {
							using (AndroidJavaObject joPicDIR = jcEnvironment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory")) {
								string path = Application.persistentDataPath + "/Img/" + fileName;
								
								Debug.Log ("search path : " + path);
								
								// The completion callback is null, so no scan-finished notice
								// arrives; the loop below waits a fixed time instead.
								jcMediaScannerConnection.CallStatic("scanFile", joContext, new string[] { path }, new string[] { "image/png" }, null);
								
								// Runs once per scan: one second passes, then isSave becomes true
								// and the loop ends.
								while( isSave == false)
								{
									yield return new WaitForSeconds(1f);
									isSave = true;
								}
								
								string[] tmpStr = {
									"シェアしてブースト！",
									"SNSにシェアすると\n1分間生産スピードが\n2倍にアップする\n闇の栄養剤がもらえる！",
									string.Empty,
									"screenshot",
								};
								// Opens the popup with the file name, the button object and mode
								// 0.
								SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate (tmpStr, fileName , CSButton, 0);
							}
						}
					}
				}
			}
		}
		
		isSave = false;
	}
	
	private void ShareScreenShot()
	{
		string[] tmpStr = {
			"シェアしてブースト！",
			"SNSにシェアすると\n1分間生産スピードが\n2倍にアップする\n闇の栄養剤がもらえる！",
			string.Empty,
			"screenshot",
		};
		SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate (tmpStr, temporaryScreenshotFilename, CSButton, 0);
	}

	private string TemporaryScreenshotPath()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Checks File.Exists once per frame and invokes callback only after the file appears.
	/// </summary>
	private IEnumerator WaitUntilFinishedWriting(System.Action callback)
	{
		while(!File.Exists(TemporaryScreenshotPath()))
		{
			Debug.Log(">>>>> Temporary Screenshot have not been written yet.");
			yield return null;
		}
		
		Debug.Log(">>>> Temporary Screenshot have been Written.");
		callback();
	}
}
