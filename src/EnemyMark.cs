using UnityEngine;

public class EnemyMark : MonoBehaviour {
    EnemyManager EM = null;
	// Use this for initialization
	void Start ()
	{
        EM = SMonoBehaviour<EnemyManager>.Instance;
	
	}
	
	// Update is called once per frame
	void Update ()
	{
        if (EM.isAppear)
        {
            GetComponent<Renderer>().enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }
    }
}
