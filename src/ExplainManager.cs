/*
 * Keeps a saved done-flag for each tutorial step and opens each step's prefab at most once. Init
 * loads the flags from Memorizer and writes "false" for any key that is missing. Then it either
 * marks every step done or waits for the Main level to start step 0. Explain persists the flag
 * before instantiating, so a step never reopens.
 */
using UnityEngine;
using System.Collections;
using SylaRiaFramework;

public class ExplainManager : SMonoBehaviour<ExplainManager>
{
	public bool[] isExplained;
	GameObject obj;
	public int MaxExplain = 30;
	public bool isLoaded;

	public enum State
	{
		/// <summary>
		/// Several names share a value, for example First and GameStart are both 0, and ThirdEnd
		/// and PurchaseEnd are both 17.
		/// </summary>
		First = 0, GameStart = 0, ProdStart = 1, ProdExplainEnd = 5, PurchaseButtonEnd = 7, PurchaseButtonEnd2 = 8, InPutProdButton = 8,
		SecondResult = 10, SecondStart = 11, MainEnd = 12, ThirdStart = 15, ThirdEnd = 17, PurchaseEnd = 17, InPutScreenShot = 19,
	}

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		if (Application.loadedLevelName == "Main" || Application.loadedLevelName == "Start") {
			StartCoroutine (Init ());
		} else {
			isLoaded = true;
		}
	}

	IEnumerator Init ()
	{
		isExplained = new bool[MaxExplain];
		for (int i = 0; i < MaxExplain; i++) {
			if (Memorizer.HasKey ("Explained" + i)) {
				if (Memorizer.GetString ("Explained" + i) == "true") {
					isExplained [i] = true;
				} else {
					isExplained [i] = false;
				}
			} else {
				Memorizer.SetString ("Explained" + i, ("false"));
				isExplained [i] = false;
			}
		}

		isLoaded = true;

		// Marking every step done for a finished tutorial or for User.isMyDevice changes only the
		// in-memory array. isLoaded is already true at this point.
		if (isExplained [(int)State.First] || User.isMyDevice) {
			for (int i = 0; i < isExplained.Length; i++) {
				isExplained [i] = true;
			}
			yield break;
		}
		while (Application.loadedLevelName != "Main") {
			yield return new WaitForSeconds (0.1f);
		}
		Invoke ("StartTutrial", 0f);
	}

	void StartTutrial ()
	{
		Explain ((int)State.GameStart);
	}

	public void Explain (int expNum)
	{
		if (isExplained [expNum]) {
			return;
		}
		isExplained [expNum] = true;
		Memorizer.SetString ("Explained" + expNum, ("true"));
		if (obj != null) {
			Destroy (obj);
		}
		// Only one explanation object exists at a time: the previous one is destroyed first, and
		// the new one is loaded from "Lib/ExplainManager/Explain"+expNum.
		obj = Instantiate (Resources.Load ("Lib/ExplainManager/Explain" + expNum)) as GameObject; 
		obj.name = "Explain" + expNum;
		obj.transform.parent = transform;
	}

	public void DestroyExplain ()
	{
		Destroy (obj);
	}
}
