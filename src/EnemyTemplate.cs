/*
 * Drives one enemy from its appearance to its exit. Start records production and energy as they
 * were at spawn. Init then waits for all data, loads the weak weapons and reads attack interval,
 * attack count and lifetime from the Enemy row before placing the enemy at random. Update counts
 * the lifetime down, runs moves and timed attacks, and calls Disappear when time runs out. Attacks
 * add to the damage and destroy totals through EnemyManager, and those totals are passed back to
 * it on escape or defeat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SylaRiaFramework;

public class EnemyTemplate : MonoBehaviour{
	public		string		status = string.Empty;		//敵の状態
	public		float		moveTime = 1;	//移動時間
	private		EnemyManager EM;			//敵の管理クラス
	private		CommonSetting CS;			//共通設定
	private		DataManager	DM;				//変数などの管理
	private		SceneCreator SC;			//シーン管理
	public		float		attackTime;		//攻撃間隔
	public		int			attackCount;	//攻撃回数
	public		int			defaultAttackCount;	//初期の攻撃回数
	public		float		lifetimer;		//生存時間
	private		float		attacktimer;	//攻撃間隔タイマー
	public		string[]	weakWeapon;		//敵に有効な武器の種類
	public		float		damage;			//被ダメージ
	public		decimal		destroy;		//加算する生成数
	public		bool		isUpdate;		//Updateを更新するか
	public		decimal		defaultProd;	//敵出現前に生成してた値
	public		float		defaultEnergy;	//敵出現前に待機してた値
	public		bool		isMove;			//移動中か
	public		float		moveTimer;		//移動のタイマー
	public		float		gx;				//移動時に、ここまで移動するという端点
	public		float		gy;				//移動時に、ここまで移動するという端点
	public		float		sx;				//移動時に、ここから移動するという端点
	public		float		sy;				//移動時に、ここから移動するという端点
	public		decimal		oneDestroy;		//被弾時の表記

	void Start(){
		//初期化
		EM = EnemyManager.Instance;
		CS = GetComponent<CommonSetting>();
		SC = SceneCreator.Instance;
		DM = DataManager.Instance;
		//初期の数量を記録
		defaultProd = DM.Prod;
		defaultEnergy = DM.energy;
		isUpdate = false;
		//敵出現時の数値の初期化
		StartCoroutine(Init());
	}

	IEnumerator Init(){
		//データが揃うまで待機
		while(!DM.isLoadedAll){
			yield return new WaitForSeconds(0.1f);
		}

		//敵データの取得
		weakWeapon = DM.TableEnemyAt(gameObject.name)[8].Split(new char[]{' '}, System.StringSplitOptions.RemoveEmptyEntries);
		// Column 8 lists weak weapons separated by spaces; if it is empty, Touch is used.
		if(weakWeapon.Length == 0){
			weakWeapon = new string[1]{"Touch"};
		}
		//表示に応じた初期化
		attacktimer = 0;
		attackTime = float.Parse(DM.tableSomething["Enemy"][1]);
		attackCount = int.Parse(DM.tableSomething["Enemy"][2]);
		lifetimer = float.Parse(DM.tableSomething["Enemy"][3]);
		// Keeps the starting count so Attack can spot the first hit, and so every hit passes the
		// same base count to EnemyManager.
		defaultAttackCount = attackCount;
		isUpdate = true;
		status = "Disappear";

		Appear();
	}

	void Update(){
		if(!isUpdate){
			return;
		}

		//生存している間
		if((int)lifetimer % 10 == 0){
			// Moves only in frames where the truncated lifetime is a multiple of 10, such as [20,
			// 21) or [10, 11); a move cut short by that window keeps isMove set and picks up from
			// its timer in the next window.
			Move();
		}
		lifetimer -= Time.deltaTime;
		if(attackCount > 0){
			attacktimer += Time.deltaTime;
			//一定時間毎に攻撃        
			if(attacktimer > attackTime){
				Attack();
				attacktimer = 0;
			}
		}
		//生存時間を超えたら
		if(lifetimer < 0){
			Disappear();
		}
	}

	public void Appear(){
		//初期位置を指定
		//自シーン内のみ
		CS.x = Random.Range(20f, Global.BaseScreenWidth - 20);
		CS.y = Random.Range(100, 440);
		CS.z = -50f;
		status = "Appear";
	}

	public void Move(){
		//移動してない場合
		if(!isMove){
			//end
			gx = Random.Range(0f, Global.BaseScreenWidth);
			gy = Random.Range(100, 440);
			//start
			sx = CS.x;
			sy = CS.y;
			moveTimer = 0f;
			isMove = true;
		}
		// Linear blend from start to goal: with moveTime 1 and moveTimer 0.25, the position is
		// three quarters start and one quarter goal.
		moveTimer += Time.deltaTime;
		//とりあえず、ただの線形補間
		CS.x = sx * (1 - moveTimer/moveTime) + gx * moveTimer/moveTime;
		CS.y = sy * (1 - moveTimer/moveTime) + gy * moveTimer/moveTime;
		CS.z = -50f;

		status = "Move";
		if(moveTimer > moveTime){
			moveTimer = 0f;
			isMove = false;
		}
	}

	public void Attack(){
		//攻撃ダメージの計算
		damage += EM.OnDamage(EM.key, defaultAttackCount, defaultEnergy);
		//ダメージに応じた生成数の低下
		destroy += EM.OnDestroyed(EM.key, defaultAttackCount, defaultProd);
		//始めの値は、取っておかないと表示がものすごく長くなるので取っておく
		if(defaultAttackCount == attackCount){
			// Only the first hit's value is kept for the popup, so later hits show the same
			// figure.
			oneDestroy = destroy;
		}
		attackCount--;

		//攻撃の際の、表示の作成
		GameObject Effect = Util.CreateGameObject(
			"Lib/EnemyManager/DamageTemplate", "DamageTemplate"
			, transform
		);
		//-を前に付けて、ダメージっぽくする
		Effect.SendMessage("Init", new TextData{
			pos = transform.position
			,	mes = "-" + oneDestroy.ToString("N0")
			, color = Color.red
		});
	}

	public void Disappear(){
		// Until some enemy has been defeated, an enemy whose time has run out stays on screen.
		if(!EM.isFirstBreak){
			return;
		}
		status = "Disappear";
		EM.OnDisappear("逃げた", damage, destroy, false);
	}

	public void OnTouch(){
		//ProdScene以外で、タッチ処理が走らないように
		//あまり綺麗な処理じゃありませんが・・・。
		if(SC.nowScene.name != "ProdScene"){
			return;
		}

		status = "Defeat";
		EM.OnDisappear("倒した", damage, destroy, true);
		// The first defeat sets the shared flag and shows the MainEnd explanation; from then on,
		// enemies can leave through Disappear.
		if(!EM.isFirstBreak){
			EM.isFirstBreak = true;
			ExplainManager.Instance.Explain((int)ExplainManager.State.MainEnd);
		}
	}

	/// <summary>
	/// Uses the first WeaponNum key found inside str. If that weapon has stock, one unit is spent,
	/// the enemy is defeated as in OnTouch and the method returns true; otherwise it returns false.
	/// </summary>
	bool CheckWeakWeapon(string str){
		//武器の単一の名称を持つので、何を選択するか調べる処理をする必要があるよ。
		string nowWeapon = string.Empty;
		foreach(KeyValuePair<string, int> data in DM.WeaponNum){
			if(str.IndexOf(data.Key) >= 0){
				nowWeapon = data.Key;
				break;
			}
		}
		if(!DM.WeaponNum.ContainsKey(nowWeapon)){
			return false;
		}
		if(DM.WeaponNum[nowWeapon] > 0){
			DM.WeaponNum[nowWeapon]--;
			status = "Defeat";
			EM.OnDisappear("倒した", damage, destroy, true);
			if(!EM.isFirstBreak){
				EM.isFirstBreak = true;
				ExplainManager.Instance.Explain((int)ExplainManager.State.MainEnd);
			}
			return true;
		}
		return false;
	}
}
