/*
 * Runs one purchasable auto-producer, whose key is its parent object's name. After DataManager is
 * ready, LoadData merges that key's table row with the saved status, count and speed, and works
 * out cost, sprite path and unlock state. A tap shows a popup whose contents depend on the status;
 * a buy spends Prod, saves and reloads. Status is negative for upgrade levels (the sprite gets an
 * UP suffix), 0 for open, 1 for unlockable and 2 for locked. Every owned unit adds a decoration
 * sprite, up to 30.
 */
using UnityEngine;
using System.Collections;

using SylaRiaFramework;
using System.IO;

public class AddProd : MonoBehaviour {
    private DataManager DM;
    private SoundManager SM;
    private CommonSetting CS;
    private ServerManager S;
    private ExplainManager EM;

    private SpriteRenderer bgSR;

    private string key;

    public string[] title;
    public string explain;
    /// <summary>
    /// Price of the first unit; each further unit multiplies it by costUP, so 100 with 1.15 and two
    /// owned gives about 132.25. The power is computed in float.
    /// </summary>
    public decimal costInit;
    public decimal costUP;
    public decimal prodInit;
    public decimal prodUP;
    public int autoprodStatus;
    public int autoprodNum;
    public decimal autoprodSpeed;

    public GameObject Decoration;
    public GameObject BG;

    decimal cost;
    bool isUpdate;

    /// <summary>
    /// Layout of decoration sprites: each step right is dx, each new row moves down dy and starts
    /// 30 further left, and z grows by dz per sprite.
    /// </summary>
    float baseX = 40f;
    float baseY;
    float baseZ;

    float dx = 70f;
    float dy = 5f;
    float dz = 0.1f;

    /// <summary>
    /// Number of decorations already instantiated, so OnDecoration only adds the missing ones.
    /// </summary>
    int cntDeco;

    GameObject obj;

    string path = string.Empty;

    /// <summary>
    /// Static, so it is shared by every producer: the first-buy explanation fires once in total.
    /// </summary>
    public static bool isFirstBuy = false;

    bool isFirstTouch;

    /// <summary>
    /// Column and row position of the next decoration; these persist between OnDecoration calls.
    /// </summary>
    int addX, addY;

    #region Initialize function

    void Start () {
        key = transform.parent.gameObject.name;
        DM = DataManager.Instance;
        SM = SoundManager.Instance;
        S = ServerManager.Instance;
        CS = GetComponent<CommonSetting>();
        EM = ExplainManager.Instance;
        bgSR = BG.GetComponent<SpriteRenderer>();

        StartCoroutine(Init());
    }

    System.Collections.IEnumerator Init()
    {
        // Waits for DataManager before reading the tables, and only then enables Update, taps and
        // buying through isUpdate.
        yield return StartCoroutine(DM.Inited());

        string path = Decoration.GetComponent<SpriteSetting>().path;

        isUpdate = true;

        cntDeco = 0;    //オートプロガチャ時の時の装飾のカウント

        LoadData();

		// 説明をもう見ているかどうかで、自動化・拡張ボタンを解放
		if (EM.isExplained[4])
			isFirstBuy = true;
    }

    #endregion

    #region Update function

    void Update () {
        if (!isUpdate)
        {
            return;
        }

        if (autoprodNum > 0)
        {
            bgSR.enabled = true;
            Color c = bgSR.color;
            // While any unit is owned, the background sprite's alpha is raised by 0.01 each frame.
            if (c.a < 1f)
                bgSR.color += new Color(0, 0, 0, 0.01f);
            else
                bgSR.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            bgSR.enabled = false;
            bgSR.color = new Color(1f, 1f, 1f, 0);
        }

        foreach (Transform child in transform)
        {
            GameObject obj = child.gameObject;
            if (obj.name == key)
            {
                // Re-selects the sprite every frame, so an upgrade level change shows without a
                // reload.
                if (DM.autoprodStatus[key] < 0)
                {
                    //0 -> -1,-2,-3,-4...
                    //予めそういうスプライトを用意しておく必要がある
                    path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + "UP" + (-1 * DM.autoprodStatus[key]) + ".png";
                }
                else
                {
                    path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + ".png";
                }
                obj.GetComponent<SpriteSetting>().SetSprite(path, true);
            }
        }
    }

    #endregion

    #region Initialize data

    public void LoadData()
    {
        if (!isUpdate)
        {
            return;
        }

        //初期化
        title = DM.TableProdAt(key)[1].Split("|"[0]);
        explain = DM.TableProdAt(key)[2];
        costInit = decimal.Parse(DM.TableProdAt(key)[3]);
        costUP = decimal.Parse(DM.TableProdAt(key)[4]);
        prodInit = decimal.Parse(DM.TableProdAt(key)[6]);
        string[] open_keys = DM.TableProdAt(key)[9].Split("|"[0]);
        string[] open_nums = DM.TableProdAt(key)[10].Split("|"[0]);

        int[] open_num_arr = new int[open_nums.Length];
        int open_num_index = 0;

        // Split of an empty column still yields one empty string, so parsing is skipped unless
        // both columns have content; the array then stays at zeros.
        if (DM.TableProdAt(key)[9] != string.Empty && DM.TableProdAt(key)[10] != string.Empty)
        {
            foreach (string open_num in open_nums)
            {
                open_num_arr[open_num_index] = int.Parse(open_num);
                open_num_index++;
            }
        }

        // A saved status of 3 means the table default from column 7 is used; a saved speed of 1
        // means column 5 is used.
        autoprodStatus = (DM.autoprodStatus[key] == 3) ? int.Parse(DM.TableProdAt(key)[7]) : DM.autoprodStatus[key];
        autoprodNum = DM.autoprodNum[key];

        autoprodSpeed = (DM.autoprodSpeed[key] == 1) ? decimal.Parse(DM.TableProdAt(key)[5]) : DM.autoprodSpeed[key];
        prodUP = autoprodSpeed;

        cost = (autoprodNum == 0) ? costInit : costInit * (decimal)Mathf.Pow((float)costUP, autoprodNum);

        // May turn a locked status 2 into 1 and also stores the result in DataManager.
        autoprodStatus = AutoProdCondition.Instance.OnOpenCondition(key, autoprodStatus, open_keys, open_num_arr);

        //表示画像を変化させる
        if (DM.autoprodStatus[key] >= 0)
        {
            path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + ".png";
        }
        else
        {
            path = "PurchaseScene/TuneUpItem/TuneUpItem/" + key + "UP" + (-1 * DM.autoprodStatus[key]) + ".png";
        }

        //Decorationを増やす（不可視化したものは不可視のままにするための処理）
        OnDecoration(autoprodNum);
    }

    #endregion

    #region Save data

    void SaveData()
    {
        DM.autoprodStatus[key] = autoprodStatus;
        DM.autoprodNum[key] = autoprodNum;
        DM.autoprodSpeed[key] = autoprodSpeed;

        // Recomputes overall speed after the producer's values are written back.
        DM.ResetSpeed();
    }

    #endregion

    #region Tap function

    void OnTouch()
    {
        if (!isUpdate)
        {
            return;
        }

        // Taps are ignored until explanation 3; before explanation 4 only AutoProd0 responds;
        // between explanations 6 and 17 every producer is blocked.
        if (!EM.isExplained[3])
        {
            return;
        }

        if (!EM.isExplained[4] && key != "AutoProd0")
        {
            return;
        }

        if (EM.isExplained[6] && !EM.isExplained[(int)ExplainManager.State.ThirdEnd])
        {
            return;
        }

        LoadData();

        string isBuying = "false";
        int flag = 0;
        string[] mes = new string[4];

        if (DM.autoprodStatus[key] <= 0 || autoprodStatus <= 0)
        {
            //レベル表記を行うと逐次画像とレベルが異なるという状態になる

            isBuying = "buy";
            //x戦目
            mes[0] = (title.Length >= ((-1 * DM.autoprodStatus[key]) + 1) && (-1 * DM.autoprodStatus[key]) + 1 > 0) ? title[-1 * DM.autoprodStatus[key]] : title[0];
            mes[1] = "必要コスト:" + cost.ToString("N0") + "\n"
                   + "個数:" + autoprodNum.ToString("G") + "\n"
                   + explain;
            mes[2] = string.Empty;
            mes[3] = string.Empty + isBuying;

            flag = 0;
        }
        else if (autoprodStatus == 1)
        {
            // Unlockable: the name stays hidden and the column 8 hint is shown, but buying is
            // allowed.
            isBuying = "buy";
            mes[0] = "?????";
            mes[1] = "必要コスト:" + cost.ToString("N0") + "\n"
                    + DM.TableProdAt(key)[8];
            mes[2] = string.Empty;
            mes[3] = string.Empty + isBuying;

            flag = 1;
        }
        else if (autoprodStatus == 2)
        {
            // Locked: isBuying stays "false" and flag 2 is passed to the popup.
            mes[0] = "?????";
            mes[1] = "必要コスト:" + cost.ToString("N0") + "\n"
                   + DM.TableProdAt(key)[8];
            mes[2] = string.Empty;
            mes[3] = string.Empty + isBuying;

            flag = 2;
        }

        PopupInit.Instance.OnPopupUpdate(mes, path, gameObject, flag);
        SM.PlaySE((int)SoundManager.TypeSE.TapPrivate);

        //最初のタッチのみ課金促進用のテキストを挟む
        if (!isFirstTouch)
        {
            isFirstTouch = true;
            ExplainManager.Instance.Explain(4);
        }
    }

    #endregion

    #region Tap function

    void OnBuy()
    {
        if (!isUpdate)
        {
            return;
        }

        // A purchase needs at least the full cost in Prod; otherwise the popup shakes.
        if (DM.Prod < cost)
        {
            PopupInit.Instance.OnShake();
        }
        else
        {
            if(DM.achievement.ContainsKey(key) && DM.achievement[key] == 0) { DM.achievement[key] = 1; }

            // A marker file in persistent storage limits the ad-campaign notification to the first
            // buy of the server-configured key per install.
            if (!File.Exists(Application.persistentDataPath + "/is_careward_pid2_file.txt")
                && key == SylaRiaFramework.Server.GetBind("careward_key"))        //1つ目のオートプロを買ったら、cainとの成果として無後送信
            {
                Debug.Log(SylaRiaFramework.Server.GetBind("careward_key"));
                File.WriteAllText(Application.persistentDataPath + "/is_careward_pid2_file.txt", "1");
                AD_CARewardCampaign.ins.NotifyPid(SylaRiaFramework.Server.GetBind("careward_pid"), SylaRiaFramework.Server.GetBind("careward_cpi"));
            }

            DM.SetSubProd(cost, false);
            autoprodNum++;
            // The first buy of an unlockable producer opens it, stores its speed and counts one
            // more opened producer.
            if(autoprodStatus == 1) { autoprodStatus = 0; DM.autoprodSpeed[key] = autoprodSpeed; StatusObject.Instance.openProd++; }

            // Save must come first because LoadData rereads the counts from DataManager to compute
            // the next cost and sprite.
            SaveData();     //autoprodNum更新
            LoadData();     //画像を変化させたいので、再読込

            string[] mes = new string[4];
            mes[0] = (title.Length >= ((-1 * DM.autoprodStatus[key]) + 1) && ((-1 * DM.autoprodStatus[key]) + 1) > 0) ? title[-1 * DM.autoprodStatus[key]] : title[0];
            mes[1] = "必要コスト:" + cost.ToString("N0") + "\n"
                   + "個数:" + autoprodNum.ToString("G") + "\n"
                   + explain;
            mes[2] = string.Empty;
            mes[3] = "buy";

            PopupInit.Instance.OnPopupUpdate(mes, path, gameObject, autoprodStatus);
            OnDecoration(autoprodNum);

            SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);   //SEを鳴らす
            if (!isFirstBuy)    //あたり音が意図せず2回鳴ってたのを修正した。もし要件変更があったらここを調整してください
            {
                isFirstBuy = true;
                Debug.Log("isFirstBuy");
                EM.Explain((int)ExplainManager.State.ProdExplainEnd);
                PopupInit.Instance.OnClose(false);  //説明を消す、ボタンで消すと不自然なため、演出優先
            }
        }
    }

    #endregion

    #region Decoration Function

    void OnDecoration(int cnt)
    {
        // cntDeco never goes above 30 because the loop below stops there.
        if (cntDeco > 30)
        {
            return;
        }

        int i;
        for (i = cntDeco; i < cnt && i < 30; i++)
        {
            GameObject obj = (GameObject)Instantiate(Decoration);
            obj.name = Decoration.name;
            obj.transform.parent = gameObject.transform;

            baseY = CS.y + 30;
            baseZ = gameObject.transform.position.z + 1f;

            obj.GetComponent<CommonSetting>().x = baseX + dx * addX;
            addX++;
            obj.GetComponent<CommonSetting>().y = baseY - dy * addY;
            obj.GetComponent<CommonSetting>().z = baseZ + dz * i;

            if (DM.autoprodStatus[key] < 0)
            {
                obj.GetComponent<SpriteSetting>().SetSprite("PurchaseScene/TuneUpItem/TuneUpItem/" + key + "UP" + (-1 * DM.autoprodStatus[key]) + ".png", true);
            }
            else
            {
                obj.GetComponent<SpriteSetting>().SetSprite("PurchaseScene/TuneUpItem/TuneUpItem/" + key + ".png", true);
            }

            // Each row is darker: row 0 uses 1.0, row 1 uses 10/12, about 0.83, and row 2 uses
            // 10/14, about 0.71.
            obj.GetComponent<SpriteRenderer>().color = new Color(10f / (2f * addY + 10), 10f / (2f * addY + 10), 10f / (2f * addY + 10), 1f);

            // Rows end after sprites n(n+11)/2, that is 6, 13, 21 and 30, giving rows of 6, 7, 8
            // and 9 sprites.
            for (int n = 1; n * (n + 11) / 2 <= cnt; n++)
            {
                if (i + 1 == n * (n + 11) / 2)
                {
                    addX = 0;
                    addY++;
                    baseX -= 30f;
                }
            }
            obj.SetActive(true);
        }

        cntDeco = i;
    }

    #endregion
}
