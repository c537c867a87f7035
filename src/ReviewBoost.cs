/*
 * Review reward button: a touch shows a popup through PopupInit, and confirming it opens the
 * review URL. Two seconds later it grants 20 chips once, recorded by a marker file. When the
 * admode bind is "0", the icon is hidden and the button is removed.
 */
using UnityEngine;
using System.IO;
using SylaRiaFramework;

public class ReviewBoost : MonoBehaviour {

    private DataManager DM;
    SpriteRenderer sr;
    private SoundManager SM;
    public GameObject Text;

    private GameObject obj;

    //デリバリ時間間隔
    float delayPresentTime = 300;
	
	// Use this for initialization
	void Start () {

        DM = DataManager.Instance;
        SM = SoundManager.Instance;
        // sr is the renderer of the separate ReviewIcon object, not this object's, so the press
        // tint below uses GetComponent instead.
        sr = GameObject.Find("ReviewIcon").GetComponent<SpriteRenderer>();
        Text.GetComponent<TextMesh>().text = "レビューで\n闇の栄養剤GET!";

        //admodeを確認
        if(Server.GetBind("admode") == "0"){
            sr.enabled = false;
            Destroy(this.gameObject);
        }
	}

    void OnLongTouch()
    {
        this.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1);
    }

    void OnLongTouchEnd()
    {
        this.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
    }

    void OnTouch(){
        if(Server.GetBind("admode") == "0")
        {
            return;
        }
        OnLongTouchEnd();
        if(WeaponButton.isFirstBuy){
            const string iconPath = "PurchaseScene/Share/Review/ReviewIcon.png";
            // The two popups differ in title and in the fourth entry: "false" while a boost is
            // active and "ok" otherwise.
            if (DM.boost > 0) {
                string[] desc = {
                    "ブースト中",
                    "このアプリに☆5のレビューをすると\n1分間生産スピードが\n2倍にアップする\n闇の栄養剤がもらえる！",
                    "反映に数分かかります",
                    "false"
                };
                PopupInit.Instance.OnPopupUpdate(desc, iconPath, this.gameObject, 0);
            } else {
                string[] desc = {
                    "レビューしてブースト！",
                    "このアプリに☆5のレビューをすると\n1分間生産スピードが\n2倍にアップする\n闇の栄養剤がもらえる！",
                    "反映に数分かかります",
                    "ok"
                };
                PopupInit.Instance.OnPopupUpdate(desc, iconPath, this.gameObject, 0);
            }
        }
    }
    
    void OnBuy(){
        Application.OpenURL(Server.GetBind("review_url"));
        // DelayPresent is scheduled on this component to run 2 s after the URL is opened.
        this.Invoke("DelayPresent", 2.0f);
        PopupInit.Instance.OnClose();
    }
    
    void DelayPresent()
    {
        // The marker file named by the is_review_file bind makes the 20-chip reward one-time while
        // that file exists in persistentDataPath; an existing file ends the method with no reward.
        if (!File.Exists(Application.persistentDataPath +"/"+ Server.GetBind("is_review_file")))
        {
            File.WriteAllText(Application.persistentDataPath +"/"+ Server.GetBind("is_review_file"), "1");
        }
        else
        {
            return;
        }

        User.chip += 20;

        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);

        // The new chip total is pushed to the server.
        StartCoroutine(ServerManager.Instance.LocalToServer(true));
    }
}
