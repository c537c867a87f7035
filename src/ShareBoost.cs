/*
 * Share reward button: a touch opens a PopupInit popup describing the reward, and OnBuy sets
 * App.isPostBoost and shares an image chosen by PopupInit's shareType through Intent.Share.
 * DelayPresent grants 20 chips once, guarded by a marker file, and pushes the result to the
 * server.
 */
using UnityEngine;
using System.IO;
using SylaRiaFramework;

public class ShareBoost : MonoBehaviour {

    private DataManager DM;
    SpriteRenderer sr;
    private SoundManager SM;
    public GameObject Text;

    private GameObject obj;

    //デリバリ時間間隔
    float delayPresentTime = 6;

	// Use this for initialization
	void Start () {
        DM = DataManager.Instance;
        SM = SoundManager.Instance;
        // Unlike ReviewBoost, the tint renderer here is this object's own.
        sr = GetComponent<SpriteRenderer>();
        Text.GetComponent<TextMesh>().text = "シェアして\n闇の栄養剤GET!";
	}

    void OnLongTouch()
    {
        sr.color = new Color(0.5f,0.5f,0.5f,1);
    }

    void OnLongTouchEnd()
    {
        sr.color = new Color(1,1,1,1);
    }

    void OnTouch(){
        OnLongTouchEnd();
        if(WeaponButton.isFirstBuy){
            const string iconPath = "PurchaseScene/Share/Share/TwitterIcon.png";
            // The fourth entry is "false" while a boost is active and "server" otherwise.
            if (DM.boost > 0) {
                string[] desc = {
                    "ブースト中",
                    "SNSにシェアすると\n1分間生産スピードが\n2倍にアップする\n闇の栄養剤がもらえる！",
                    "",
                    "false"
                };
                PopupInit.Instance.OnPopupUpdate(desc, iconPath, this.gameObject, 0);
            } else {
                string[] desc = {
                    "シェアしてブースト！",
                    "SNSにシェアすると\n1分間生産スピードが\n2倍にアップする\n闇の栄養剤がもらえる！",
                    "",
                    "server"
                };
                PopupInit.Instance.OnPopupUpdate(desc, iconPath, this.gameObject, 0);
            }
        }
    }
    
    void OnBuy(){
        // The flag is set before the shareType check, so it stays set even when no share call is
        // made.
        App.isPostBoost = true;

        string shareText = DataManager.Instance.Rep(Server.GetBind("share_text"));
        string shareUrl = Server.GetBind("share_url");

        if(PopupInit.Instance.shareType == "screenshot") {
            Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/src.png", Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
        } else if (PopupInit.Instance.shareType == "server") {
            Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/title.png", Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/title.png");
        } else if (PopupInit.Instance.shareType == "achievement") {
            // Example: "trophy.png" becomes "trophyL.png"; the large version is shared only when
            // Util.GetSprite finds it, and otherwise the original path under Img/ is used.
            string LPath = PopupInit.Instance.path.Replace(".png", "L.png");
            Debug.Log(LPath);
            Sprite sprite = Util.GetSprite(LPath, Util.center);
            if (sprite != null) {
                Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/" + LPath, Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + LPath);
            } else {
                Intent.Share(shareText, shareUrl, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path, Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
            }
        }

        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
    }

    void DelayPresent()
    {
        // An existing marker file named by is_share_file makes the method return with no reward;
        // otherwise the file is written before 20 chips are added.
        if (!File.Exists(Application.persistentDataPath +"/"+ Server.GetBind("is_share_file")))
        {
            File.WriteAllText(Application.persistentDataPath +"/"+ Server.GetBind("is_share_file"), "1");
        }
        else
        {
            return;
        }
        
        User.chip += 20;

        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);

        StartCoroutine(ServerManager.Instance.LocalToServer(true));
    }
}
