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
        if (!EM.isExplained[5])
            return;
        if (EM.isExplained[9] && !EM.isExplained[10])
        {
            return;
        }
        if (EM.isExplained[16] && !EM.isExplained[17])
        {
            return;
        }
        if (SMonoBehaviour<PopupInit>.Instance.isAnim)
            return;
        SMonoBehaviour<FilterManager>.Instance.HideFilter();
        SMonoBehaviour<PopupInit>.Instance.OnClose(false);
    }
}
