/*
 * Moves a produced sprite in a straight line toward a randomly offset point near the stage, swaps
 * between two sprites every half second, then fades and destroys it. Start picks a random start x,
 * target offset and speed, and loads both sprites by the object's name; Update then runs Move and
 * OnAnim each frame.
 */
using UnityEngine;

//生成したモデル化しているマテリアル
public class ProdObject : MonoBehaviour{
    private         CommonSetting   CS;             //共通
    private         CommonSetting   SCS;            //ステージの位置取得用
    public          GameObject      Stage;          //ステージそのもの
    private         Vector3         stagePos;       //マテリアルの目的地
    private         Vector3         direction;      //マテリアルの進行方向
    private         float           speed = 5;      //マテリアル浮遊時間
    private         Color           oldColor;       //元の色
    
    private         string          path1;          //パス1
    private         string          path2;          //パス2
    private         int             cnt;            //画像変更のカウント
    private         Sprite          sp1;            //使用する画像1
    private         Sprite          sp2;            //使用する画像2
    private         SpriteRenderer  SR;             //コンポーネント
    private         float           timer;          //タイマー
    private         float           alpha;          //消失直前のアニメーション用のアルファ値
    private         float           animTimer;      //アニメーション変更のタイマー

    private void Start(){
        //目的地に向かうようによんで、
        //徐々に透明になるようにして
        //目的地についたら消える。
        CS = GetComponent<CommonSetting>();

        //ある程度の誤差を加えて進む。
        //距離での不可逆を防ぐために速度も加える。
        CS.x = Random.Range(-10f, 490);

        SCS = Stage.GetComponent<CommonSetting>();
        // The start x was drawn from [-10, 490); the target x is the stage x plus a random shift
        // between -30 and 30.
        float r = Random.Range(-30f, 30);
        stagePos = new Vector3(SCS.x + r, SCS.y, 0);
        // The direction aims 100 units above the target in y, which is where Move stops travelling
        // and starts fading.
        direction = new Vector3(stagePos.x - CS.x, stagePos.y - CS.y + 100, 0).normalized;
        // Speed is measured in units per frame and falls between 2 and 5.
        speed = Random.Range(2f, 5f);
        oldColor = gameObject.GetComponent<SpriteRenderer>().color;

        //画像設定
        path1 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_0";
        path2 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_1";
        sp1 = Resources.Load<Sprite>(path1);
        sp2 = Resources.Load<Sprite>(path2);
        SR = GetComponent<SpriteRenderer>();
    }

    private void Update(){
        Move();
        OnAnim();
    }

    //移動処理
    private void Move(){
        // Travel ends once y is below the target y plus 100; alpha then falls by 3.5 per second,
        // so the object is destroyed after about 0.29 s.
        if(CS.y < stagePos.y + 100){
            timer += Time.deltaTime;
            alpha = 1 - 3.5f * timer;
            SR.color = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
            if(SR.color.a <= 0){
                Destroy(gameObject);
            }
        }else{
            CS.x += direction.x * speed;
            CS.y += direction.y * speed;
        }
    }

    //アニメーション処理
    private void OnAnim(){
        animTimer += Time.deltaTime;
        if(animTimer > 0.5){
            if(cnt % 2 == 0){
                SR.sprite = sp1;
                cnt++;
            }else{
                SR.sprite = sp2;
                cnt++;
            }
            animTimer = 0;
        }
    }
}
