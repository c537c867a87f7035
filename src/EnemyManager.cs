/*
 * Runs the single enemy encounter on the Main level. Once DataManager is ready, it counts time and
 * picks a weighted enemy row to spawn as a "doku" prefab. Only one enemy can exist at a time,
 * because isAppear blocks new spawns until OnDisappear clears it and restarts the timer. During
 * the tutorial it spawns a fixed first enemy instead. OnDamage and OnDestroyed turn the enemy
 * row's column 7 into energy and production losses, and OnDisappear logs the result. Each frame
 * the enemy is shown in ProdScene and hidden in the purchase and status scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SylaRiaFramework;

public class EnemyManager : SMonoBehaviour<EnemyManager>
{
	DataManager DM;
	SceneCreator SC;
	ExplainManager EM;
	SoundManager SM;

	public Dictionary<string, string[]> tableEnemy;
	
	public bool isAppear;
	public float appearTime;

	public GameObject obj;
	public string key = string.Empty;
	public bool isFirstBreak;
	float timer;

	string prefabName = "ProdScene/Enemy/doku";
	GameObject spore;

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		DM = SMonoBehaviour<DataManager>.Instance;
		SC = SMonoBehaviour<SceneCreator>.Instance;
		EM = SMonoBehaviour<ExplainManager>.Instance;
		SM = SMonoBehaviour<SoundManager>.Instance;

		isAppear = false;

		StartCoroutine (Init ());
	}

	/// <summary>
	/// Tables are read only after DM.Inited finishes, so tableEnemy and appearTime stay unset until
	/// then.
	/// </summary>
	IEnumerator Init ()
	{
		yield return StartCoroutine (DM.Inited ());

		tableEnemy = DM.tableEnemy;

		if (EM.isExplained [(int)ExplainManager.State.MainEnd]) {
			isFirstBreak = true;
		}

		appearTime = float.Parse (DM.tableSomething ["Enemy"] [4]);
	}

	void Update ()
	{
		if (Application.loadedLevelName != "Main") {
			return;   
		}
		if (SC.nowScene == null) {
			return;
		}
		Usual ();

		// Both hiding branches run every frame, so the enemy reappears only on returning to
		// ProdScene.
		switch (SC.nowScene.name) {
		case "ProdScene":
			ProdScene ();
			break;

		case "PurchaseScene":
			PurchaseScene ();
			break;

		case "StatusScene":
			StatusScene ();
			break;
		}

	}

	/// <summary>
	/// The fixed spawn always uses "doku1", shows its Explain18 child, and can run only once until
	/// OnDisappear resets isAppear.
	/// </summary>
	public void ExplainFirstEnemyContact ()
	{
		if (isAppear) {
			return;
		}
		isAppear = true;

		DM.CountEncountEnemy ();

		int n = 1;
		GameObject origin = Resources.Load (prefabName) as GameObject;
		obj = Instantiate (origin)as GameObject;
		obj.name = "doku" + n;
		key = obj.name;
		obj.transform.parent = transform;
		obj.SetActive (true);
		obj.transform.FindChild ("Explain18").gameObject.SetActive (true);
		SoundManager.Instance.PlaySE (4);
	}

	/// <summary>
	/// The checks run in a fixed order: explanation 6 must be done first; until MainEnd is done the
	/// tutorial enemy spawns; only after that does the timed random spawn start.
	/// </summary>
	void Usual ()
	{
		if (SC.nowScene == null) {
			return;
		}
		if (!EM.isExplained [6]) {
			return;
		}
		if (!EM.isExplained [(int)ExplainManager.State.MainEnd]) {
			ExplainFirstEnemyContact ();
			return;
		}
		if (isAppear) {
			return;
		}
		timer += Time.deltaTime;
		if (timer > appearTime) {
			// The timer keeps running while Prod is below 100, so an enemy spawns on the first
			// frame Prod reaches 100.
			if (DM.Prod < 100) {
				return;
			}
			isAppear = true;

			DM.CountEncountEnemy ();

			// probList holds running totals of column 5. With weights 10, 30 and 60 it holds 10,
			// 40 and 100. A roll of 55 is greater than two of them, so n becomes 3 and the spawned
			// enemy is "doku3".
			float probAll = 0f;
			List<float > probList = new List<float > ();
			foreach (var itr in DM.tableEnemy) {
				probAll += float.Parse (DM.TableEnemyAt (itr.Key) [5]);
				probList.Add (probAll);
			}

			float randomAll = Random.Range (0f, probAll);
			int n = 1;
			foreach (float prob in probList) {
				if (randomAll > prob) {
					n++;
				}
			}

			GameObject origin = Resources.Load (prefabName) as GameObject;
			obj = Instantiate (origin)as GameObject;
			obj.name = "doku" + n;
			key = obj.name;
			obj.transform.parent = transform;
			obj.SetActive (true);
			SM.PlaySE (4);
		}
	}

	void ProdScene ()
	{
		if (obj) {
			obj.renderer.enabled = true;
		}
		if (spore) {
			spore.renderer.enabled = true;
		}
	}

	void PurchaseScene ()
	{
		if (obj) {
			obj.renderer.enabled = false;
		}
		if (spore) {
			spore.renderer.enabled = false;
		}
	}

	void StatusScene ()
	{
		if (obj) {
			obj.renderer.enabled = false;
		}
		if (spore) {
			spore.renderer.enabled = false;
		}
	}

	/// <summary>
	/// The timer and isAppear are reset so Usual starts a new countdown. Damage is logged as 0
	/// unless the two-parameter mode is on.
	/// </summary>
	public void OnDisappear (string status, float damage, decimal destroy, bool isBreak = true)
	{
		timer = 0f;
		isAppear = false;
		if (Global.isTwoParamater) {
			DM.logID = DM.PushEnemyLog (key, status, damage, destroy);
		} else {
			DM.logID = DM.PushEnemyLog (key, status, 0, destroy);
		}
		DM.nowID = 0;
		Destroy (spore);
		Destroy (obj);
		if (isBreak) {
			DM.BreakEnemyOnApp ();
			SM.PlaySE (5);
		}
	}

	public float OnDamage (string str, int attackCnt, float energy)
	{
		if (!Global.isTwoParamater) {
			return 0;
		}
		if (DM.TableEnemyAt (str).Length <= 7) {
			return 0;
		}
		// The first space-separated token of column 7 is the percent of energy lost, split across
		// the attacks. With "20 10", energy 500 and attackCnt 2, the result is 20/100*500/2 = 50.
		float damage = float.Parse (DM.TableEnemyAt (str) [7].Split (' ') [0]) / 100 * energy / attackCnt;
		DM.SetSubEnergy (damage, true);
		return damage;
	}

	public decimal OnDestroyed (string str, int attackCnt, decimal prod)
	{
		if (DM.TableEnemyAt (str).Length <= 7) {
			return 0;
		}
		// The second token does the same for production. Decimal division here throws if attackCnt
		// is 0.
		decimal destroy = decimal.Parse (DM.TableEnemyAt (str) [7].Split (' ') [1]) / 100m * prod / attackCnt;
		DM.SetSubProd (destroy, true);
		return destroy;
	}
}
