/*
 * Shows the character stage that matches total production and swells it as production nears the
 * next threshold. Init waits for the data, collects the table keys in order and names the object
 * after the key at DM.charaLevel. Update advances that shared level, which StatusObject also
 * raises, and OnTouch shows the current row in a popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StatusChara : SMonoBehaviour<StatusChara>{
    private     DataManager         DM;     //データを読み込むため
    private     ServerManager       SM;     //表示に必要な情報を取得
    private     BoxCollider2D       BC2D;   //タップ処理の必要なため。
	public bool isUpdate;
	public List<string> key;
	public float diffSize;			//膨らむ大きさ
	public string path;

	void Start(){
		DM = DataManager.Instance;
		SM = ServerManager.Instance;
		StartCoroutine(Init());
	}

	IEnumerator Init(){
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds(0.1f);
		}

		key = new List<string>();
		foreach(KeyValuePair<string, string[]> data in DM.tableCharaStatus){
			key.Add(data.Key);
		}
		isUpdate = true;


		gameObject.name = key[DM.charaLevel];
	}

	void Update(){
		if(!isUpdate){
			return;
		}
		if(!DM.isLoadedAll){
			return;
		}
		//生成数が状態レベル以上であれば状態レベルを上げる
		//状態レベルに応じて、キャラ表示を変更
		//生成数が状態レベル未満であれば膨れる
		Vector3 v = transform.localScale;
		decimal d = decimal.Parse(DM.tableCharaStatus[key[DM.charaLevel]][3]);

		// Column 3 is the threshold; while production meets it, the level rises by one per frame
		// up to the last row, and the sprite is reloaded.
		if(DM.Prod >= d){
			if(DM.charaLevel < DM.tableCharaStatus.Count - 1){
                DM.charaLevel++;
            }
			gameObject.name = key[DM.charaLevel];
			path = "ProdScene/StatusChara/" + gameObject.name + ".png";
			gameObject.GetComponent<SpriteSetting>().SetSprite(path, true, true);
		}else{
			if(DM.charaLevel == 0){
				return;
			}
			v = transform.localScale;
			// Scale is 1 + diffSize × Prod/threshold, capped at 2; for example, diffSize 1 at 40%
			// gives 1.4. Level 0 keeps its scale.
			v.x = diffSize * (float)(DM.Prod/d) + 1 > 2 ? 2 : diffSize * (float)(DM.Prod/d) + 1;
			v.y = diffSize * (float)(DM.Prod/d) + 1 > 2 ? 2 : diffSize * (float)(DM.Prod/d) + 1;
			transform.localScale = v;
		}
	}

    public void OnTouch(){
		int cnt = DM.charaLevel;
        string[] data = new string[]{
			DM.tableCharaStatus[key[cnt]][1]
            , "\n" + DM.tableCharaStatus[key[cnt]][2]
            , string.Empty
            , "false"
        };
		string path = gameObject.GetComponent<SpriteSetting>().path;
        PopupInit.Instance.OnPopupUpdate(
            data
            , path
            , null
            , 0
        );
    }

	/// <summary>
	/// Drops back to level 0 and its sprite.
	/// </summary>
	public void ReSet(){
		DM.charaLevel = 0;
		gameObject.name = key[DM.charaLevel];
		path = "ProdScene/StatusChara/" + gameObject.name + ".png";
		gameObject.GetComponent<SpriteSetting>().SetSprite(path, true, true);
	}
}
