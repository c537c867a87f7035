/*
 * Runs once at startup: it initializes Global, fades from opaque black to clear white over 2, caps
 * the frame rate at 30 and builds ProdScene, then destroys itself.
 */
using UnityEngine;
using SylaRiaFramework;

public class InitMain : MonoBehaviour
{
	string startScene = "ProdScene";
	FilterManager FM;
	SceneCreator SC;

	void Awake ()
	{
		Global.Init ();
		FM = FilterManager.Instance;
		SC = SceneCreator.Instance;
    
		FM.ShowFadeIn (new Color (0f, 0f, 0f, 1), new Color (1f, 1f, 1f, 0), 2);
		FM.ShowIndicator (10f);
		// Unity ignores targetFrameRate while vSync is on, so vSyncCount is set to 0 first.
		QualitySettings.vSyncCount = 0;
		Application.targetFrameRate = 30;
       
		SC.CreateDirectories (startScene, 0);
		FM.HideIndicator ();
		Destroy (gameObject);
	}
}
