/*
 * Launches a spawned character toward a point near the stage with a slightly random force. Each
 * frame it shrinks and swaps between two sprites, and it fades out once it has passed its peak and
 * dropped low enough.
 */
using UnityEngine;

public class Kobito : MonoBehaviour{
    public float force;
    //クリックするとキャラがどこから来るか設定する
    public GameObject Stage;
    private Vector3 stagePos = new Vector3(0, 2, 0);

	private float timer;
	public bool isTop;
	private float topY = -100;
    
	private SpriteRenderer SR;
	private Color oldColor;
	private float alpha;
    
    //減衰させて、同じぐらいの初速を得る
    //0.5 - 1.0 0.8-1.0
	private float r;

	//我ながら、汚い手法だとは思うが・・・
	private string path1;
	private string path2;
	private Sprite sp1;
	private Sprite sp2;
	private int cnt;
	private float animTimer;

	void Start(){
		r = Random.Range(0.8f, 1f);
        force = r * force;
        SR = GetComponent<SpriteRenderer>();
        oldColor = SR.color;
        // The horizontal gap is divided by 4 before normalising, so the launch is mostly upward;
        // the force was already scaled by a random 0.8 to 1.
        Vector2 direction = new Vector2((stagePos.x - transform.position.x)/4, stagePos.y - transform.position.y).normalized;
        GetComponent<Rigidbody2D>().AddForce(new Vector2(direction.x * force, direction.y * force));

		//画像の読み込み
		path1 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_0";
		path2 = "ProdScene/TouchProd/DataFile/" + gameObject.name + "_1";
		sp1 = Resources.Load<Sprite>(path1);
		sp2 = Resources.Load<Sprite>(path2);
	}

	void Update(){
		OnAnim();
		// Scale drops by 1.5% each frame.
		transform.localScale = new Vector3(transform.localScale.x * 0.985f, transform.localScale.y * 0.985f, transform.localScale.z);
        if(transform.position.y >= topY){
            topY = transform.position.y;
        }else{
            isTop = true;
        }
        if(isTop){
            // Fading starts only after the peak and at y 1 or lower; alpha falls by 10 per second,
            // so the object is destroyed about 0.1 s later.
            if(transform.position.y <= 1){
                timer += Time.deltaTime;
                alpha = 1 - 10 * timer;
                SR.color = new Color(oldColor.r, oldColor.g, oldColor.b, alpha);
                if(SR.color.a <= 0){
                    Destroy(gameObject);
                }
            }
        }
    }

	void OnAnim(){
		animTimer += Time.deltaTime;
		if(animTimer > 0.3){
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
