/*
 * Makes a tappable producer that adds production and spawns characters. Init parks it off screen,
 * waits for the data, can rebuild its collider and places it from pixel offsets. Update keeps its
 * y tied to the pixel y and runs a hide and reappear motion. OnTouch adds the item's value, shows
 * a popup, updates the achievement flag and spawns characters through Prod, but touches are
 * ignored until Init finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SylaRiaFramework;

public class TouchProd : MonoBehaviour{
	private Animator animator;
	private bool isReadyTouch;
	private int cntTouch;
	private DataManager DM;

	//位置調整のためのフィールド
	public bool isAutoAddCollision;		//コライダー自動生成するか
	public bool isCameraFollow;			//カメラに追従するか
	public float x;						//位置調整用
	public float y;						//スクリーン上の位置
	public float z;						//スクリーン上の位置
	private Vector2 v;					//スクリーン上の位置
	private bool isHide;				//その場から消えるかどうか
	private bool isAppear;				//その場に表示されているかどうか
	private bool isStart;				//その場から消えるかどうか
	private bool isArrive;
	private Vector3 scale;
	private Vector3 miniScale;
	public GameObject kobito;			//生成オブジェクトの種類

	IEnumerator Init(){
		//最初の初期位置
		transform.position = new Vector3(0, 0, -999);

		DM = DataManager.Instance;
		yield return StartCoroutine(DM.Inited());

		if(isAutoAddCollision){
			//コライダーが存在する場合
			if(gameObject.GetComponent<BoxCollider2D>() != null){
				Destroy(gameObject.GetComponent<BoxCollider2D>());
			}
			gameObject.AddComponent<BoxCollider2D>();
		}
		// Pixel offsets are measured from the screen's top-left with y growing downward, and
		// PixelToUnits converts them to world units.
		v = new Vector2(Global.BaseTopLeftX + x/Global.PixelToUnits, Global.BaseTopLeftY - y/Global.PixelToUnits);
		transform.position = new Vector3(v.x, v.y, z);
		scale = transform.localScale;
		// The pressed scale is 90% of the normal scale in x and y.
		miniScale = new Vector3(scale.x * 0.9f, scale.y * 0.9f, scale.z * 1f); 
		isReadyTouch = true;
	}

	void Start(){
		cntTouch = 0;
		StartCoroutine(Init());
	}
	
	void Update(){
		v = new Vector2(Global.BaseTopLeftX + x/Global.PixelToUnits, Global.BaseTopLeftY - y/Global.PixelToUnits);
		//カメラに追従するオプション
		if(isCameraFollow){
			v.y += Camera.main.transform.position.y;
		}
		// Only y and z follow the pixel values; x keeps the value Init set.
		transform.position = new Vector3(transform.position.x, v.y, z);

		//ProdSceneのロゴ遷移と連動させていたギミック
		//隠して出す処理をつけて0 - 500pxの間ならタッチでkobitoが出るよう変更
		if(transform.position.y < -4 && !isHide){
			// Below world y -4, the pixel y grows by 50 per frame until it is clamped at 800 and
			// the object is marked hidden.
			y += 50;
		  	if(y > 800){
				y = 800;
                //Touchが表示状態になった時点での落下処理が動いてるときは、isHideを初期化しないことになったので、
                //落下後の上昇処理のみを潰してることにしている。
                //落下前の上昇処理は、落下前の処理が始まる前に上昇処理が終わるようになっている。
				isHide = true;
				isAppear = false;
			}
		}
		if(transform.position.y > -6 || isStart){
			if(!isAppear && isHide){
				isStart = true;
				if(!isArrive){
					y -= 50;
				}
				// From 800 the pixel y steps down 50 per frame; when it goes below 450, isArrive
				// flips and 50 is added back in the same frame. It then climbs 50 per frame and
				// settles at 550, where it counts as shown.
				if(y < 450 || isArrive){
					isArrive = true;
					y += 50;
					if(y > 550){
						y = 550;
						isAppear = true;
						isHide = false;
						isStart = false;
						isArrive = false;
					}
				}
			}
		}
	}

	void OnLongTouchEnd(){
		transform.localScale = scale;
	}

	void OnLongTouch(){
		transform.localScale = miniScale;
	}

	void OnTouch(){
		if(!isReadyTouch){
			return;
		}
		OnLongTouchEnd();
        decimal d = new decimal(0);

		//TouchProdの値が設定されていない
        if(DM.TableItemAt(DM.TouchprodName).Length <= 0){
            return;
        }
        // If the value fails to parse, d stays 0 and the popup reads +0.
        decimal.TryParse(DM.TableItemAt(DM.TouchprodName)[4], out d);
        DM.SetAddProd(d, true);

		//タップ時データの+~を表示するオブジェクトの生成
		var Effect = Util.CreateGameObject(
			"Lib/EnemyManager/DamageTemplate", "DamageTemplate"
			, transform
		);
		Effect.SendMessage("Init", new TextData{
			pos = new Vector3(transform.position.x
				+ Random.Range(-0.1f, 0.1f) + 0.5f
				, transform.position.y + 0.5f
				, transform.position.z
			)
			,mes = "+"+d
			, color = Color.green
		});

        //タップ回数で解放されるもの
        //セロをtap0にしているが、マジックナンバー駆逐したいため・・・
        if(DM.achievement.ContainsKey(DM.TouchprodName)){
            // Only an entry of 0 is raised to 1; any other value is left alone.
            if(DM.achievement[DM.TouchprodName] == 0){
                DM.achievement[DM.TouchprodName] = 1;
            }
        }

		//15回タップすると解説が出てくる。
		cntTouch++;
		// Because the check uses ==, the explanation appears only on the 15th tap.
		if(cntTouch == 15){
			ExplainManager.Instance.Explain(2);
		}

		//prodsceneのTouchProd以外でも正しく起動できるように
		Prod(int.Parse(DM.TableItemAt(DM.TouchprodName)[9]));
		SoundManager.Instance.PlaySE((int)SoundManager.TypeSE.TapPrivate);
	}

	void OnAnimation(){
		animator.SetBool("touch", false);
	}

	/// <summary>
	/// OnTouch passes column 9 of the touched item's row as num, so that column sets how many
	/// characters one tap spawns.
	/// </summary>
	private void Prod(int num){
		for(int i = 0; i < num; i++){
			GameObject newMaterial = Instantiate(kobito) as GameObject;
			newMaterial.transform.parent = transform.parent;
			//ランダムで位置を変更
			float rand = Random.Range(-2.4f, 2.4f);
			newMaterial.transform.position = new Vector3(
					rand
				, newMaterial.transform.position.y
				, newMaterial.transform.position.z
			);
			//最新のものを生成
			int kind = Random.Range(0, StatusObject.Instance.openProd);
			// Relies on StatusObject.Instance; kinds run from 0 to one below openProd, and the
			// matching _0 sprite is assigned directly.
			newMaterial.name = "kobito" + kind;
			//Version 1.7以降はパスだけ変更する。
			newMaterial.GetComponent<SpriteRenderer>().sprite = (Resources.Load<Sprite>(
				"ProdScene/TouchProd/DataFile/kobito" + kind + "_0"
			));

			//生成
			newMaterial.SetActive(true);
		}
	}
}
