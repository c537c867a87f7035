/*
 * Closes the assigned boost popup without buying, and ignores touches while its animation flag is
 * set.
 */
using UnityEngine;

public class Close : MonoBehaviour {

    public GameObject Popup;

    void OnTouch(){
        if (Popup.GetComponent<BoostPopup>().isAnim) return;
        FilterManager.Instance.HideFilter();
        Popup.GetComponent<BoostPopup>().OnClose(false);
    }
}
