/*
 * Button that opens StatusScene with a left move. It lights once MainEnd and PurchaseEnd are both
 * explained, and is dimmed while InPutProdButton is explained without PurchaseEnd. Touches are
 * ignored between ThirdStart and ThirdEnd, before PurchaseEnd, while not lit, or when a
 * StatusScene object already exists. Press tints likewise wait for both explanations.
 */
using UnityEngine;

public class StatusButton : MonoBehaviour
{
	ExplainManager EM = null;
    SpriteRenderer SR = null;

    bool isChangeActive;
    
    string nextScene = "StatusScene";
	// Use this for initialization
	void Start ()
	{
        SR = GetComponent<SpriteRenderer>();
        EM = SMonoBehaviour<ExplainManager>.Instance;

        SR.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
    }

    // Update is called once per frame
    void Update()
    {
        ChangeActive();
        // ChangeNotActive runs after ChangeActive, so the dim colour wins in a frame where both
        // apply.
        ChangeNotActive();
    }

    void ChangeActive()
    {
        if (!EM.isExplained[(int)ExplainManager.State.MainEnd])
            return;

        if (!EM.isExplained[(int)ExplainManager.State.PurchaseEnd])
            return;
        
        if (isChangeActive)
            return;

        isChangeActive = true;
        SR.color = new Color(1, 1, 1, 1);

    }

    void ChangeNotActive()
    {
        if (EM.isExplained[(int)ExplainManager.State.InPutProdButton]
                    && !EM.isExplained[(int)ExplainManager.State.PurchaseEnd])
        {
            isChangeActive = false;
            SR.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
        }
    }

    void OnTouch()
    {
        OnLongTouchEnd();

        
        if (EM.isExplained[(int)ExplainManager.State.ThirdStart] && !EM.isExplained[(int)ExplainManager.State.ThirdEnd])
            return;
        
        if (!EM.isExplained[(int)ExplainManager.State.PurchaseEnd])
            return;
        
        if (!isChangeActive)
            return;
        
        if (GameObject.Find(nextScene))
            return;

        // The bottom limit drops 100 per row of four achievements, minus 200: 9 achievements gives
        // -3*100-200 = -500.
        SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(DataManager.Instance.tableAchivementNum / 4f) * 100-200f, 0);

        SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene,(int)SceneCreator.Move.LeftMove);
    }
    void OnLongTouch()
	{
        if (!EM.isExplained[(int)ExplainManager.State.MainEnd])
            return;

        if (!EM.isExplained[(int)ExplainManager.State.PurchaseEnd])
            return;

        SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    void OnLongTouchEnd()
    {

        if (!EM.isExplained[(int)ExplainManager.State.MainEnd])
            return;

        if (!EM.isExplained[(int)ExplainManager.State.PurchaseEnd])
            return;

        SR.color = new Color(1f, 1f, 1f, 1f);
    }


}
