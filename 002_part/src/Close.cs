using UnityEngine;

public class Close : MonoBehaviour {

    public GameObject Popup;

    void OnTouch(){
        FilterManager.Instance.HideFilter();
        Popup.GetComponent<BoostPopup>().OnClose(false);
    }
}
