/*
 * Button that opens PurchaseScene. It stays dimmed until ProdExplainEnd is explained, then lights
 * once and is never dimmed again. Touches are ignored until it is lit or while a PurchaseScene
 * object exists, and press tints also wait for ProdExplainEnd.
 */
using UnityEngine;

public class PurchaseButton : MonoBehaviour
{

    ExplainManager EM = null;

    SpriteRenderer SR = null;

    bool isChangeActive;

    string nextScene = "PurchaseScene";
    // Use this for initialization
    void Start ()
	{
        SR = GetComponent<SpriteRenderer>();
        EM = SMonoBehaviour<ExplainManager>.Instance;



        SR.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);

    }
	
	// Update is called once per frame
	void Update ()
	{
        ChangeActive();
 
    }
    void ChangeActive()
    {
        //Explainがfalseだったらfalseだ
        if (!EM.isExplained[(int)ExplainManager.State.ProdExplainEnd])
            return;

        if (isChangeActive)
            return;

        isChangeActive = true;
        SR.color = new Color(1, 1, 1, 1);

    }
    void OnTouch()
    {
        OnLongTouchEnd();


        if (!isChangeActive)
            return;

        if (GameObject.Find(nextScene))
            return;
        
        // The bottom limit drops 110 per row of four items: 10 items gives -ceil(2.5)*110+115 =
        // -215.
        SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(DataManager.Instance.tableItemNum/4f) * 110 +115f,0f);
        SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene, (int)SceneCreator.Move.LeftMove);
        //Explainがtrueだったら、状態を次にする
        if (EM.isExplained[(int)ExplainManager.State.PurchaseButtonEnd] && !EM.isExplained[(int)ExplainManager.State.PurchaseButtonEnd2])
        {
            // Between PurchaseButtonEnd and PurchaseButtonEnd2 this advances the tutorial and
            // reapplies the same bottom limit with a second argument of -3.
            EM.Explain((int) ExplainManager.State.PurchaseButtonEnd2);
            SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-Mathf.CeilToInt(DataManager.Instance.tableItemNum / 4f) * 110 + 115f, -3f);
        }

    }
    void OnLongTouch()
    {
        //Explainがfalseだったらfalseだ
        if (!EM.isExplained[(int)ExplainManager.State.ProdExplainEnd])
            return;

        SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    void OnLongTouchEnd()
    {
        //Explainがfalseだったらfalseだ
        if (!EM.isExplained[(int)ExplainManager.State.ProdExplainEnd])
            return;

        SR.color = new Color(1f, 1f, 1f, 1f);
    }
}
