/*
 * Share button that, on touch, resets its pressed tint, calls Intent.Share with the share text and
 * URL binds, and plays a sound effect.
 */
using UnityEngine;
using SylaRiaFramework;

public class LinkFaceBook : MonoBehaviour {
    SpriteRenderer sr;
	// Use this for initialization
	void Start () {
        sr = GetComponent<SpriteRenderer>();
	}

    void OnTouch(){
        OnLongTouchEnd();

        string shareText = DataManager.Instance.Rep(Server.GetBind("share_text"));
        string shareUrl = Server.GetBind("share_url");
        Intent.Share(shareText, shareUrl, Application.persistentDataPath+"/title.png", Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath+"/title.png");

        SoundManager.Instance.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
    }

    void OnLongTouch()
    {
        sr.color = new Color(0.5f,0.5f,0.5f,1);
    }

    void OnLongTouchEnd()
    {
        sr.color = new Color(1,1,1,1);
    }
}
