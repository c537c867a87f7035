/*
 * Saves state and hands current values to NotificationManager when the app is paused. On resume it
 * fetches server time and credits what happened while the app was away. On pause it stores the
 * pause timestamp and a snapshot of weapon counts in NM.weaponNum. On resume it waits for the
 * notification side to report its simulated values, and uses them in OnBackGroundCalc when its
 * interval agrees with the server's; otherwise OnBackGroundCalc simulates the gap itself, step by
 * step, from table settings. Both halves rely on tableWeapon and tableEnemy enumerating in the same
 * order each time.
 */
using UnityEngine;
using System;

public class BackGroundManager : SMonoBehaviour<BackGroundManager>
{
    /// <summary>
    /// Length in seconds of one simulated background step, from column 4 of the
    /// NotificationInterval row. It must be positive because the fallback path divides the elapsed
    /// time by it.
    /// </summary>
    private int intervalCalc;
    private int notification_interval;
    /// <summary>
    /// Multiplier from column 5 of the same row, applied to DM.Speed for production earned while
    /// away.
    /// </summary>
    private decimal backgroundSpeed;
    /// <summary>
    /// True from Start, false from a pause until OnBackGroundCalc finishes, so other code can tell
    /// whether away-time credit is still pending.
    /// </summary>
    public bool isCalced;

    // Use this for initialization
    void Start()
    {
        isCalced = true;
    }
    System.Collections.IEnumerator OnApplicationPause(bool pauseStatus)
    {
        //参照するクラス群
        DataManager DM = DataManager.Instance;
        ServerManager SM = ServerManager.Instance;
        NotificationManager NM = NotificationManager.Instance;
        //セーブがない時はバックグラウンド処理しない
        if (!DM.isLoadedAll)
        {
            // Returning here also skips saving and scheduling, so a pause before loading leaves no
            // new pause timestamp.
            yield break;
        }
        //説明を見てない時はバックグラウンド処理しない
        if (!ExplainManager.Instance.isExplained[(int)ExplainManager.State.PurchaseEnd])
        {
            // The same early exit applies until explanation 17 has been seen, so background credit
            // only starts after that point of the tutorial.
            yield break;
        }
        //バックグラウンド突入時
        if (pauseStatus)
        {
            // These three values are re-read on every pause, so table changes take effect on the
            // next pause.
            notification_interval = int.Parse(DM.tableSomething["NotificationInterval"][2]);
            intervalCalc = int.Parse(DM.tableSomething["NotificationInterval"][4]);
            backgroundSpeed = decimal.Parse(DM.tableSomething["NotificationInterval"][5]);

            // Each entry has the form "number,col7,col8,col6", numbered from 1 in tableEnemy
            // order. The array holds DM.enemyType slots, so tableEnemy must not have more entries
            // than that.
            string[] enemyInfo = new string[DM.enemyType];
            Debug.Log("enemyType: " + DM.enemyType + ", enemyCount: " + DM.tableEnemy.Count);
            int enemyIndex = 0;
            foreach (var enemyContents in DM.tableEnemy)
            {
                //要注意
                enemyInfo[enemyIndex] = string.Empty + (enemyIndex + 1) + "," + DM.TableEnemyAt(enemyContents.Key)[7] + "," + DM.TableEnemyAt(enemyContents.Key)[8] + "," + DM.TableEnemyAt(enemyContents.Key)[6];
                Debug.Log("Device: enemyInfo[" + enemyIndex + "]: " + enemyInfo[enemyIndex]);
                enemyIndex++;
            }

            // Weapon counts are packed by position in tableWeapon order. OnBackGroundCalc writes
            // them back by the same position, so the two loops must enumerate identically.
            NM.weaponNum = new int[DM.tableWeapon.Count];
            int i = 0;
            foreach (var weaponContents in DM.tableWeapon)
            {
                NM.weaponNum[i] = DM.weaponNum[weaponContents.Key];
                Debug.Log("Device: weaponNum[" + i + "]: " + NM.weaponNum[i]);
                i++;
            }

            // Columns 1 to 7 of the BackGroundMessage row are passed as notification texts in this
            // order.
            string[] message = new string[]{
                DM.tableSomething["BackGroundMessage"][1],
                DM.tableSomething["BackGroundMessage"][2],
                DM.tableSomething["BackGroundMessage"][3],
                DM.tableSomething["BackGroundMessage"][4],
                DM.tableSomething["BackGroundMessage"][5],
                DM.tableSomething["BackGroundMessage"][6],
                DM.tableSomething["BackGroundMessage"][7]
                    };

            Debug.Log("Device: maxprod: " + DM.maxprod
                    + ", speed: " + backgroundSpeed * DM.Speed
                    + ", prod: " + DM.Prod
                    + ", energy: " + DM.energy
                    + ", damage: " + DM.damage);

            // Production speed is handed over already scaled by backgroundSpeed, whereas the
            // resume call below passes the unscaled DM.Speed.
            NM.StartPause(true, NM.weaponNum, notification_interval, DM.maxprod, backgroundSpeed * DM.Speed, DM.Prod, DM.energy, DM.damage, Global.isTwoParamater, enemyInfo, message);

            //Pause
            DM.onPauseTime = DM.onResumeTime + DM.OnAppTime;
            // The pause time just computed is the last server-synced resume time plus the seconds
            // counted in the app since then. For example, 1000 + 300 gives 1300, so the device
            // clock is not read here.
            Debug.Log("Device: onPause: " + DM.onPauseTime);
            // isCalced stays false until the resume calculation completes.
            isCalced = false;
            // The flag is stored as a string and set before SaveSaveData so that it is persisted.
            // The resume path sets it back to "false".
            DM.isQuitBack = "true";
            DM.SaveSaveData();
            Memorizer.Save();
        }
        else
        { //バックグラウンドから戻った時
            FilterManager.Instance.ShowIndicator();

            // A pending interstitial is requested on every return, unless
            // Global.isBackInterstitial was set; that flag is consumed by clearing it here.
            if (!Global.isBackInterstitial)
            {
                AD_AdMob.ins.RequestInterStitial();
            }
            else
            {
                Global.isBackInterstitial = false;
            }

            //Resume
            NM.StartPause(false, NM.weaponNum, notification_interval, DM.maxprod, DM.Speed, DM.Prod, DM.energy, DM.damage, Global.isTwoParamater);
            // Error display is turned off before the time request.
            SM.isShowError = false;
            yield return StartCoroutine(SM.GetNowTime());
            // Only a non-empty server time is trusted to measure the away interval.
            if (SM.time != string.Empty && SM.time != null)
            {
                Debug.Log("Device: onResume: " + double.Parse(SM.time));
                DM.onResumeTime = double.Parse(SM.time);
                // Resetting OnAppTime makes the next pause offset count from this server time.
                DM.OnAppTime = 0;
                Debug.Log("Device: Server BackGroundInterval: " + (DM.onResumeTime - DM.onPauseTime));
                DM.isQuitBack = "false";
                //通知設定完了まで待つ
                while (!NotificationManager.Instance.isSetBackParamater)
                {
                    // Polls every 0.1 seconds with no time limit until the notification side has
                    // filled in its background values.
                    yield return new WaitForSeconds(0.1f);
                }
                Debug.Log("Device Device BackGroundInterval: " + NM.background_interval);
                Debug.Log("Device ServerTime - DeviceTime = " + (DM.onResumeTime - DM.onPauseTime - NM.background_interval));
                // Falls back to local simulation when the device-reported interval exceeds the
                // server gap by 60 seconds or more, or is at most -60. For example, a server gap
                // of 600 with 700 reported gives 100, so the fallback runs; 500 reported gives
                // -100 and is above -60, so the notification values are used.
                if ((NM.background_interval - (DM.onResumeTime - DM.onPauseTime) >= 60f) || NM.background_interval <= -60f)
                { //時間のずれがあるとき
                    // With flag false, the empty arguments are ignored and the gap is simulated
                    // from onResumeTime and onPauseTime.
                    yield return StartCoroutine(OnBackGroundCalc(null, new decimal(), new decimal(), new decimal(), 0, null, false));
                }
                else
                {
                    yield return StartCoroutine(OnBackGroundCalc(NM.weaponNum
                                                               , NM._prod
                                                               , NM._sumprod
                                                               , NM._maxprod
                                                               , NM._energy
                                                               , NM.log, true
                                                                ));
                }
            }
            else
            {
                DM.isQuitBack = "false";
                // Without server time, onResumeTime keeps its previous value, so the fallback finds
                // no gap and the time away is credited at the next resume that gets server time.
                yield return StartCoroutine(OnBackGroundCalc(null, new decimal(), new decimal(), new decimal(), 0, null, false));
            }
        }
    }

    //バックグラウンドから復帰したときの復帰ステータスにもう一度するための関数
    //flag: 通知設定成功時（通知から復帰時）はこの値にtrueを入れる、
    //flag: 通知設定失敗時（強制終了時）はこの値にfalseを入れる
    public System.Collections.IEnumerator OnBackGroundCalc(int[] weaponNum, decimal prod, decimal sumprod, decimal maxprod, float energy, System.Collections.Generic.List<string> log, bool flag)
    {
        DataManager DM = DataManager.Instance;

        //セーブのロードが終わるまでloopする
        while (!DM.isLoadedAll)
        {
            // Waits for the save to finish loading because every step below reads and writes
            // DataManager state.
            yield return new WaitForSeconds(0.1f);
        }

        // Snapshots taken only for the before/after log lines at the end.
        decimal old = DM.Prod;
        float oldEnergy = DM.energy;

        // Index 0 is "ran away" and 1 is "defeated"; log entries and the fallback both index into
        // this array.
        string[] status = {
                            "逃げた",
                            "倒した"
                        };

        Debug.Log("Device: prod, sumprod, maxprod, energy, log, flag: " + prod
                                                          + "," + sumprod
                                                          + "," + maxprod
                                                          + "," + energy
                                                          + "," + log
                                                          + "," + flag);
        if (flag)
        {
            // 通知から復帰したとき

            Debug.Log("Device: バックグラウンドに行く前の数 :" + old);
            Debug.Log("Device: バックグラウンドに行く前の体力 :" + oldEnergy);
            // Prod, energy and maxprod are replaced by the notification side's final values, but
            // sumprod is added, because it arrives as the amount earned while away.
            DM.Prod = prod;
            DM.sumprod += sumprod;
            DM.energy = energy;

            int i = 0;

            // Restores weapon counts by position from weaponNum, matching the packing order used on
            // pause.
            foreach (var weaponContents in DM.tableWeapon)
            {
                DM.WeaponNum[weaponContents.Key] = weaponNum[i];
                i++;
                Debug.Log("Device: WeaponNum[" + weaponContents.Key + "]: " + DM.weaponNum[weaponContents.Key]);
            }

            DM.maxprod = maxprod;

            //武器コンプなどのログ伝送
            if (log != null)
            {
                foreach (string l in log)
                {
                    // Each entry has the form "id|damage destroy|status". For example, "3|12.5
                    // 1234.56|1" gives key doku3, damage 12.5, destroy 1234.6 after rounding, and
                    // status defeated.
                    string[] arr = l.Split("|"[0]);
                    float damageTmp = float.Parse(arr[1].Split(" "[0])[0]);
                    // Formatting with N1 rounds the destroy amount to one decimal place. Group
                    // separators come from the current culture, and the parse uses the same culture.
                    decimal destroyTmp = decimal.Parse(double.Parse(arr[1].Split(" "[0])[1]).ToString("N1"));
                    //TwoParamaterならダメージとobj消去
                    if (Global.isTwoParamater)
                    {
                        // Damage is logged and accumulated only when isTwoParamater is set;
                        // otherwise it is logged as 0 and only the destroy amount is accumulated.
                        DM.logID = DM.PushEnemyLog("doku" + arr[0], status[int.Parse(arr[2])], damageTmp, destroyTmp);
                        DM.enemyDamage += damageTmp;
                        DM.enemyDestroy += destroyTmp;
                    }
                    else
                    {
                        DM.logID = DM.PushEnemyLog("doku" + arr[0], status[int.Parse(arr[2])], 0, destroyTmp);
                        DM.enemyDestroy += destroyTmp;
                    }

                    DM.CountEncountEnemy();
                    // 倒した場合
                    if (int.Parse(arr[2]) == 1) { DM.BreakEnemyOnBack(); } // 倒した回数++
                    Debug.Log("Device: enemyLog : " + l);
                    // nowID is cleared after each entry because PushEnemyLog and the counters
                    // above may read it.
                    DM.nowID = 0;
                }
            }
        }
        else
        {
            // 強制終了の場合
            intervalCalc = int.Parse(DM.tableSomething["NotificationInterval"][4]);
            backgroundSpeed = decimal.Parse(DM.tableSomething["NotificationInterval"][5]);

            double background_time = Math.Max(0, DM.onResumeTime - DM.onPauseTime);
            Debug.Log("backgroundSpeed: " + backgroundSpeed);
            Debug.Log("OnResumeTime: " + DM.onResumeTime);
            Debug.Log("OnPauseTime:" + DM.onPauseTime);
            Debug.Log("backgrond_time" + background_time);
            Debug.Log("時間経過デバッグ用: " + int.Parse(DM.tableSomething["NotificationInterval"][6]));

            // Column 6 is added to the measured gap as an extra offset for time-elapse debugging.
            // The sum is truncated to whole seconds.
            int background_seconds = (int)(background_time + int.Parse(DM.tableSomething["NotificationInterval"][6]));

            // Number of whole steps; the remainder is dropped. For example, 150 seconds with
            // intervalCalc 60 gives 2 steps and the last 30 seconds earn nothing.
            int modBackGround = background_seconds / intervalCalc;
            // Every step counts as one encounter, added up front.
            DM.enemyEncount += modBackGround;
            Debug.Log("Device: バックグラウンドに行く前の数: " + DM.Prod);
            Debug.Log("Device: バックグラウンドに行く前の体力 :" + oldEnergy);

            //0のときは除算が1回も行われないので、改めてaddprod,subenerugy 1回行う
            if (modBackGround == 0)
            {
                // When the gap is shorter than one step, it is credited once in proportion to the
                // gap. For example, 45 seconds adds backgroundSpeed * Speed * 45 and subtracts
                // damage * 45, with no encounter.
                decimal add = backgroundSpeed * DM.Speed * background_seconds;
                float sub = DM.damage * background_seconds;
                DM.SetAddProd(add, false);
                DM.SetSubEnergy(sub, false);
            }
            else
            {
                // Each step credits one full interval of production and energy loss, then draws
                // one enemy.
                for (int i = 0; i < modBackGround; i++)
                {
                    decimal add = backgroundSpeed * DM.Speed * intervalCalc;
                    float sub = DM.damage * intervalCalc;
                    DM.SetAddProd(add, false);
                    DM.SetSubEnergy(sub, false);

                    //敵抽選
                    float totalRate = 0;
                    System.Collections.Generic.List<float> selectRate = new System.Collections.Generic.List<float>();
                    foreach (var data in DM.tableEnemy)
                    {
                        // Builds running totals of column 5 weights in tableEnemy order.
                        totalRate += float.Parse(DM.TableEnemyAt(data.Key)[5]);
                        selectRate.Add(totalRate);
                    }

                    // The enemy number is 1 plus the count of running totals strictly below the
                    // draw. For example, weights 2, 3 and 5 give totals 2, 5 and 10; a draw of 4
                    // exceeds only 2, which selects doku2. This assumes keys doku1 to dokuN
                    // enumerate in that order.
                    float rand = UnityEngine.Random.Range(0f, totalRate);
                    int enemyNo = 1;
                    foreach (float f in selectRate)
                    {
                        if (rand > f)
                        {
                            enemyNo++;
                        }
                    }
                    DM.nowID = enemyNo;
                    string key = "doku" + DM.nowID;
                    Debug.Log(key);
                    //武器名取得
                    string[] weapons = DM.TableEnemyAt(key)[8].Split(" "[0]);
                    int weaponIndex = 0;

                    //武器あったら撃破とログ追加
                    for (weaponIndex = 0; weaponIndex < weapons.Length; weaponIndex++)
                    {
                        // Names that are not among the owned weapons count as empty.
                        if (DM.WeaponNum.ContainsKey(weapons[weaponIndex]) && DM.WeaponNum[weapons[weaponIndex]] > 0)
                        {
                            // The first listed weapon with a count above zero is spent, a defeat
                            // is logged with zero damage and zero destroy, and the search stops.
                            DM.WeaponNum[weapons[weaponIndex]] -= 1;
                            DM.logID = DM.PushEnemyLog(key, status[1], 0f, new decimal());
                            DM.BreakEnemyOnBack();
                            break;
                        }
                        else
                        {
                            // Only once the last listed weapon is also found empty does the enemy
                            // count as having run away.
                            if (weaponIndex == weapons.Length - 1)
                            {

                                if (Global.isTwoParamater)
                                {
                                    // EnemyManager works out the losses from the current energy
                                    // and Prod, so the result depends on the credit already
                                    // applied in earlier steps.
                                    float damageSum = EnemyManager.Instance.OnDamage(key, 1, DM.energy);
                                    decimal destroySum = EnemyManager.Instance.OnDestroyed(key, 1, DM.Prod);
                                    DM.logID = DM.PushEnemyLog(key, status[0], damageSum, destroySum);
                                }
                                else
                                {
                                    decimal destroySum = EnemyManager.Instance.OnDestroyed(key, 1, DM.Prod);
                                    DM.logID = DM.PushEnemyLog(key, status[0], 0f, destroySum);
                                }

                            }
                        }
                    }
                }
            }
        }
        // Both paths end here, so the indicator shown on resume is hidden and isCalced is set true
        // only after all credit is applied.
        FilterManager.Instance.HideIndicator();

        //コルーチン終了
        isCalced = true;
        Debug.Log("Device: バックグラウンドで増えた数: " + (DM.Prod - old));
        Debug.Log("Device: バックグラウンドから戻った時の数: " + DM.Prod);
        Debug.Log("Device: バックグラウンドで減った体力 :" + (oldEnergy - DM.energy));
        Debug.Log("Device: バックグラウンドから戻った時の体力 :" + DM.energy);
    }
}
