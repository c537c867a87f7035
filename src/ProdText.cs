/*
 * Shows the production value with one decimal between a prefix and suffix taken from entries 1 and
 * 2 of DataManager's ProdText table row, once DataManager has initialized.
 */
using UnityEngine;
using System.Collections;

public class ProdText : MonoBehaviour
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

		mesh.text = DM.tableSomething["ProdText"][1] + ": " + DM.Prod.ToString ("N1") + DM.tableSomething["ProdText"][2];
		
	}
}
