/*
 * Button that opens ProdScene with a left move and sets the camera's bottom limit from the product
 * table size. It is dimmed while InPutProdButton is explained but SecondResult is not. Touches are
 * ignored between ThirdStart and ThirdEnd, when SecondResult is set without SecondStart, while
 * dimmed, or when a ProdScene object already exists.
 */
using UnityEngine;

public class ProdButton : MonoBehaviour {
    SpriteRenderer SR = null;
    ExplainManager EM = null;

    bool isChangeActive;

    string nextScene = "ProdScene";
    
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
        ChangeNotActive();

    

    }
    void ChangeActive()
    {
        if (isChangeActive)
            return;

        isChangeActive = true;
        SR.color = new Color(1, 1, 1, 1);
    }

    void ChangeNotActive()
    {

        // Because ChangeActive re-brightens every frame, the dim holds only while this condition
        // stays true.
        if (EM.isExplained[(int)ExplainManager.State.InPutProdButton] && !EM.isExplained[(int)ExplainManager.State.SecondResult])
        {
            isChangeActive = false;
            SR.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
        }            
    }


    void OnTouch()
    {
        OnLongTouchEnd();
        //Explainがfalseだったらfalseだ
        if (EM.isExplained[(int)ExplainManager.State.ThirdStart] && !EM.isExplained[(int)ExplainManager.State.ThirdEnd])
            return;
        if (EM.isExplained[(int)ExplainManager.State.SecondResult] && !EM.isExplained[(int)ExplainManager.State.SecondStart])
            return;

        

        if (!isChangeActive)
            return;

        // Prevents opening a second copy of the scene.
        if (GameObject.Find(nextScene))
            return;
        
        SMonoBehaviour<SceneCreator>.Instance.CreateDirectories(nextScene,(int)SceneCreator.Move.LeftMove);
        // For tableProdNum 4 the bottom limit is -150*4+160 = -440.
        SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-150 * DataManager.Instance.tableProdNum + 160f, 0f);

        // During the production tutorial, opening the scene removes the current explanation.
        if (EM.isExplained[(int)ExplainManager.State.ProdStart] && !EM.isExplained[(int)ExplainManager.State.ProdExplainEnd])
        {
            EM.DestroyExplain();
        }


    }
    void OnLongTouch()
    {
        SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    void OnLongTouchEnd()
    {
        SR.color = new Color(1f, 1f, 1f, 1f);
    }

    
}
