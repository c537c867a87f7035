using UnityEngine;
using System.Collections;

public class OnAppIndicator : MonoBehaviour {

    DataManager DM = null;
    // Use this for initialization
    void Start ()
    {
        DM = SMonoBehaviour<DataManager>.Instance;

        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        while (!DM.isLoadedAll)
            yield return new WaitForSeconds(0.1f);
        Debug.Log("AAAAAAAAAAAAAisLoaded");
        Destroy(this.gameObject);
    }
	// Update is called once per frame
	void Update ()
    {

	}
}
