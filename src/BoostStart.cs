/*
 * Controls the button that opens the boost popup. It waits until DataManager reports everything
 * loaded, then darkens its sprite every frame while a boost is active. When it is touched with no
 * boost running, it spawns the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SylaRiaFramework;

public class BoostStart : MonoBehaviour
{
    private SpriteRenderer SR;
    private DebugButton DB;

    private bool isUpdate;

    private DataManager DM;
	// Use this for initialization
	void Start ()
    {
        DM = DataManager.Instance;
        SR = this.GetComponent<SpriteRenderer>();
        DB = DebugButton.Instance;
        isUpdate = false;
        this.StartCoroutine(Init());
	}

    IEnumerator Init() {
        while (!DM.isLoadedAll) {
            yield return new WaitForSeconds(0.1f);
        }
        isUpdate = true;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (!isUpdate) {
            return;
        }
        
        // This runs every frame once loading is done, so it overrides the colours set by
        // OnLongTouch and OnLongTouchEnd.
        if (DataManager.Instance.boost > 0) {
            SR.color = new Color(0.1f, 0.1f, 0.1f, 0.5f);
        } else {
            SR.color = Color.white;
        }
	}

    void OnTouch() {
        OnLongTouchEnd();
        if (!isUpdate) {
            return;
        }

        if (DataManager.Instance.boost > 0) {
            return;
        }

        if (WeaponButton.isFirstBuy) {
            // The server-to-local sync is started but not awaited before the popup is built.
            StartCoroutine (ServerManager.Instance.ServerToLocal ());
            var popup = Instantiate (Resources.Load ("PurchaseScene/BoostStart/BoostPopup")) as GameObject;
            // The name must be BoostPopup because BoostBuy finds the popup by that name.
            popup.name = "BoostPopup";
            popup.SetActive (true);          
            popup.SendMessage ("OnPopupUpdate", gameObject);
        }
    }

    void OnBuy(){
        Debug.Log(User.chip);
        if(User.chip < 20){
            return;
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
}
