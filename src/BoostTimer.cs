/*
 * Displays DataManager's boost remaining time as a labelled TextMesh string, or an empty string
 * when none is returned.
 */
using UnityEngine;
using System.Collections;


public class BoostTimer : MonoBehaviour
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
		// Update reads DataManager only after this flag is set.
		isUpdate = true;
	}

	// Update is called once per frame
	void Update ()
	{
		if (!isUpdate)
			return;

		if (DM.BoostTimer () == "") {
			mesh.text = "";
			return;
		}
		mesh.text = "ブースト残り時間:" + DM.BoostTimer () + "!!";
	}
}
