/*
 * Posts to Twitter as part of the boost flow: it sets App.isPostBoost, then picks the image by
 * PopupInit's shareType.
 */
using UnityEngine;
using SylaRiaFramework;

public class LinkTwitterBoost : MonoBehaviour {
	void OnTouch(){
        App.isPostBoost = true;

        string shareText = DataManager.Instance.Rep(Server.GetBind("share_text"));
        string shareUrl = Server.GetBind("share_url");

        // The screenshot type uses Img/src.png and the server type uses title.png; any other
        // shareType posts nothing, though App.isPostBoost stays set.
        if(PopupInit.Instance.shareType == "screenshot") {
            Intent.OnPostToTwitter(shareText, shareUrl, Application.persistentDataPath + "/Img/src.png");
        } else if (PopupInit.Instance.shareType == "server") {
            Intent.OnPostToTwitter(shareText, shareUrl, Application.persistentDataPath + "/title.png");
        } else if (PopupInit.Instance.shareType == "achievement") {
            // Example: "medal.png" becomes "medalL.png", and that large image is posted only when
            // Util.GetSprite finds it; otherwise the original path is used.
            string LPath = PopupInit.Instance.path.Replace(".png", "L.png");
            Debug.Log(LPath);
            Sprite sprite = Util.GetSprite(LPath, Util.center);
            if (sprite != null) {
                Intent.OnPostToTwitter(shareText, shareUrl, Application.persistentDataPath + "/Img/" + LPath);
            } else {
                Intent.OnPostToTwitter(shareText, shareUrl, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
            }
        }
	}
}
