/*
 * Holds the player's saved state and the downloaded game tables, and survives scene loads. Awake
 * first reads the scalar values from Memorizer. Init then waits on ServerManager for server time
 * and downloads seven CSV tables. From those tables it builds per-row dictionaries seeded from
 * saved keys, and only after that sets isLoadedAll, which gates the public properties and Update.
 * While the "Main" scene runs, Update turns speed and boost into production, drains energy, and
 * advances item statuses. SaveSaveData writes every value back as a string, and OnApplicationQuit
 * records the pause time and quit flag so the next launch can replay the time spent closed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Other classes reach the shared instance through SMonoBehaviour&lt;DataManager&gt;.Instance, the
/// same way this class reaches its dialog, popup and scene managers.
/// </summary>
public class DataManager : SMonoBehaviour<DataManager>
{
    /// <summary>
    /// LoadTable downloads these in array order into loadtext, and the LoadTable* calls read fixed
    /// indices 0 to 6. Reordering or inserting an entry sends a file to the wrong parser. Each path
    /// is appended to Global.SERVER_PATH.
    /// </summary>
    private string[] tableName = new string[]
    {
        "/CSV/tableProd.csv", "/CSV/tableItem.csv", "/CSV/tableWeapon.csv", "/CSV/tableEnemy.csv", "/CSV/tableAchievement.csv", "/CSV/tableCharaStatus.csv", "/CSV/tableSomething.csv"
    };

    /// <summary>
    /// Provides the server time string and the shared isShowError flag, which keeps the connection
    /// dialog from being shown twice.
    /// </summary>
    private ServerManager SM;

    //セーブデータ・ステータス初期化
    private readonly static decimal DEFAULT_PROD = new decimal(0); //保持生産量
    private readonly static decimal DEFAULT_SPEED = new decimal(0); //合計速度
    private readonly static decimal DEFAULT_BOOST = new decimal(0); //ブースト時間
    private readonly static decimal DEFAULT_BOOSTX = new decimal(0); //ブースト倍率
    private readonly static decimal DEFAULT_SUMPROD = new decimal(0); //BONSAI力の通算記録
    private readonly static decimal DEFAULT_MAXPROD = new decimal(0); //BONSAI力の最大記録
    /// <summary>
    /// Also the upper cap applied by SetAddEnergy and the value ReStart refills energy to.
    /// </summary>
    private const float DEFAULT_ENERGY = 100.0f; //HP初期値
    /// <summary>
    /// Acts as a sentinel: while firstProdTime still equals this text, every SetAddProd call asks
    /// the server for the time again.
    /// </summary>
    private const string DEFAULT_FIRSTPROD_TIME = "****/**/** **:**:**"; //初アクセス日
    private readonly static decimal DEFAULT_TOUCH_SUMPROD = new decimal(0); //タッチで生産したBONSAI力通算記録
    private readonly static decimal DEFAULT_TOUCH = new decimal(0); //タッチ回数記録
    private readonly static decimal DEFAULT_ENEMYENCOUNT = new decimal(0); //敵の通算出現数
    private readonly static decimal DEFAULT_ENEMYBREAK_ON_APP = new decimal(0); //アプリで倒した敵数
    private readonly static decimal DEFAULT_ENEMYBREAK_ON_BACK = new decimal(0); //放置中に倒された敵数
    private const float DEFAULT_ENEMYDAMAGE = 0.0f; //敵から受けたダメージ
    private readonly static decimal DEFAULT_ENEMYDESTROY = new decimal(0); //敵に壊された生産量
    /// <summary>
    /// Starts at 1 and is incremented by ReStart.
    /// </summary>
    private const int DEFAULT_TENSEI = 1; //輪廻数
    private const int DEFAULT_STOCK_BOOST_NUM = 0; //未受取ブーストポーションの数
    private const double DEFAULT_ONPAUSETIME = 0.0; //最後にPauseが掛かった時刻
    private const double DEFAULT_ONRESUMETIME = 0.0; //最後にResumeが掛かった時刻
    /// <summary>
    /// Flags in this class are stored as the strings "true" and "false" and compared as strings, so
    /// any other spelling counts as false.
    /// </summary>
    private const string DEFAULT_ISQUITONBACK = "false"; //アプリが閉じている状態か否か
    private const int DEFAULT_CHARALEVEL = 0; //キャラレベル
    private const int DEFAULT_TOUCHLEVEL = 0; //タッチレベル
    private const string DEFAULT_TOUCHPROD = "touchProd0"; //タッチの名前
    private const string DEFAULT_ISENDDIALOG = "false"; //エンディングのダイアログが出ているかどうか

    /// <summary>
    /// Memorizer key names. Renaming one makes previously saved values unreachable, and the loader
    /// falls back to the default.
    /// </summary>
    private const string KEY_PROD = "prod";
    private const string KEY_SPEED = "speed";
    private const string KEY_BOOST = "boost";
    private const string KEY_BOOSTX = "boostX";
    private const string KEY_TOUCHPROD = "touchprodName";
    /// <summary>
    /// The four enemy-log keys get the slot index appended, for example "enemylog0" through
    /// "enemylog3".
    /// </summary>
    private const string KEY_ENEMYLOG = "enemylog";
    private const string KEY_ENEMYLOGSTATUS = "enemylogStatus";
    private const string KEY_ENEMYLOGDAMAGE = "enemylogDamage";
    private const string KEY_ENEMYLOGDESTROY = "enemylogDestroy";

    private const string KEY_ENERGY = "energy";
    private const string KEY_TENSEI = "tensei";
    private const string KEY_ONPAUSETIME = "onPauseTime";
    private const string KEY_ONRESUMETIME = "onResumeTime";
    private const string KEY_ISQUITBACK = "isQuitBack";
    private const string KEY_CHARALEVEL = "charaLevel";
    private const string KEY_TOUCHLEVEL = "touchLevel";
    /// <summary>
    /// The per-row keys are suffixes: a tableProd row keyed "X" is saved under "XAutoProdStatus",
    /// "XAutoProdNum" and "XAutoProdSpeed". Item, weapon and achievement keys follow the same
    /// pattern.
    /// </summary>
    private const string KEY_AUTOPRODSTATUS = "AutoProdStatus";
    private const string KEY_AUTOPRODNUM = "AutoProdNum";
    private const string KEY_AUTOPRODSPEED = "AutoProdSpeed";
    private const string KEY_ITEMSTATUS = "ItemStatus";
    private const string KEY_ITEMNUM = "ItemNum";
    private const string KEY_ITEMANNOTATION = "ItemAnnotation";
    private const string KEY_WEAPONSTATUS = "WeaponStatus";
    private const string KEY_WEAPONNUM = "WeaponNum";
    private const string KEY_WEAPONLIMIT = "WeaponLimit";

    private const string KEY_SUMPROD = "SUMPROD";
    private const string KEY_MAXPROD = "MAXPROD";
    private const string KEY_FIRSTPROD_TIME = "FIRSTPROD_TIME";
    private const string KEY_TOUCH_SUMPROD = "TOUCH_SUMPROD";
    private const string KEY_TOUCH = "TOUCH";
    private const string KEY_ENEMYENCOUNT = "ENEMYENCOUNT";
    private const string KEY_ENEMYBREAK_ON_APP = "ENEMYBREAK_ON_APP";
    private const string KEY_ENEMYBREAK_ON_BACK = "ENEMYBREAK_ON_BACK";
    private const string KEY_ENEMYDAMAGE = "ENEMYDAMAGE";
    private const string KEY_ENEMYDESTROY = "ENEMYDESTROY";
    private const string KEY_ACHIEVEMENT = "ACHIEVEMENT";
    private const string KEY_STOCK_BOOST_NUM = "STOCK_BOOST_NUM";
    private const string KEY_END_DIALOG = "END_DIALOG";

    /// <summary>
    /// Sets the size of the enemy-log arrays and the loop bounds in both SaveSaveData and
    /// LoadSaveData.
    /// </summary>
    private const int MAX_ENEMYLOG = 4;
    private const int targetLoadNum = 8;

    /// <summary>
    /// Counts down in seconds in Update, and BoostTimer formats it. Any value above zero means
    /// boostX is applied to production.
    /// </summary>
    public decimal boost; //ブーストタイマー
    public decimal boostX; //ブースト倍率
    public decimal sumprod; //BONSAI力の通算記録
    public decimal maxprod; //BONSAI力の最大記録
    public float energy; //BONSAIくんの数値
    public string firstProdTime; //初回生産時刻
    public decimal touchSumProd; // (all log)タッチで生産したBONSAI力
    public decimal touch; // (all log)タッチ回数
    public decimal enemyEncount; // (all log)敵の通算出現数
    public decimal enemyBreakOnApp; // (all log)アプリで倒した敵数
    public decimal enemyBreakOnBack; // (all log)放置中に倒された敵数
    public float enemyDamage; // (all log)敵から受けたダメージ
    public decimal enemyDestroy; // (all log)敵に壊された生産量
    /// <summary>
    /// Stored boost potions, moved into itemNum["boost1"] by RenewStockData.
    /// </summary>
    public int stockBoostNum;
    /// <summary>
    /// Set from the server time in Init. OnApplicationQuit adds OnAppTime to it to produce
    /// onPauseTime.
    /// </summary>
    public double onResumeTime;
    public double onPauseTime;
    /// <summary>
    /// Written as "true" at quit. When Init reads "true", it runs the background replay and then
    /// clears the flag.
    /// </summary>
    public string isQuitBack;
    public int charaLevel;
    public int touchLevel;
    public int tensei;
    /// <summary>
    /// Set by ReStart, and stops Update from advancing production, boost and item checks.
    /// </summary>
    public bool isDead;
    /// <summary>
    /// Number of production rows, also used by ReStart to size the camera's bottom limit.
    /// </summary>
    public int tableProdNum;
    public int tableItemNum;
    public int tableAchivementNum;
    public string isEndDialog;
    /// <summary>
    /// Read from column 3 of the "story9" item row. SetAddProd shows the ending dialog once prod
    /// passes it.
    /// </summary>
    public decimal endProd;
    private decimal prod; //保持生産量
    private float timer; //ブーストなどに用いるタイマー
    /// <summary>
    /// Production waiting to be added. Update moves 1% of it into prod each frame, so a per-second
    /// amount arrives spread over many frames.
    /// </summary>
    private decimal stackProd;
    /// <summary>
    /// Energy drained per one-second tick, applied only when Global.isTwoParamater is set.
    /// </summary>
    public readonly float damage = 100.0f;
    private float stackDamage;

    /// <summary>
    /// Counts whole seconds spent in the "Main" scene since server time was obtained. Init resets
    /// it to 0 at that point.
    /// </summary>
    public double OnAppTime; //アプリ起動中の時間を記録
    private float onAppTimer;

    /// <summary>
    /// Recomputed by ResetSpeed from the production table and the autoprod dictionaries, and also
    /// saved and loaded directly.
    /// </summary>
    private decimal speed; //合計速度
    private string touchprodName;

    /// <summary>
    /// These dictionaries are keyed by tableProd row keys. LoadTable creates them empty and
    /// LoadTableProd fills them, so they hold no entries until the tables arrive.
    /// </summary>
    public Dictionary<string, int> autoprodStatus;
    public Dictionary<string, int> autoprodNum;
    public Dictionary<string, decimal> autoprodSpeed;
    public Dictionary<string, int> weaponStatus;
    public Dictionary<string, int> weaponNum;
    public Dictionary<string, int> weaponLimit;
    /// <summary>
    /// Keyed by tableItem row keys. An itemStatus of -1 means CheckAnnotaion uses the table's
    /// column 2 instead of a saved status.
    /// </summary>
    public Dictionary<string, int> itemStatus;
    public Dictionary<string, int> itemNum;
    public Dictionary<string, string> itemAnnotation;

    public int nowID;
    public int logID;
    /// <summary>
    /// Parallel arrays of recent enemies, with index 0 the newest (see PushEnemyLog).
    /// </summary>
    public string[] enemyNameLog;
    public string[] enemyStatusLog;
    public float[] enemyDamageLog;
    public decimal[] enemyDestroyLog;

    /// <summary>
    /// Number of enemy rows loaded.
    /// </summary>
    public int enemyType;
    /// <summary>
    /// Each table maps a row's first CSV cell to all of its cells, built by GetParseCheckedCSV.
    /// </summary>
    public Dictionary<string, string[]> tableProd;
    public Dictionary<string, string[]> tableEnemy;
    public Dictionary<string, string[]> tableItem;
    public Dictionary<string, string[]> tableWeapon;
    private string path;
    private int loadProgress = 0;

    private bool isGetResumeTime = false;
    /// <summary>
    /// Set only after all seven tables have been parsed. Until then, the guarded properties return
    /// placeholders, Update skips the game logic, and quitting saves nothing.
    /// </summary>
    public bool isLoadedAll = false;

    //ワールド
    public Dictionary<string, int> achievement;
    public Dictionary<string, string[]> tableAchievement;
    public Dictionary<string, string[]> tableCharaStatus;
    public Dictionary<string, string[]> tableSomething;

    //敵
    public void CountEncountEnemy()
    {
        // These counters are decimals persisted by SaveSaveData, and are not limited by any
        // maximum here.
        enemyEncount++;
    }
    public void BreakEnemyOnApp()
    {
        enemyBreakOnApp++;
    }
    public void BreakEnemyOnBack()
    {
        enemyBreakOnBack++;
    }

    //生産
    public decimal Prod
    {
        get
        {
            // Before loading finishes, callers get 0 rather than the saved value that LoadSaveData
            // has already read.
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new decimal(0);
            }
            return prod;
        }
        set
        {
            // Assigns directly, without the clamping, record updates or ending check that
            // SetAddProd performs.
            prod = value;
        }
    }


    IEnumerator SetFirstProdTime()
    {
        // When the request fails, firstProdTime keeps its placeholder, so a later SetAddProd tries
        // again.
        WWW www = new WWW(Global.SERVER_PATH_C + "/time_format.php");
        yield return www;

        if (www.error == null) firstProdTime = www.text;
    }

    /// <summary>
    /// Each "before" snapshot turns a decrease into no change, so a negative value leaves the
    /// totals untouched. For example, prod 50 with value -10 computes 40, which is below 50, so
    /// prod goes back to 50. Removal goes through SetSubProd instead.
    /// </summary>
    public void SetAddProd(decimal value, bool isTouch = false)
    {
        decimal beforeProd = prod;
        decimal beforeSumProd = sumprod;
        decimal beforeTouch = touch;
        decimal beforeTouchSumProd = touchSumProd;
        sumprod += value;
        if (sumprod < beforeSumProd)
        {
            sumprod = beforeSumProd;
        }
        prod += value;
        if (prod < beforeProd)
        {
            prod = beforeProd;
        }
        // Fires once: isEndDialog becomes "true" and is saved at once, so later gains past endProd
        // show nothing. It also marks story9 for annotation.
        if (prod > endProd && isEndDialog == "false")
        {
            SMonoBehaviour<DialogManager>.Instance.ShowSubmitDialog("1京のBONSAI力達成！！", "感動のエンディングはショップページにて！！", (confirm) => { return; });
            isEndDialog = "true";
            Global.isAnnotation = true;
            itemAnnotation["story9"] = "true";
            SaveSaveData();
        }
        // maxprod only ever rises to meet prod. SetSubProd and ReStart lower prod but leave the
        // record alone.
        if (maxprod < prod)
        {
            maxprod = prod;
        }
        if (firstProdTime == DEFAULT_FIRSTPROD_TIME)
        {
            StartCoroutine(SetFirstProdTime());
        }
        // Touch statistics are updated only for touch-driven gains, which tracks how much of the
        // total came from tapping.
        if (isTouch)
        {
            touch++;
            if (touch < beforeTouch)
            {
                touch = beforeTouch;
            }

            touchSumProd += value;
            if (touchSumProd < beforeTouchSumProd)
            {
                touchSumProd = beforeTouchSumProd;
            }
        }
    }

    /// <summary>
    /// A negative value is undone by the snapshot check, and the result is capped at
    /// DEFAULT_ENERGY. For example, energy 95 plus 10 gives 105, which becomes 100.
    /// </summary>
    public void SetAddEnergy(float value)
    {
        float beforeEnergy = energy;
        energy += value;
        if (energy < beforeEnergy)
        {
            energy = beforeEnergy;
        }
        if (energy > DEFAULT_ENERGY)
        {
            energy = DEFAULT_ENERGY;
        }
    }

    /// <summary>
    /// prod bottoms out at 0, but enemyDestroy still adds the full value. For example, with prod 30
    /// and value 50, prod becomes 0 and enemyDestroy grows by 50.
    /// </summary>
    public void SetSubProd(decimal value, bool isEnemy = false)
    {
        prod -= value;
        if (prod < new decimal(0))
        {
            prod = new decimal(0);
        }

        if (isEnemy)
        {
            enemyDestroy += value;
        }
    }

    /// <summary>
    /// Does nothing unless Global.isTwoParamater is set. A negative value is undone, so this can
    /// only lower energy.
    /// </summary>
    public void SetSubEnergy(float value, bool isEnemy = false)
    {
        if (!Global.isTwoParamater) return;

        float beforeEnergy = energy;
        energy -= value;
        if (energy > beforeEnergy)
        {
            energy = beforeEnergy;
        }
        
        // The isDead check keeps ReStart from running again while the dead state persists.
        if (energy <= 0 && !isDead)
        {
            ReStart();
        }

        if (isEnemy)
        {
            enemyDamage += value;
        }
    }

    void Update()
    {
        // Game time only advances in the "Main" scene, and OnAppTime counts even while tables are
        // still loading.
        if (Application.loadedLevelName != "Main") return;
        onAppTimer += Time.deltaTime;
        // Each tick resets to zero and drops the time past 1 s, so OnAppTime grows by at most one
        // per frame.
        if (onAppTimer > 1.0f)
        {
            OnAppTime++;
            onAppTimer = 0.0f;
        }
        if (!isLoadedAll) return;
        // Checked every frame. ReStart itself returns at once unless Global.isTwoParamater is set.
        if (energy <= 0)
        {
            ReStart();
        }
        // Once dead, the boost countdown, production, damage and item checks all stop.
        if (isDead) return;
        timer += Time.deltaTime;

        if (boost > new decimal(0))
        {
            boost -= new decimal(Time.deltaTime);
        }

        // Once per second (timer above 1), speed is multiplied by boostX while boost is positive
        // and added to the stack. For example, speed 200 with boostX 2 adds 400, and damage adds
        // 100 to stackDamage.
        if (timer > 1)
        {
            stackProd += speed * (boost > new decimal(0) ? boostX : new decimal(1));
            stackDamage += damage;
            timer = 0;
        }
        // Releases 1% of the stack per frame: a stack of 400 adds 4 to prod and keeps 396. The
        // stack therefore shrinks geometrically instead of arriving as one jump.
        if (stackProd > new decimal(0))
        {
            decimal setProd = stackProd / new decimal(100);
            SetAddProd(setProd);
            stackProd -= setProd;
        }
        // Unlike production, the whole stacked damage is applied in a single call.
        if (Global.isTwoParamater && stackDamage > 0)
        {
            float setDamage = stackDamage;
            SetSubEnergy(setDamage);
            stackDamage -= setDamage;
        }

        // Runs every loaded, living frame, so item unlocks follow the touch and production counts
        // with no separate trigger.
        this.CheckAnnotaion();
    }

    /// <summary>
    /// For each item row, column 1 is the type, column 2 the default status, column 7 the numeric
    /// threshold and column 8 an optional prerequisite item key. The checks run in sequence on a
    /// local status, so one pass can apply two steps. For example, a type 1 item can move from 3 to
    /// 2 and then to 1 in the same frame.
    /// </summary>
    private void CheckAnnotaion()
    {
        foreach (var data in this.tableItem)
        {
            //type(int parse)と条件(decimal parse)の取得
            int type = int.Parse(data.Value[1]);
            int status = (itemStatus[data.Key] == -1) ? int.Parse(data.Value[2]) : itemStatus[data.Key];
            // A saved "true" annotation raises Global.isAnnotation again every frame, so clearing
            // the global alone does not stick.
            if (this.itemAnnotation[data.Key] == "true") Global.isAnnotation = true;
            //新手順。
            if (type == 1)
            {
                // Column 8 must name an existing item key, otherwise the itemStatus lookup throws.
                if (status == 3 && data.Value[8] != string.Empty && itemStatus[this.TableItemAt(data.Key)[8]] == 0)
                {
                    status = 2;
                    itemStatus[data.Key] = 2;
                }
                // Type 1 promotes from 2 to 1 once the lifetime touch count reaches column 7, and
                // flags the item for annotation.
                if (status == 2 && touch >= decimal.Parse(data.Value[7]))
                {
                    status = 1;
                    itemStatus[data.Key] = 1;
                    itemAnnotation[data.Key] = "true";
                    Global.isAnnotation = true;
                }
            }
            // Type 2 promotes from 2 to 1 when the prerequisite's table default status is 0 or its
            // current status is 0.
            if (type == 2 && status == 2 && data.Value[8] != string.Empty)
            {
                if (int.Parse(TableItemAt(data.Value[8])[2]) == 0 || itemStatus[data.Value[8]] == 0)
                {
                    status = 1;
                    itemStatus[data.Key] = 1;
                    itemAnnotation[data.Key] = "true";
                    Global.isAnnotation = true;
                }
            }
            // Type 3 keys minus their last three characters name a production row. For example,
            // item "p1abc" reads autoprodNum["p1"], so that key must exist in autoprodNum.
            if (type == 3)
            {
                // This 2-to-1 check runs before the 3-to-2 check below, so an item moved to 2 in
                // this pass is only considered for 1 on the next frame.
                if (status == 2 && autoprodNum[data.Key.Substring(0, data.Key.Length - 3)] >= int.Parse(data.Value[7]))
                {
                    if (data.Value[8] != string.Empty)
                    {
                        if (int.Parse(TableItemAt(data.Value[8])[2]) == 0 || itemStatus[data.Value[8]] == 0)
                        {
                            status = 1;
                            itemStatus[data.Key] = 1;
                            itemAnnotation[data.Key] = "true";
                            Debug.Log(data.Key);
                            Global.isAnnotation = true;
                        }
                    }
                    else
                    {
                        status = 1;
                        itemStatus[data.Key] = 1;
                        itemAnnotation[data.Key] = "true";
                        Global.isAnnotation = true;
                    }
                }
                // This check uses the full item key in autoprodNum, not the shortened one.
                if (status == 4 && autoprodNum[data.Key] > 0)
                {
                    status = 0;
                    itemStatus[data.Key] = 0;
                }
                if (status == 3 && autoprodNum[data.Key.Substring(0, data.Key.Length - 3)] > 0)
                {
                    status = 2;
                    itemStatus[data.Key] = 2;
                }
            }

        }
    }

    /// <summary>
    /// Returns "" when no boost remains, otherwise hours:minutes:seconds without zero padding. For
    /// example, boost 3725.5 gives hour 1, min 2 and sec (int)(245.5) % 60 = 5, so "1:2:5". Adding
    /// min*60 in sec does not change the result modulo 60.
    /// </summary>
    public string BoostTimer()
    {
        if (boost <= new decimal(0)) return string.Empty;
        int hour = (int)(boost / new decimal(3600));
        int min = ((int)((boost - hour * new decimal(3600)) / new decimal(60))) % 60;
        int sec = ((int)((boost - hour * new decimal(3600) + min * new decimal(60)))) % 60;

        return string.Empty + hour + ":" + min + ":" + sec;
    }

    /// <summary>
    /// Sums base speed (tableProd column 6) × multiplier × owned count over rows with a non-zero
    /// multiplier. For example, base 5, multiplier 1.5 and 4 owned give 30. It must run after
    /// loading: before then, TableProdAt returns a one-cell array and index 6 throws.
    /// </summary>
    public void ResetSpeed()
    {
        decimal speedNow = new decimal(0);
        decimal speedMulti = new decimal(0);
        speed = new decimal(0);

        foreach (var data in autoprodSpeed)
        {
            if (data.Value == new decimal(0)) continue;
            speedNow = decimal.Parse(this.TableProdAt(data.Key)[6]);
            speedMulti = data.Value;

            speed += speedNow * speedMulti * autoprodNum[data.Key];
        }
    }

    //自動生産
    public decimal Speed
    {
        // Reads 0 before loading, like Prod, even though LoadSaveData has already restored speed.
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new decimal(0);
            }
            return speed;
        }
        set
        {
            speed = value;
        }
    }

    //タッチの名前
    public string TouchprodName
    {
        // Before loading, it returns the default name instead of the saved one.
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return DEFAULT_TOUCHPROD;
            }
            return touchprodName;
        }
        set
        {
            touchprodName = value;
        }
    }

    public Dictionary<string, int> AutoprodStatus
    {
        // Returns null before loading, whereas AutoprodNum and AutoprodSpeed return empty
        // dictionaries, so callers of this property, ItemStatus and ItemNum must handle null.
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return null;
            }
            return autoprodStatus;
        }
    }

    public Dictionary<string, int> AutoprodNum
    {
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new Dictionary<string, int>();
            }
            return autoprodNum;
        }
    }

    public Dictionary<string, decimal> AutoprodSpeed
    {
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new Dictionary<string, decimal>();
            }
            return autoprodSpeed;
        }
    }


    //購入済武器系
    public Dictionary<string, int> WeaponStatus
    {
        // The weapon properties return fresh empty dictionaries before loading. SaveSaveData
        // relies on that empty count to skip the weapon block.
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new Dictionary<string, int>();
            }
            return weaponStatus;
        }
    }
    public Dictionary<string, int> WeaponNum
    {
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new Dictionary<string, int>();
            }
            return weaponNum;
        }
    }
    public Dictionary<string, int> WeaponLimit
    {
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return new Dictionary<string, int>();
            }
            return weaponLimit;
        }
    }


    //道具系
    public Dictionary<string, int> ItemStatus
    {
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return null;
            }
            return itemStatus;
        }
    }

    public Dictionary<string, int> ItemNum
    {
        get
        {
            if (!isLoadedAll)
            {
                Debug.Log("isLoadedAll = false");
                return null;
            }
            return itemNum;
        }
    }

    /// <summary>
    /// When tables are not loaded or the key is absent, this returns a new one-element array
    /// holding null. Callers that index beyond 0 then throw instead of getting a value.
    /// </summary>
    public string[] TableProdAt(string key)
    {
        if (isLoadedAll)
        {
            if (tableProd.ContainsKey(key))
            {
                return tableProd[key];
            }
        }
        else
        {
            Debug.Log("isLoadedAll = false");
        }
        return new string[1];
    }

    /// <summary>
    /// Same fallback as TableProdAt, applied to enemy rows.
    /// </summary>
    public string[] TableEnemyAt(string key)
    {
        if (isLoadedAll)
        {
            if (tableEnemy.ContainsKey(key))
            {
                return tableEnemy[key];
            }
        }
        else
        {
            Debug.Log("isLoadedAll = false");
        }
        return new string[1];
    }

    /// <summary>
    /// Same fallback, applied to item rows. CheckAnnotaion reads prerequisite rows through this.
    /// </summary>
    public string[] TableItemAt(string key)
    {
        if (isLoadedAll)
        {
            if (tableItem.ContainsKey(key))
            {
                return tableItem[key];
            }
        }
        else
        {
            Debug.Log("isLoadedAll = false");
        }
        return new string[1];
    }

    /// <summary>
    /// Same fallback, applied to weapon rows.
    /// </summary>
    public string[] TableWeaponAt(string key)
    {
        if (isLoadedAll)
        {
            if (tableWeapon.ContainsKey(key))
            {
                return tableWeapon[key];
            }
        }
        else
        {
            Debug.Log("isLoadedAll = false");
        }
        return new string[1];
    }

    /// <summary>
    /// The object is kept across scene loads, so the single set of counters persists.
    /// Memorizer.Load must come before LoadSaveData. The per-row dictionaries are filled later by
    /// Init, because their keys come from the downloaded tables.
    /// </summary>
    void Awake()
    {
        //スクリプト登録
        DontDestroyOnLoad(gameObject);
        SM = SMonoBehaviour<ServerManager>.Instance;
        path = Global.SERVER_PATH;
        //ローカルセーブデータMemorizerから取得
        Memorizer.Load();
        LoadSaveData();
        //時間取得とオンラインテーブルの読み込み
        StartCoroutine(Init());
    }

    private void ShowNetworkError()
    {
        // The flag lives on ServerManager, so the connection dialog appears at most once,
        // whichever side hits the error first.
        if (SM.isShowError) return;
        string title = "接続エラー";
        string submit = string.Empty;
        submit += "このアプリはネットワークに接続する必要があります。\n";
        submit += "今一度ネットワーク環境をお確かめの上、アプリを再起動してください。";

        SMonoBehaviour<DialogManager>.Instance.ShowSubmitDialog(title, submit, (confirm) => { return; });

        SM.isShowError = true;
    }

    //取得するのはautoSaveクラスの時間の値
    private IEnumerator Init()
    {
        //サーバーから日時取得
        yield return StartCoroutine(SM.Inited());
        //日時取得成功で取得
        yield return StartCoroutine(SM.GetNowTime());

        //ロードする前にisLoadedAllを確認。(Awake→Loadはプレイヤーの入力よりも先に行われるため。)
        yield return StartCoroutine(this.LoadTable());
        //テーブルが揃わなかった場合（接続エラー表示済み）
        if (tableProd == null) yield break;
        //テーブル読み込み終了
        isLoadedAll = true;

        //時間取得失敗で時差分生産が取得できない場合
        if (SM.time != string.Empty && SM.time != null)
        {
            // The server time is parsed as a double and becomes the new resume point. OnAppTime
            // restarts at 0, so OnApplicationQuit's onPauseTime = onResumeTime + OnAppTime counts
            // from this moment.
            onResumeTime = double.Parse(SM.time);
            OnAppTime = 0;
            isGetResumeTime = true;
            // Replays the time spent closed only when the previous run quit through
            // OnApplicationQuit. It polls every 0.1 s until BackGroundManager.Instance exists.
            if (isQuitBack == "true")
            {
                Debug.Log("アプリが落ちていたので時間差でデータを再現します");
                while (BackGroundManager.Instance == null) yield return new WaitForSeconds(0.1f);
                yield return StartCoroutine(BackGroundManager.Instance.OnBackGroundCalc(null, new decimal(), new decimal(), new decimal(), 0, null, false));
            }
            else
            {
                Debug.Log("アプリが落ちてはいません。");
            }
            // Cleared so the next save does not trigger the replay a second time.
            isQuitBack = "false";
        }

        // Reached whether or not server time was available. When it was missing, onResumeTime
        // keeps its loaded value and no replay runs.
        Debug.Log("Success GetOnResumeTime!!");
    }

    /// <summary>
    /// Lets other coroutines wait for table loading by polling every 0.1 s. If LoadTable stopped on
    /// a network error, isLoadedAll stays false and the wait does not end.
    /// </summary>
    public IEnumerator Inited()
    {
        if (isLoadedAll)
        {
            yield return false;
        }
        else
        {
            while (!isLoadedAll)
            {
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    void OnApplicationQuit()
    {
        // A quit before loading finishes saves nothing, and Memorizer.Save is not called.
        if (!isLoadedAll) return;
        // For example, onResumeTime 1000 and 300 seconds of OnAppTime store onPauseTime 1300,
        // which the next launch compares with the new server time.
        onPauseTime = onResumeTime + OnAppTime;
        isQuitBack = "true";

        //セーブ
        SaveSaveData();
        Memorizer.Save();
        Debug.Log("お藤れさまでした");
    }

    //セーブ処理
    public void SaveSaveData()
    {
        // Values are stored as strings from default formatting and read back with the matching
        // Parse calls, so both sides depend on the same culture's number format.
        Memorizer.SetString(KEY_PROD, string.Empty + prod);
        Memorizer.SetString(KEY_ENERGY, string.Empty + energy);
        Memorizer.SetString(KEY_SPEED, string.Empty + speed);
        Memorizer.SetString(KEY_BOOST, string.Empty + boost);
        Memorizer.SetString(KEY_BOOSTX, string.Empty + boostX);
        Memorizer.SetString(KEY_TOUCHPROD, string.Empty + touchprodName);
        Memorizer.SetString(KEY_SUMPROD, string.Empty + sumprod);
        Memorizer.SetString(KEY_MAXPROD, string.Empty + maxprod);
        Memorizer.SetString(KEY_FIRSTPROD_TIME, string.Empty + firstProdTime);
        Memorizer.SetString(KEY_TOUCH_SUMPROD, string.Empty + touchSumProd);
        Memorizer.SetString(KEY_TOUCH, string.Empty + touch);
        Memorizer.SetString(KEY_ENEMYENCOUNT, string.Empty + enemyEncount);
        Memorizer.SetString(KEY_ENEMYBREAK_ON_APP, string.Empty + enemyBreakOnApp);
        Memorizer.SetString(KEY_ENEMYBREAK_ON_BACK, string.Empty + enemyBreakOnBack);
        Memorizer.SetString(KEY_ENEMYDAMAGE, string.Empty + enemyDamage);
        Memorizer.SetString(KEY_ENEMYDESTROY, string.Empty + enemyDestroy);
        Memorizer.SetString(KEY_ONPAUSETIME, string.Empty + onPauseTime);
        Memorizer.SetString(KEY_ONRESUMETIME, string.Empty + onResumeTime);
        Memorizer.SetString(KEY_ISQUITBACK, string.Empty + isQuitBack);
        Memorizer.SetString(KEY_CHARALEVEL, string.Empty + charaLevel);
        Memorizer.SetString(KEY_TOUCHLEVEL, string.Empty + touchLevel);
        Memorizer.SetString(KEY_TENSEI, string.Empty + tensei);
        Memorizer.SetString(KEY_END_DIALOG, string.Empty + isEndDialog);
        // Writes the four log slots under the indexed keys. Empty slots are saved as "".
        for (int i = 0; i < MAX_ENEMYLOG; i++)
        {
            Memorizer.SetString(KEY_ENEMYLOG + i, string.Empty + enemyNameLog[i]);
            Memorizer.SetString(KEY_ENEMYLOGSTATUS + i, string.Empty + enemyStatusLog[i]);
            Memorizer.SetString(KEY_ENEMYLOGDAMAGE + i, string.Empty + enemyDamageLog[i]);
            Memorizer.SetString(KEY_ENEMYLOGDESTROY + i, string.Empty + enemyDestroyLog[i]);
        }
        // The per-row loops iterate the table keys and index the matching dictionary, so each
        // table row must have an entry, which LoadTable* guarantees.
        foreach (var data in tableProd)
        {
            Memorizer.SetString(data.Key + KEY_AUTOPRODSTATUS, string.Empty + autoprodStatus[data.Key]);
            Memorizer.SetString(data.Key + KEY_AUTOPRODNUM, string.Empty + autoprodNum[data.Key]);
            Memorizer.SetString(data.Key + KEY_AUTOPRODSPEED, string.Empty + autoprodSpeed[data.Key]);
        }
        foreach (var data in tableItem)
        {
            Memorizer.SetString(data.Key + KEY_ITEMSTATUS, string.Empty + itemStatus[data.Key]);
            Memorizer.SetString(data.Key + KEY_ITEMNUM, string.Empty + itemNum[data.Key]);
            Memorizer.SetString(data.Key + KEY_ITEMANNOTATION, itemAnnotation[data.Key]);
        }
        // WeaponStatus is empty before loading or when the weapon table has no rows, and then this
        // block is skipped.
        if (WeaponStatus.Count > 0)
        {
            foreach (var data in tableWeapon)
            {
                Memorizer.SetString(data.Key + KEY_WEAPONSTATUS, string.Empty + WeaponStatus[data.Key]);
                Memorizer.SetString(data.Key + KEY_WEAPONNUM, string.Empty + WeaponNum[data.Key]);
                Memorizer.SetString(data.Key + KEY_WEAPONLIMIT, string.Empty + WeaponLimit[data.Key]);
            }
        }
        foreach (var data in tableAchievement)
        {
            Memorizer.SetString(data.Key + KEY_ACHIEVEMENT, string.Empty + achievement[data.Key]);
        }
        Memorizer.SetString(KEY_STOCK_BOOST_NUM, string.Empty + stockBoostNum);
    }

    //ロード処理
    public void LoadSaveData()
    {
        //prod
        if (Memorizer.HasKey(KEY_PROD))
        {
            // Each field follows the same pattern: parse the saved string when the key exists,
            // otherwise use the default. A malformed saved number throws from Parse and stops the
            // load.
            prod = decimal.Parse(Memorizer.GetString(KEY_PROD));
        }
        else prod = DEFAULT_PROD;

        //energy
        if (Memorizer.HasKey(KEY_ENERGY))
        {
            energy = float.Parse(Memorizer.GetString(KEY_ENERGY));
        }
        else
        {
            energy = DEFAULT_ENERGY;
        }

        //speed
        if (Memorizer.HasKey(KEY_SPEED))
        {
            speed = decimal.Parse(Memorizer.GetString(KEY_SPEED));
        }
        else speed = DEFAULT_SPEED;

        //boost
        if (Memorizer.HasKey(KEY_BOOST))
        {
            boost = decimal.Parse(Memorizer.GetString(KEY_BOOST));
        }
        else boost = DEFAULT_BOOST;

        //boostX
        if (Memorizer.HasKey(KEY_BOOSTX))
        {
            boostX = decimal.Parse(Memorizer.GetString(KEY_BOOSTX));
        }
        else boostX = DEFAULT_BOOSTX;

        //touchprodName
        if (Memorizer.HasKey(KEY_TOUCHPROD))
        {
            touchprodName = Memorizer.GetString(KEY_TOUCHPROD);
        }
        else touchprodName = DEFAULT_TOUCHPROD;

        //sumprod
        if (Memorizer.HasKey(KEY_SUMPROD))
        {
            sumprod = decimal.Parse(Memorizer.GetString(KEY_SUMPROD));
        }
        else sumprod = DEFAULT_SUMPROD;

        //maxprod
        if (Memorizer.HasKey(KEY_MAXPROD))
        {
            maxprod = decimal.Parse(Memorizer.GetString(KEY_MAXPROD));
        }
        else maxprod = DEFAULT_MAXPROD;

        //firstProdTime
        if (Memorizer.HasKey(KEY_FIRSTPROD_TIME))
        {
            firstProdTime = Memorizer.GetString(KEY_FIRSTPROD_TIME);
        }
        else firstProdTime = DEFAULT_FIRSTPROD_TIME;

        //touchSumProd
        if (Memorizer.HasKey(KEY_TOUCH_SUMPROD))
        {
            touchSumProd = decimal.Parse(Memorizer.GetString(KEY_TOUCH_SUMPROD));
        }
        else touchSumProd = new decimal(0);

        //touch
        if (Memorizer.HasKey(KEY_TOUCH))
        {
            touch = decimal.Parse(Memorizer.GetString(KEY_TOUCH));
        }
        else touch = new decimal(0);

        //enemyEncount
        if (Memorizer.HasKey(KEY_ENEMYENCOUNT))
        {
            enemyEncount = decimal.Parse(Memorizer.GetString(KEY_ENEMYENCOUNT));
        }
        else enemyEncount = new decimal(0);

        //enemyBreakOnApp
        if (Memorizer.HasKey(KEY_ENEMYBREAK_ON_APP))
        {
            enemyBreakOnApp = decimal.Parse(Memorizer.GetString(KEY_ENEMYBREAK_ON_APP));
        }
        else enemyBreakOnApp = new decimal(0);

        //enemyBreakOnBack
        if (Memorizer.HasKey(KEY_ENEMYBREAK_ON_BACK))
        {
            enemyBreakOnBack = decimal.Parse(Memorizer.GetString(KEY_ENEMYBREAK_ON_BACK));
        }
        else enemyBreakOnBack = new decimal(0);

        //enemyDamage
        if (Memorizer.HasKey(KEY_ENEMYDAMAGE))
        {
            enemyDamage = float.Parse(Memorizer.GetString(KEY_ENEMYDAMAGE));
        }
        else enemyDamage = DEFAULT_ENEMYDAMAGE;

        //enemyDestroy
        if (Memorizer.HasKey(KEY_ENEMYDESTROY))
        {
            enemyDestroy = decimal.Parse(Memorizer.GetString(KEY_ENEMYDESTROY));
        }
        else enemyDestroy = DEFAULT_ENEMYDESTROY;

        //onPauseTime
        if (Memorizer.HasKey(KEY_ONPAUSETIME))
        {
            onPauseTime = double.Parse(Memorizer.GetString(KEY_ONPAUSETIME));
        }
        else onPauseTime = DEFAULT_ONPAUSETIME;

        //onResumeTime
        if (Memorizer.HasKey(KEY_ONRESUMETIME))
        {
            onResumeTime = double.Parse(Memorizer.GetString(KEY_ONRESUMETIME));
        }
        else onResumeTime = DEFAULT_ONRESUMETIME;

        //isQuitBack
        if (Memorizer.HasKey(KEY_ISQUITBACK))
        {
            isQuitBack = Memorizer.GetString(KEY_ISQUITBACK);
        }
        else isQuitBack = DEFAULT_ISQUITONBACK;

        //charaLevel
        if (Memorizer.HasKey(KEY_CHARALEVEL))
        {
            charaLevel = int.Parse(Memorizer.GetString(KEY_CHARALEVEL));
        }
        else charaLevel = DEFAULT_CHARALEVEL;

        //touchLevel
        if (Memorizer.HasKey(KEY_TOUCHLEVEL))
        {
            touchLevel = int.Parse(Memorizer.GetString(KEY_TOUCHLEVEL));
        }
        else touchLevel = DEFAULT_TOUCHLEVEL;

        //tensei
        if (Memorizer.HasKey(KEY_TENSEI))
        {
            tensei = int.Parse(Memorizer.GetString(KEY_TENSEI));
        }
        else tensei = DEFAULT_TENSEI;

        //isEndDialog
        if (Memorizer.HasKey(KEY_END_DIALOG))
        {
            isEndDialog = Memorizer.GetString(KEY_END_DIALOG);
        }
        else isEndDialog = DEFAULT_ISENDDIALOG;

        // The four-slot log arrays are allocated only when the name array is empty. The loop then
        // fills every slot from save or with empty values.
        int i = 0;
        if (enemyNameLog.Length <= 0)
        {
            enemyNameLog = new string[MAX_ENEMYLOG];
            enemyStatusLog = new string[MAX_ENEMYLOG];
            enemyDamageLog = new float[MAX_ENEMYLOG];
            enemyDestroyLog = new decimal[MAX_ENEMYLOG];
        }
        for (i = 0; i < MAX_ENEMYLOG; i++)
        {
            string key = KEY_ENEMYLOG + i;
            if (Memorizer.HasKey(key))
            {
                enemyNameLog[i] = Memorizer.GetString(key);
            }
            else enemyNameLog[i] = string.Empty;

            key = KEY_ENEMYLOGSTATUS + i;
            if (Memorizer.HasKey(key))
            {
                enemyStatusLog[i] = Memorizer.GetString(key);
            }
            else enemyStatusLog[i] = string.Empty;

            key = KEY_ENEMYLOGDAMAGE + i;
            if (Memorizer.HasKey(key))
            {
                enemyDamageLog[i] = float.Parse(Memorizer.GetString(key));
            }
            else enemyDamageLog[i] = 0;

            key = KEY_ENEMYLOGDESTROY + i;
            if (Memorizer.HasKey(key))
            {
                enemyDestroyLog[i] = decimal.Parse(Memorizer.GetString(key));
            }
            else enemyDestroyLog[i] = DEFAULT_ENEMYDESTROY;
        }

        //stockBoostNum
        if (Memorizer.HasKey(KEY_STOCK_BOOST_NUM))
        {
            stockBoostNum = int.Parse(Memorizer.GetString(KEY_STOCK_BOOST_NUM));
        }
        else stockBoostNum = DEFAULT_STOCK_BOOST_NUM;

        Debug.Log("Success LoadSaveData!!");
    }

    /// <summary>
    /// Returns a dictionary keyed by each row's first cell, holding that row's cells padded to at
    /// least needCellLength. Splitting is on '\n' and ',' only, so a trailing '\r', if present,
    /// stays in the last cell.
    /// </summary>
    public Dictionary<string, string[]> GetParseCheckedCSV(string con, int skipline, int needCellLength)
    {
        int lineCount = 0; //読み込んだ行数
        string[] lines = con.Split("\n"[0]); // 行を改行文字 で分ける
        Dictionary<string, string[]> setDic = new Dictionary<string, string[]>();
        foreach (string line in lines)
        {
            if (lineCount != skipline)
            {
                lineCount++;
                continue;
            }

            if (line == string.Empty)
            {
                continue;
            }

            string[] lineCells = line.Split(","[0]);
            // Rows with an empty key are dropped, and for a repeated key the first row wins.
            if (lineCells[0] == string.Empty || setDic.ContainsKey(lineCells[0]))
            {
                continue;
            }
            string addLine = string.Empty;
            //パースの必要文字列数が足りなかった時のつなぎ
            addLine = line.Replace('\\', "\n"[0]);
            // Pads short rows with commas. For example, 5 cells with needCellLength 7 append two
            // commas, so Split yields 7 cells with the last two empty. Longer rows are kept as
            // they are.
            for (int missing = needCellLength - lineCells.Length, c = 0; c < missing; c++)
            {
                addLine += ',';
            }
            setDic.Add(lineCells[0], addLine.Split(","[0]));
        }
        return setDic;
    }

    //テーブルデータロード
    IEnumerator LoadTable()
    {
        //loadtext[0] = prodtable
        string[] loadtext = new string[tableName.Length];
        // Counts successful downloads and serves as the loadtext index, so it lines up with
        // tableName's order.
        int i = 0;

        //先に空のデータを作る
        autoprodStatus = new Dictionary<string, int>();
        // The dictionaries are recreated before downloading so the LoadTable* methods can Add into
        // them, and so a rerun does not hit duplicate keys.
        autoprodNum = new Dictionary<string, int>();
        autoprodSpeed = new Dictionary<string, decimal>();
        itemStatus = new Dictionary<string, int>();
        itemNum = new Dictionary<string, int>();
        itemAnnotation = new Dictionary<string, string>();
        weaponStatus = new Dictionary<string, int>();
        weaponNum = new Dictionary<string, int>();
        weaponLimit = new Dictionary<string, int>();
        achievement = new Dictionary<string, int>();
        tableCharaStatus = new Dictionary<string, string[]>();
        tableSomething = new Dictionary<string, string[]>();

        foreach (var file in tableName)
        {
            // Downloads are sequential. On the first error, the coroutine shows the dialog and
            // stops before any parsing, leaving tableProd null so Init stops too.
            using (WWW www = new WWW(path + file))
            {
                yield return www;

                //接続できなかった時の動作
                if (www.error != null)
                {
                    ShowNetworkError();
                    yield break;
                }

                loadtext[i] = www.text;

                i++;
            }
        }
        // Parsing starts only after all seven texts are present, so no table is half-built when
        // isLoadedAll is set.
        LoadTableProd(loadtext[0]);

        LoadTableItem(loadtext[1]);

        LoadTableWeapon(loadtext[2]);

        LoadTableEnemy(loadtext[3]);

        LoadTableAchievement(loadtext[4]);

        LoadTableCharaStatus(loadtext[5]);

        LoadTableSomething(loadtext[6]);
    }

    private void LoadTableProd(string t)
    {
        // Skips the header and pads rows to 5 cells. New rows with no save start at status 3,
        // count 0 and speed multiplier 1.
        tableProd = GetParseCheckedCSV(t, 1, 5);
        tableProdNum = tableProd.Count;

        string key;
        foreach (var data in tableProd)
        {
            key = data.Key + KEY_AUTOPRODSTATUS;
            if (Memorizer.HasKey(key))
            {
                autoprodStatus.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else autoprodStatus.Add(data.Key, 3);

            key = data.Key + KEY_AUTOPRODNUM;
            if (Memorizer.HasKey(key))
            {
                autoprodNum.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else autoprodNum.Add(data.Key, 0);

            key = data.Key + KEY_AUTOPRODSPEED;
            if (Memorizer.HasKey(key))
            {
                autoprodSpeed.Add(data.Key, decimal.Parse(Memorizer.GetString(key)));
            }
            else autoprodSpeed.Add(data.Key, new decimal(1));
        }
        Debug.Log("Success LoadTableProd!!");
    }

    private void LoadTableItem(string t)
    {
        // Unsaved items start at status -1, which defers to the table's column 2, and at
        // annotation "false".
        tableItem = GetParseCheckedCSV(t, 1, 7);
        tableItemNum = tableItem.Count;

        string key;
        foreach (var data in tableItem)
        {
            key = data.Key + KEY_ITEMSTATUS;
            if (Memorizer.HasKey(key))
            {
                itemStatus.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else itemStatus.Add(data.Key, -1);

            key = data.Key + KEY_ITEMNUM;
            if (Memorizer.HasKey(key))
            {
                itemNum.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else itemNum.Add(data.Key, 0);

            key = data.Key + KEY_ITEMANNOTATION;
            if (Memorizer.HasKey(key))
            {
                itemAnnotation.Add(data.Key, Memorizer.GetString(key));
            }
            else itemAnnotation.Add(data.Key, "false");

        }
        // The "story9" row must exist and its column 3 must parse as a decimal, or loading throws
        // here.
        this.endProd = decimal.Parse(tableItem["story9"][3]);
        Debug.Log("endProd: " + this.endProd);
        Debug.Log("Success LoadTableItem!!");
    }

    private void LoadTableWeapon(string t)
    {
        // Unsaved weapons start at status -1 with zero count and zero limit.
        tableWeapon = GetParseCheckedCSV(t, 1, 5);

        string key;

        foreach (var data in tableWeapon)
        {
            key = data.Key + KEY_WEAPONSTATUS;
            if (Memorizer.HasKey(key))
            {
                weaponStatus.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else weaponStatus.Add(data.Key, -1);

            key = data.Key + KEY_WEAPONNUM;
            if (Memorizer.HasKey(key))
            {
                weaponNum.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else weaponNum.Add(data.Key, 0);

            key = data.Key + KEY_WEAPONLIMIT;
            if (Memorizer.HasKey(key))
            {
                weaponLimit.Add(data.Key, int.Parse(Memorizer.GetString(key)));
            }
            else weaponLimit.Add(data.Key, 0);
        }
        Debug.Log("Success LoadTableWeapon!!");
    }

    private void LoadTableEnemy(string t)
    {
        tableEnemy = GetParseCheckedCSV(t, 1, 5);
        // Only the row count is kept from the enemy table.
        enemyType = tableEnemy.Count;
    }

    private void LoadTableAchievement(string t)
    {
        // Each achievement first takes its saved value or 0. Then any row whose column 3 is 0, and
        // the "story0" row, is forced to 1, overriding a saved 0.
        tableAchievement = GetParseCheckedCSV(t, 1, 4);
        tableAchivementNum = tableAchievement.Count;

        foreach (var data in tableAchievement)
        {
            if (Memorizer.HasKey(data.Key + KEY_ACHIEVEMENT))
            {
                achievement.Add(data.Key, int.Parse(Memorizer.GetString(data.Key + KEY_ACHIEVEMENT)));
            }
            else achievement.Add(data.Key, 0);
            //既に実績条件を満たしているか、story0を見た後である場合は処理する。
            if (int.Parse(data.Value[3]) == 0 || data.Key == "story0")
            {
                achievement[data.Key] = 1;
            }
        }
    }

    private void LoadTableCharaStatus(string t)
    {
        // The character-status table is stored as parsed, with no save-derived state.
        tableCharaStatus = GetParseCheckedCSV(t, 1, 4);
    }
    private void LoadTableSomething(string t)
    {
        // This table is also stored as parsed, padded to 3 cells.
        tableSomething = GetParseCheckedCSV(t, 1, 3);
    }

    /// <summary>
    /// Shifts every entry one slot back, drops the oldest and writes the new entry at index 0. With
    /// four slots, [A,B,C,D] becomes [E,A,B,C]. It always returns 0.
    /// </summary>
    public int PushEnemyLog(string name, string status, float damage, decimal destroy)
    {
        int length = enemyNameLog.Length;
        if (length > 0)
        {
            for (int i = length - 1; i > 0; i--)
            {
                enemyNameLog[i] = enemyNameLog[i - 1];
                enemyStatusLog[i] = enemyStatusLog[i - 1];
                enemyDamageLog[i] = enemyDamageLog[i - 1];
                enemyDestroyLog[i] = enemyDestroyLog[i - 1];
            }
        }
        enemyNameLog[0] = name;
        enemyStatusLog[0] = status;
        enemyDamageLog[0] = damage;
        enemyDestroyLog[0] = destroy;
        return 0;
    }

    /// <summary>
    /// Replaces "%prod%" in src with prod written in Japanese myriad units. For example, 123456789
    /// gives a2 = 1 ("1億"), a3 = 2345 ("2,345万") and t4 = 6789, so "1億2,345万6,789". Values of 10000
    /// or less skip the units and use plain N0 formatting. The remainder t4 is formatted with N0,
    /// which rounds any fraction.
    /// </summary>
    public string Rep(string src)
    {
        int log = 0;
        string ret = string.Empty;
        decimal num = prod;
        decimal a0, a1, a2, a3;
        string t0 = string.Empty;
        string t1 = string.Empty;
        string t2 = string.Empty;
        string t3 = string.Empty;
        string t4 = string.Empty;
        if (num > new decimal(10000))
        {
            a3 = decimal.Floor(num / new decimal(10000));
            t4 = num % new decimal(10000) == new decimal(0) ? string.Empty : (num % new decimal(10000)).ToString("N0");
            ret = a3.ToString("N0") + "万" + t4;

            if (num > new decimal(100000000))
            {
                a2 = decimal.Floor(num / new decimal(100000000));
                t2 = a2.ToString("N0") + "億";
                a3 = decimal.Floor((num - (a2 * new decimal(100000000))) / new decimal(10000));
                t3 = a3 == new decimal(0) ? string.Empty : a3.ToString("N0") + "万";
                ret = t2 + t3 + t4;

                if (num > new decimal(1000000000000))
                {
                    a1 = decimal.Floor(num / new decimal(1000000000000));
                    t1 = a1.ToString("N0") + "兆";
                    a2 = decimal.Floor((num - (a1 * new decimal(1000000000000))) / new decimal(100000000));
                    t2 = a2 == new decimal(0) ? string.Empty : a2.ToString("N0") + "億";
                    a3 = decimal.Floor((num - (a1 * new decimal(1000000000000)) - (a2 * new decimal(100000000))) / new decimal(10000));
                    t3 = a3 == new decimal(0) ? string.Empty : a3.ToString("N0") + "万";
                    ret = t1 + t2 + t3 + t4;

                    if (num > new decimal(10000000000000000))
                    {
                        a0 = decimal.Floor(num / new decimal(10000000000000000));
                        t0 = a0.ToString("N0") + "京";
                        a1 = decimal.Floor((num - (a0 * new decimal(10000000000000000))) / new decimal(1000000000000));
                        t1 = a1 == new decimal(0) ? string.Empty : a1.ToString("N0") + "兆";
                        a2 = decimal.Floor((num - (a0 * new decimal(10000000000000000)) - (a1 * new decimal(1000000000000))) / new decimal(100000000));
                        t2 = a2 == new decimal(0) ? string.Empty : a2.ToString("N0") + "億";
                        a3 = decimal.Floor((num - (a0 * new decimal(10000000000000000)) - (a1 * new decimal(1000000000000)) - (a2 * new decimal(100000000))) / new decimal(10000));
                        t3 = a3 == new decimal(0) ? string.Empty : a3.ToString("N0") + "万";
                        ret = t0 + t1 + t2 + t3 + t4;
                    }
                }
            }
            // After this replacement no "%prod%" remains, so the plain replacement below only
            // changes strings for amounts of 10000 or less.
            src = src.Replace("%prod%", ret);
        }
        src = src.Replace("%prod%", string.Empty + num.ToString("N0"));
        Debug.Log(src);
        return src;
    }

    public void RenewStockData()
    {

        //ポーションのストック数を加算して0に戻す
        itemNum["boost1"] += stockBoostNum;
        stockBoostNum = 0;
    }

    void ReStart()
    {
        // The whole death sequence only applies when Global.isTwoParamater is set.
        if (!Global.isTwoParamater) return;

        SMonoBehaviour<SceneCreator>.Instance.CreateDirectories("ProdScene", 1);
        // The camera's bottom limit scales with the production row count. For example, 10 rows
        // give -100*10+160 = -840.
        SMonoBehaviour<MainCameraSetting>.Instance.ChangeLimitBottom(-100 * tableProdNum + 160, 0);
        // Four notice strings are passed to PopupInit in this order: title, body, button
        // question-mark flag and ok label.
        string[] notice = new string[4]
        {
            //タイトル
            "残念",
            //本文
            "へーまんは死んでしまいました。",
            //ボタンの疑問符有無
            string.Empty,
            //ボタンok
            "ok",
        };
        // Production and energy reset through the Prod setter and the default constants, while
        // maxprod and the lifetime totals are kept. isDead then halts Update's production.
        this.Prod = DEFAULT_PROD;
        this.energy = DEFAULT_ENERGY;
        tensei++;
        isDead = true;
        SMonoBehaviour<PopupInit>.Instance.OnPopupUpdate(notice, string.Empty, gameObject);
        SMonoBehaviour<FilterManager>.Instance.HideIndicator();
    }
    void OnBuy()
    {
        SMonoBehaviour<PopupInit>.Instance.OnClose(true);
    }


}
