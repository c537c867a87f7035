/*
 * Drives a screenshot button and a share action. Each frame the sprite is re-lit and then dimmed
 * again while either of two tutorial steps is unexplained. A touch triggers
 * CaptureScreenShotManager once both steps are explained. OnBuy matches the message PopupBuy sends
 * to its target, and shares text plus an image chosen by PopupInit's shareType. At Start the
 * button registers itself with CaptureScreenShotManager so the manager holds a reference to it.
 */
using UnityEngine;

using SylaRiaFramework;

public class CaptureScreenShotButton : MonoBehaviour
{
	CaptureScreenShotManager CM = null;
	DataManager DM = null;
	SpriteRenderer SR = null;
	ExplainManager EM = null;
	SoundManager SM = null;

	bool isChangeActive = false;
	// Use this for initialization
	void Start ()
	{
		CM = SMonoBehaviour<CaptureScreenShotManager>.Instance;
		// Hands this GameObject to the manager so it can reach the button.
		CM.CSButton = this.gameObject;
		SR = GetComponent<SpriteRenderer> ();
		
		DM = SMonoBehaviour<DataManager>.Instance;
		
		SM = SMonoBehaviour<SoundManager>.Instance;

		EM = SMonoBehaviour<ExplainManager>.Instance;
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// ChangeActive runs first and ChangeNotActive second, so the dim colour wins in any frame
		// where a required explanation is missing. The reset flag lets the bright colour return on
		// the next frame once both are explained.
		ChangeActive ();
		ChangeNotActive ();
	}
	
	
	void ChangeActive ()
	{
		if (isChangeActive)
			return;
		
		isChangeActive = true;
		SR.color = new Color (1, 1, 1, 1);
	}
	
	void ChangeNotActive ()
	{
		if ((!EM.isExplained [(int)ExplainManager.State.First]) || (!EM.isExplained [(int)ExplainManager.State.InPutScreenShot]) ) 
		{
			isChangeActive = false;
			SR.color = new Color (0.2f, 0.2f, 0.2f, 0.5f);
		}
		
	}
	
	void OnTouch ()
	{
		if (!EM.isExplained [(int)ExplainManager.State.First]) {
			return;
		}
		
		if (!EM.isExplained [(int)ExplainManager.State.InPutScreenShot])
						return;
		
		// Restores the unpressed tint before capturing.
		OnLongTouchEnd ();
		CM.CaptureScreenShot ();
	
				
	}
	
	void OnLongTouch ()
	{
		SR.color = new Color (0.5f, 0.5f, 0.5f, 1);
	}
	
	void OnLongTouchEnd ()
	{
		SR.color = new Color (1f, 1, 1, 1f);
	}

    void OnBuy()
    {
        App.isPostBoost = true;
        // Share text comes from the server binding passed through DataManager.Rep; the URL binding
        // is used as is.
        string shareText = DataManager.Instance.Rep(Server.GetBind("share_text"));
        string shareUrl = Server.GetBind("share_url");
        // shareType is set by PopupInit.OnPopupUpdate from param[3]. Any value other than the
        // three below shares nothing but still plays the sound.
        if (PopupInit.Instance.shareType == "screenshot")
        {
            Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/src.png", 
                Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
        }
        else if (PopupInit.Instance.shareType == "server")
        {
            Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/title.png", 
                Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/title.png");
        } else if (PopupInit.Instance.shareType == "achievement") {
            // Prefers the large variant: for path "a.png" it tries "aL.png" and falls back to the
            // plain path when Util.GetSprite returns null.
            string LPath = PopupInit.Instance.path.Replace(".png", "L.png");
            Debug.Log(LPath);
            Sprite newSprite = Util.GetSprite(LPath, Util.center);
            if (newSprite != null) {
                Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/" + LPath, 
                    Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + LPath);
                
            } else {
                Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path, 
                    Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
            }
        }
        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
    }
}
