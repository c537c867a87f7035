/*
 * Closes the popup on touch, but only after the ProdExplainEnd explanation. It stays shut between
 * index 9 and SecondResult, between index 16 and ThirdEnd, and while the popup animation runs.
 */
using UnityEngine;

public class PopupClose : MonoBehaviour
{
    ExplainManager EM = null;
    // Use this for initialization
    void Start()
    {
        EM = SMonoBehaviour<ExplainManager>.Instance;
    }

    void OnTouch()
    {
        if (!EM.isExplained[(int)ExplainManager.State.ProdExplainEnd])
            return;
        if (EM.isExplained[9] && !EM.isExplained[(int)ExplainManager.State.SecondResult])
        {
            return;
        }
        if (EM.isExplained[16] && !EM.isExplained[(int)ExplainManager.State.ThirdEnd])
        {
            return;
        }
        if (SMonoBehaviour<PopupInit>.Instance.isAnim)
            return;
        SMonoBehaviour<FilterManager>.Instance.HideFilter();
        SMonoBehaviour<PopupInit>.Instance.OnClose(false);
    }
}
