/*
 * Raises the shared DM.charaLevel by speed, changes the stage image with it and spawns characters
 * on a timer. Init waits for the data and for Stage/Stage, collects the table keys, counts
 * unlocked production entries into openProd and sets the first stage image. Update then levels up,
 * swaps the stage image when column 6 changes and calls AutoProd on the timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusObject : SMonoBehaviour<StatusObject>{
    private     DataManager     DM;         //データを読み込むため
    private     ServerManager   SM;         //表示に必要な情報を取得
	private     SoundManager    Sm;         //音を操作するため
	
	public			bool				isUpdate;
	public			List<string>		key;				//セーブしたTableのKeyコレクション
	public          GameObject          Stage;              //ステージ
	public			string				path;				//画像のパス
	private			float				timer;				//自動製造タイマー
	private			SpriteSetting		stageSS;			//ステージのスプライト設定
	public			int					openProd;			//プロとちゃんの数。オブジェクト種類
	private			int					oldNum;				//ステージの数更新用

	void Start(){
		DM = DataManager.Instance;
		SM = ServerManager.Instance;
		Sm = SoundManager.Instance;
		StartCoroutine(Init());
	}

	IEnumerator Init(){
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds(0.1f);
		}
		//ステージが生成処理が走ってない場合
		while(GameObject.Find("Stage/Stage") == null){
			yield return new WaitForSeconds(0.1f);
		}
		Stage = GameObject.Find("Stage/Stage");
		stageSS = Stage.GetComponent<SpriteSetting>();

		key = new List<string>();
		foreach(KeyValuePair<string, string[]> data in DM.tableCharaStatus){
			key.Add(data.Key);
		}

		gameObject.name = key[DM.charaLevel];

		//自動生産施設解放の確認
		foreach(KeyValuePair<string, int> data in DM.autoprodStatus){
			// Entries with status 0 or below count as unlocked; openProd limits the kinds that
			// AutoProd and TouchProd choose from.
			if(data.Value <= 0){
				openProd++;
			}
		}
		oldNum = int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6]);
		stageSS.SetSprite("ProdScene/Stage/Stage" + oldNum + ".png", true, false);
		isUpdate = true;
	}

	void Update(){
		if(!isUpdate){
			return;
		}
		if(!DM.isLoadedAll){
			return;
		}
		timer += Time.deltaTime;
		decimal d = decimal.Parse(DM.tableCharaStatus[key[DM.charaLevel]][3]);
		// The spawn interval is the reciprocal of column 4, so a value of 2 gives 0.5 s.
		float autoprodTimer = 1 / float.Parse(DM.tableCharaStatus[key[DM.charaLevel]][4]);

		// Here column 3 is compared with DM.Speed, while StatusChara compares it with DM.Prod.
		if(DM.Speed >= d){
			if(DM.charaLevel < DM.tableCharaStatus.Count - 1){
                DM.charaLevel++;
            }
            gameObject.name = key[DM.charaLevel];
			if(oldNum != int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6])){
				stageSS.SetSprite("ProdScene/Stage/Stage" + int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6]) + ".png", true, false);
				Sm.PlaySE(6);
				oldNum = int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][6]);
			}
		}

		//秒でプロとちゃんを生成する。
		if(timer > autoprodTimer && DM.AutoprodNum["AutoProd0"] > 0){
			// Column 5 sets how many characters spawn, and spawning happens only while AutoprodNum
			// of AutoProd0 is above zero.
			AutoProd(int.Parse(DM.tableCharaStatus[key[DM.charaLevel]][5]));
			timer = 0;
		}
	}

	public void AutoProd(int loop){
		for(int i=0; i<loop; i++){
					//生成するプロとちゃんの種類
			int rand = Random.Range(0, openProd);
			GameObject g = Instantiate(
				Resources.Load("ProdScene/TouchProd/kobito")
			) as GameObject;
			// The name is the prefab name plus a kind below openProd, and the spawned object uses
			// that name to load its two sprites.
			g.name = Resources.Load("ProdScene/TouchProd/kobito").name + rand;
			g.transform.parent = GameObject.Find("ProdScene/TouchProd").transform;
			g.SetActive(true);
		}
	}
}
