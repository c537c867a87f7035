/*
 * Drives the boost popup prefab: OnPopupUpdate opens it and collects its child objects by name,
 * OnShake plays the can't-buy animation, and OnClose either saves to the server before destroying
 * the popup or destroys it at once. The isAnim flag blocks closing and shaking while an animation
 * runs, and OnAnimation and CheckState clear it. BoostBuy reaches this component by finding the
 * object named BoostPopup and sending it messages.
 */
using System.Collections;
using System.Collections.Generic;
using SylaRiaFramework;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class BoostPopup : MonoBehaviour {
    ServerManager SM;
    SoundManager Sm;

    public GameObject Popup;
    public GameObject Title;
    public GameObject Desc;
    public GameObject[] bt_buy;
    public GameObject bt_close;
    private Animator animator;
    public bool isAnim;
    public bool isFirstOpen;

    int state;
    
    private static Dictionary<string, int> bl;
    private void Start() {
        SM = ServerManager.Instance;
        Sm = SoundManager.Instance;
        animator = GetComponent<Animator>();
        isFirstOpen = false;
    }

    public void OnPopupUpdate(GameObject targetBuy) {
        if(animator == null){
            animator = GetComponent<Animator>();
        }

        // Only the first call after opening starts the open animation and sound, and OnClose
        // clears isFirstOpen again.
        if(!isFirstOpen){
            isAnim = true;
            bt_buy = new GameObject[4];
            animator.SetBool("open", true);
            isFirstOpen = true;
            SoundManager.Instance.PlaySE(3);
        }

        FilterManager.Instance.ShowFilter(-79);

        // Popup ends up as the last child, and with no children it keeps its previous value.
        foreach (Transform child in transform) {
            Popup = child.gameObject;
        }

        Popup.SetActive(true);
        foreach (Transform obj_tag in Popup.transform) {
            GameObject obj = obj_tag.gameObject;
            switch (obj.name ) {
                case "Title":    Title    = obj; break;
                case "Explain":  Desc     = obj; break;
                case "bt_buy1":  bt_buy[0] = obj; break;
                case "bt_buy2":  bt_buy[1] = obj; break;
                case "bt_buy3":  bt_buy[2] = obj; break;
                case "bt_buy4":  bt_buy[3] = obj; break;
                case "bt_close": bt_close = obj; break;
            }
        }
    }

    public void OnClose(bool isBuy = false) {
        // Closing is refused while isAnim is set, so a touch during the open or shake animation
        // does nothing.
        if(isAnim){
            return;
        }
        isFirstOpen = false;

        if (isBuy) {
            this.StartCoroutine(this.Renew());
        } else {
            FilterManager.Instance.HideFilter();
            Destroy(this.gameObject);
        }
    }

    IEnumerator Renew(){
        yield return StartCoroutine(ServerManager.Instance.LocalToServer());
        FilterManager.Instance.HideFilter();
        Destroy(this.gameObject);
    }

    public void OnShake(){
        if(isAnim){
            return;
        }

        animator.SetBool("shake", true);
        isAnim = true;
        Sm.PlaySE(2);

        state = Animator.StringToHash("Base Layer.CantBuy");
        StartCoroutine(CheckState());
    }

    public void OnAnimation(){
        animator.SetBool("open", false);
        animator.SetBool("shake", false);
        isAnim = false;
    }

    public void OnCameraFollow(){
        transform.position = new Vector3(transform.position.x, Camera.main.transform.position.y, transform.position.z);
    }

    IEnumerator CheckState()
    {
        // Polls every 0.1 s while layer 0 is in the CantBuy state, clearing the shake bool and
        // isAnim each time; if that state is not current when the coroutine starts, it ends at
        // once.
        while (animator.GetCurrentAnimatorStateInfo(0).nameHash == state)
        {
            animator.SetBool("shake", false);
            isAnim = false;
            yield return new WaitForSeconds(0.1f);
        }
    }
}
