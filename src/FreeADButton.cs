/*
 * Runs the free-ad button: Start deactivates its parent when the server binding admode is "0" and
 * sets the caption text. A held touch grays the sprite and release restores it. A tap, once
 * WeaponButton.isFirstBuy is set, opens the shared popup and passes this object, with one text set
 * when DM.boost is above zero and another otherwise. OnBuy calls OpenWall, closes the popup and
 * plays a sound.
 */
using UnityEngine;
using SylaRiaFramework;

public class FreeADButton : MonoBehaviour
{
    private DataManager DM;
    private SoundManager SM;
    public GameObject Text;

    private bool isUpdate;
    private GameObject obj;

	// Use this for initialization
	void Start ()
    {
        // Start keeps running after the parent is deactivated, so DM, SM and the caption are still
        // set.
        if(Server.GetBind("admode") == "0"){
            transform.parent.gameObject.SetActive(false);
        }
        DM = DataManager.Instance;
        SM = SoundManager.Instance;

        Text.GetComponent<TextMesh>().text = "他のアプリで\n闇の栄養剤GET!";
	}

    void OnLongTouch()
    {
        this.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1);
    }

    void OnLongTouchEnd()
    {
        this.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
    }

    void OnTouch()
    {
        OnLongTouchEnd();
        if (WeaponButton.isFirstBuy) {
            const string iconPath = "PurchaseScene/Ad/FreeAD/FreeADIcon.png";
            if (DM.boost > 0) {
                string[] desc = {
                    "ブースト中",
                    "他のアプリをダウンロードして\nたくさんの闇の栄養剤をゲットしよう！\nゲットした闇の栄養剤を使って\n生産速度を早くできるよ！",
                    "",
                    "false"
                };
                PopupInit.Instance.OnPopupUpdate(desc, iconPath, this.gameObject, 0);
            } else {
                string[] desc = {
                    "ほかのアプリでブースト!",
                    "他のアプリをダウンロードして\nたくさんの闇の栄養剤をゲットしよう！\nゲットした闇の栄養剤を使って\n生産速度を早くできるよ！",
                    "",
                    "ok"
                };
                PopupInit.Instance.OnPopupUpdate(desc, iconPath, this.gameObject, 0);
            }
        }
    }

    void OnBuy()
    {
        AD_CARewardMedia.Instance.OpenWall();
        PopupInit.Instance.OnClose();
        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
    }
}
