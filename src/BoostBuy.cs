/*
 * Runs one tier button of the boost popup: Start turns the object's name into a zero-based tier,
 * and a touch runs LateBuy. LateBuy charges chips, syncs with the server, sets DataManager's boost
 * values, and then tells the object named BoostPopup to close or shake.
 */
using System;
using UnityEngine;
using System.Collections;
using SylaRiaFramework;

public class BoostBuy : MonoBehaviour {
    SoundManager SM;
    public int id;
    int[] cost = {20, 40, 80, 160};
    decimal[] gain = {1, 2, 3, 4};

    private void Start() {
        SM = SoundManager.Instance;

        id = 0; // unity側でnullになるのを防ぐため

        // Example: "bt_buy3" parses to 3, while a name that fails to parse leaves id at 0.
        int.TryParse(this.gameObject.name.Replace("bt_buy", string.Empty), out id);

        if(id == 0 || id > cost.Length){
            Destroy(this.gameObject);
            return;
        }

        // Tier 3 becomes index 2, so it costs 80 chips and multiplies by 3.
        id--;
    }

    void OnTouch() {
        OnLongTouchEnd();
        StartCoroutine(LateBuy());
    }

    IEnumerator LateBuy() {
        decimal boosttime, boostx;
        decimal.TryParse(Server.GetBind("boosttime"), out boosttime);
        // A bind that fails to parse yields 0, so boost or boostX becomes 0.
        decimal.TryParse(Server.GetBind("boostx"), out boostx);
        if (User.chip >= cost[id]) {
            yield return StartCoroutine(ServerManager.Instance.ServerToLocal());
            User.chip -= cost[id];
            yield return StartCoroutine(ServerManager.Instance.LocalToServer());
            SM.PlaySE(7);
        } else {
            // お金がたりない場合
            GameObject.Find("BoostPopup").SendMessage("OnShake");
            yield break;
        }

        DataManager.Instance.boost = boosttime;
        DataManager.Instance.boostX = boostx * gain[id];
       
        Debug.Log ("a:" + User.chip + "-b:" + cost [id]);
        GameObject.Find("BoostPopup").SendMessage("OnClose", true);
    }

    void OnLongTouch() {
        this.GetComponent<SpriteRenderer>().color = new Color(0.5f,0.5f,0.5f,1);
    }

    void OnLongTouchEnd(){
        this.GetComponent<SpriteRenderer>().color = new Color(1,1,1,1);
    }
}
