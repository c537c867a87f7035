/*
 * Drives one weapon purchase button keyed by its parent object's name, and shows the owned count
 * and holding limit from DataManager every frame once data has loaded. A tap opens a popup with
 * the current price. The popup's confirm arrives as OnBuy, which checks the limit and the
 * production balance, spends the price, saves the new count to DataManager and refreshes the
 * popup. The static isFirstBuy flag, shared by every weapon button, keeps all weapons except
 * WeaponAA unresponsive until the first WeaponAA purchase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WeaponButton : MonoBehaviour {

    private DataManager DM;
    private SoundManager SM;
    private ExplainManager EM;

    private SpriteRenderer SR;

    public string key; // 兵器の名前

    public string title;    // タイトル.
    public string explain;  // 説明.
    public GameObject weapon;   // 兵器のアイコン.
    public GameObject[] weaponText; // コストなど情報.
    private string iconPath;    // アイコンのパス.
    public decimal costInit;    // 初期にかかるコスト.
    public decimal costUP;  // 強化にかかるコスト.
    public int weaponStatus;    // 兵器の状態.
    public int weaponNum;   // 兵器の所有個数.
    public int weaponLimit; // 兵器の所有制限数.
    private bool isUpdate;  // データが読み込まれているかどうかのフラグ.
    private decimal cost;   // 現在かかっているコスト.

    private string[] mes;
    /// <summary>
    /// Static, so once any button sets it, taps unlock on all weapon buttons. Init also sets it
    /// when either SecondResult or SecondStart has already been explained.
    /// </summary>
    public static bool isFirstBuy = false;

    TextMesh[] TM;

    private GameObject obj;


	void Start () {

        key = transform.parent.gameObject.name;

        DM = DataManager.Instance;
        EM = ExplainManager.Instance;
        SM = SoundManager.Instance;

        SR = GetComponent<SpriteRenderer>();

        StartCoroutine(Init());
        mes = new string[2];
            TM = new TextMesh[]
            {
                weaponText[0].GetComponent<TextMesh>(),
                weaponText[1].GetComponent<TextMesh>()
            };
	}

    void Update()
    {
        if (!isUpdate)
            return;

        mes[0] = "×" + DM.weaponNum[key].ToString("G") + "\n";
        // A saved limit of 0 means none has been set, so the table's column 5 default applies.
        // ItemButton's type 2 purchase writes a limit here.
        mes[1] = "最大:" + ((DM.weaponLimit[key] == 0) ? int.Parse(DM.TableWeaponAt(key)[5]) : DM.weaponLimit[key]).ToString("G") + "個\n";

        TM[0].text = mes[0];
        TM[1].text = mes[1];
    }

    private IEnumerator Init()
    {
        yield return StartCoroutine(DM.Inited());

        iconPath = weapon.GetComponent<SpriteSetting>().path;

        LoadData();

        isUpdate = true;

        if(EM.isExplained[(int)ExplainManager.State.SecondResult] || EM.isExplained[(int)ExplainManager.State.SecondStart])
        {
            isFirstBuy = true;
        }
    }

    // DataManagerから情報の読み込み、更新
    private void LoadData()
    {
        title = DM.TableWeaponAt(key)[1];
        explain = DM.TableWeaponAt(key)[2];
        costInit = decimal.Parse(DM.TableWeaponAt(key)[3]);
        costUP = decimal.Parse(DM.TableWeaponAt(key)[4]);

        weaponStatus = DM.weaponStatus[key];
        weaponNum = DM.weaponNum[key];
        weaponLimit = (DM.weaponLimit[key] == 0) ? int.Parse(DM.TableWeaponAt(key)[5]) : DM.weaponLimit[key];
        // The price grows geometrically with the number owned: costInit × costUP^weaponNum.
        // Example: 100 × 1.15^3 = 152.0875.
        cost = costInit * (decimal)Mathf.Pow((float)costUP, weaponNum);
    }

    // DataManagerに情報の保存
    private void SaveData()
    {
        DM.weaponStatus[key] = weaponStatus;
        DM.weaponNum[key] = weaponNum;
        // This stores the resolved limit, so a table default becomes a saved value after the first
        // purchase.
        DM.weaponLimit[key] = weaponLimit;
    }

    // 長押しされているとき
    private void OnLongTouch()
    {
        SR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    // 長押し終了
    private void OnLongTouchEnd()
    {
        SR.color = new Color(1f, 1f, 1f, 1f);
    }

    // 詳細表示
    private void OnTouch()
    {
        OnLongTouchEnd();

        if (!isUpdate)
            return;

        // Before the first buy, only WeaponAA responds. Taps are also blocked between explanation
        // steps ThirdStart and ThirdEnd.
        if (!isFirstBuy && key != "WeaponAA")
            return;

        if (EM.isExplained[(int)ExplainManager.State.ThirdStart] && !EM.isExplained[(int)ExplainManager.State.ThirdEnd])
            return;

        LoadData();

        string purchase = string.Empty;
        purchase += "必要コスト:" + cost.ToString("N0") + "\n";
        purchase += "個数:" + weaponNum.ToString("G") + "\n";
        purchase += "所持制限:" + weaponLimit.ToString("G") + "\n";
        purchase += explain;

        string[] mes = new string[4] { title, purchase, "", "buy" };
        PopupInit.Instance.OnPopupUpdate(mes, iconPath, gameObject, 0);

        // The first WeaponAA popup also starts explanation 9.
        if(key == "WeaponAA"&& !isFirstBuy)
        {
            EM.Explain(9);
        }
    }

    // 兵器の購入
    private void OnBuy()
    {
        if (!isUpdate)
            return;

        string letter = string.Empty;

        // At or above the limit, the popup shakes and nothing is spent.
        if (weaponNum >= weaponLimit)
        {
            Debug.Log("保持制限に引っ掛かっています");
            letter = "制限に引っ掛かっています";
            PopupInit.Instance.OnShake();
            return;
        }
        if (DM.Prod >= cost)
        {
            DM.SetSubProd(cost);
            weaponNum++;
            SaveData();
        }
        else if (DM.Prod < cost)
        {
            PopupInit.Instance.OnShake();
            return;
        }

        // Reloading recomputes cost from the new count, so the refreshed popup shows the next
        // price.
        LoadData();

        string purchase = string.Empty;
        purchase += "必要コスト:" + cost.ToString("N0") + "\n";
        purchase += "個数:" + weaponNum.ToString("G") + "\n";
        purchase += "保持制限:" + weaponLimit.ToString("G") + "\n";
        purchase += explain;

        string[] mes = new string[4] { title, purchase, letter, "buy" };

        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);

        PopupInit.Instance.OnPopupUpdate(mes, iconPath, gameObject, 0);

        // The first WeaponAA purchase closes the popup, moves the explanation to SecondResult and
        // unlocks every weapon through the static flag.
        if(key == "WeaponAA" && !isFirstBuy)
        {
            PopupInit.Instance.OnClose();
            EM.Explain((int)ExplainManager.State.SecondResult);
            isFirstBuy = true;
        }
    }
}
