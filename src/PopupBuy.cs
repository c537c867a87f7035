/*
 * Popup button that, on touch, restores its tint and sends OnBuy to the target assigned by
 * PopupInit; with no target it only restores the tint.
 */
using UnityEngine;

public class PopupBuy : MonoBehaviour
{
    public GameObject target; 

    // Use this for initialization
    void Start()
    {

    }

    void OnTouch()
    {
        OnLongTouchEnd();
        if (target == null)
            return;
        target.SendMessage("OnBuy");
    }

    void OnLongTouch()
    {
        GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
    }

    void OnLongTouchEnd()
    {
        GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
    }

}
