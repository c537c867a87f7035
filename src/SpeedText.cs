/*
 * Shows DataManager's speed per second with one decimal after initialization, multiplied by boostX
 * while boost is positive. Speed 2.5 with boostX 3 shows 7.5 plus the per-second suffix.
 */
using UnityEngine;
using System.Collections;

public class SpeedText : MonoBehaviour
{
	TextMesh mesh = null;
	DataManager DM = null;
	bool isUpdate;
    
    // Use this for initialization
    void Start ()
	{
		mesh = GetComponent<TextMesh>();
		
		DM = DataManager.Instance;
		
		isUpdate = false;
		
		
		StartCoroutine (Init ());
	}
	IEnumerator Init(){
		yield return StartCoroutine(DM.Inited());
		isUpdate = true;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isUpdate)
			return;
		
		// Leaves the previous text in place when speed is zero or negative.
		if (DM.Speed <= 0)
			return;

        if(DM.boost>0)
        {
            mesh.text = "" + (DM.Speed * DM.boostX).ToString("N1") + "/秒";
        }
        else
        {
            mesh.text = "" + DM.Speed.ToString("N1") + "/秒";
            
        }
    }
}
