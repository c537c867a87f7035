/*
 * ShareButton dims while long-pressed and opens a share popup through PopupInit when tapped. OnBuy
 * reads the share text and URL from server bindings and picks a local image by PopupInit.shareType
 * before calling Intent.Share. StatusBoard and StatusLeftBoard rebuild their TextMesh text every
 * frame from the DataManager singleton. Global.isTwoParamater switches both boards between a
 * ten-row and a nine-row layout, so their rows stay aligned.
 */
using UnityEngine;

using System;

public class ShareButton : MonoBehaviour
{
	private DataManager DM;
	private SoundManager SM;
	
	private bool isUpdate;
	
	private GameObject obj;

	void Start()
	{
		DM = SMonoBehaviour<DataManager>.Instance;
		SM = SMonoBehaviour<SoundManager>.Instance;
	}
	
	void OnLongTouch()
	{
		// A long press tints the sprite half-grey as pressed feedback; OnLongTouchEnd restores
		// plain white.
		GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
	}
	
	void OnLongTouchEnd()
	{
		GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
	}
	
	// クリックを判定後にタッチを解除
	void OnTouch()
	{
		// The touch ends here, so any long-press tint is cleared before the popup opens.
		OnLongTouchEnd();
		
		// OnPopupUpdate receives these entries in this order; the fourth is the same value that
		// OnBuy's "server" branch compares shareType against.
		string[] des = new string[] {
			"シェアする",
			"SNSにシェアする",
			string.Empty,
			"server"
		};
		string path = "PurchaseScene/Share/Share/TwitterIcon.png";
		
		// Passing gameObject gives the popup a reference to this button.
		SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(des, path, gameObject, 0);
	}
	
	void OnBuy()
	{
		SylaRiaFramework.App.isPostBoost = true;
		
		// Only the share text goes through DataManager.Rep; the URL is used as bound.
		string shareText = SMonoBehaviour<DataManager>.Instance.Rep(SylaRiaFramework.Server.GetBind("share_text"));
		string shareUrl = SylaRiaFramework.Server.GetBind("share_url");
		
		// shareType chooses the image: "screenshot" uses Img/src.png and "server" uses title.png
		// at the persistentDataPath root. Any other value shares nothing but still plays the sound
		// below.
		if(SMonoBehaviour<PopupInit>.Instance.shareType == "screenshot") {
			Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/src.png", SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
		} else if(SMonoBehaviour<PopupInit>.Instance.shareType == "server") {
			Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/title.png", SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/title.png");
		} else if(SMonoBehaviour<PopupInit>.Instance.shareType == "achievement") {
			// Every ".png" in the path becomes "L.png", so "a/b.png" becomes "a/bL.png".
			string LPath = SMonoBehaviour<PopupInit>.Instance.path.Replace(".png", "L.png");
			Debug.Log(LPath);
			// The L variant is used only if GetSprite returns a sprite for it; otherwise the
			// popup's own path is shared.
			Sprite sprite = SylaRiaFramework.Util.GetSprite(LPath, SylaRiaFramework.Util.center);
			if(sprite != null) {
				Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/" + LPath, SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + LPath);
			} else {
				Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path, SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + SMonoBehaviour<PopupInit>.Instance.path);
			}
		}
		
		SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
	}
}

public class StatusBoard : MonoBehaviour
{
	private DataManager DM;
	private TextMesh TM;

	void Start()
	{
		DM = SMonoBehaviour<DataManager>.Instance;
		TM = GetComponent<TextMesh>();
	}
	
	void Update()
	{
		// The text is rebuilt from scratch every frame, so it follows DataManager changes with no
		// event wiring.
		string str = string.Empty;

		// The leading blank line makes this branch ten rows, matching StatusLeftBoard's ten rows.
		// The first row stays empty beside the label that includes tensei. The last row also
		// differs between branches: enemyDamage here, enemyDestroy in the other.
		if(Global.isTwoParamater) {
			str += "\n";
			// "N1" gives one decimal with group separators, so 1234.56 shows as "1,234.6" in a
			// culture that uses commas.
			str = str + string.Empty + DM.sumprod.ToString("N1") + "\n";
			str = str + string.Empty + DM.maxprod.ToString("N1") + "\n";
			str = str + string.Empty + DM.firstProdTime + "\n";
			str = str + string.Empty + DM.touchSumProd.ToString("N1") + "\n";
			str = str + string.Empty + DM.touch.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyEncount.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyBreakOnApp.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyBreakOnBack.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyDamage.ToString("N1") + "\n";
		} else {
			str = str + string.Empty + DM.sumprod.ToString("N1") + "\n";
			str = str + string.Empty + DM.maxprod.ToString("N1") + "\n";
			str = str + string.Empty + DM.firstProdTime + "\n";
			str = str + string.Empty + DM.touchSumProd.ToString("N1") + "\n";
			str = str + string.Empty + DM.touch.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyEncount.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyBreakOnApp.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyBreakOnBack.ToString("G") + "\n";
			str = str + string.Empty + DM.enemyDestroy.ToString("N1") + "\n";
		}

		// If TM is missing it is fetched now and the text is written only from the next frame.
		if(TM == null) {
			TM = GetComponent<TextMesh>();
		} else {
			TM.text = str;
		}
	}
}

public class StatusLeftBoard : MonoBehaviour
{
	private DataManager DM;

	void Start()
	{
		DM = SMonoBehaviour<DataManager>.Instance;
	}
	
	void Update()
	{
		string str;
		
		// Labels come from indices 1 to 10 of the "StatusBoard" row; index 0 is never read. Index
		// 1, prefixed with tensei, appears only in the two-parameter layout, so the row counts
		// match StatusBoard.
		if(Global.isTwoParamater) {
				str = string.Empty;
				str = str + DM.tensei + DM.tableSomething["StatusBoard"][1] + "\n";
				str = str + DM.tableSomething["StatusBoard"][2] + "\n";
				str = str + DM.tableSomething["StatusBoard"][3] + "\n";
				str = str + DM.tableSomething["StatusBoard"][4] + "\n";
				str = str + DM.tableSomething["StatusBoard"][5] + "\n";
				str = str + DM.tableSomething["StatusBoard"][6] + "\n";
				str = str + DM.tableSomething["StatusBoard"][7] + "\n";
				str = str + DM.tableSomething["StatusBoard"][8] + "\n";
				str = str + DM.tableSomething["StatusBoard"][9] + "\n";
				str = str + DM.tableSomething["StatusBoard"][10] + "\n";
			GetComponent<TextMesh>().text = str;
		} else {
				str = string.Empty;
				str = str + DM.tableSomething["StatusBoard"][2] + "\n";
				str = str + DM.tableSomething["StatusBoard"][3] + "\n";
				str = str + DM.tableSomething["StatusBoard"][4] + "\n";
				str = str + DM.tableSomething["StatusBoard"][5] + "\n";
				str = str + DM.tableSomething["StatusBoard"][6] + "\n";
				str = str + DM.tableSomething["StatusBoard"][7] + "\n";
				str = str + DM.tableSomething["StatusBoard"][8] + "\n";
				str = str + DM.tableSomething["StatusBoard"][9] + "\n";
				str = str + DM.tableSomething["StatusBoard"][10] + "\n";
			GetComponent<TextMesh>().text = str;
		}
	}
}
