using UnityEngine;

public class Annotation : MonoBehaviour {
	
	// Update is called once per frame
	void Update ()
	{
        if (Global.isAnnotation)
        {
            GetComponent<Renderer>().enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
        }

	
	}
}
