/*
 * Drives one upgrade item button in the purchase screen, keyed by its parent object's name, which
 * TuneUpItem sets to an item-table key. After DataManager's Inited coroutine finishes, LoadData
 * copies the item's title, description, cost, type and status. Each frame, Update moves the status
 * toward unlocked when the type's condition is met, writes it back to DataManager.itemStatus and
 * shows the Lock, Close and Annotation overlays. A tap builds a popup message by type and status;
 * the popup's confirm arrives as OnBuy, which spends production, applies the type's effect and
 * asks TuneUpItem to relayout.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ボタン押下によって強化などを行うスクリプト.
/// </summary>
public class ItemButton : MonoBehaviour
{
    private DataManager DM;
    private SpriteRenderer IconSR;
    private SpriteRenderer sr;
    private SoundManager SM;
    private string key = "";
    /// <summary>
    /// False until Init finishes. Update, OnTouch and OnBuy all return early while it is false.
    /// </summary>
    public bool isUpdate;

    public string title;    // タイトル.
    public string explain;  // 説明.
    public string iconPath; // アイコンのパス.
    public decimal costInit;    // 最初に設定されているコスト.
    public int type;    // 強化の種類.
    /// <summary>
    /// Purchase sets 0, which the popup shows as already unlocked; 1 is buyable; 2 shows the Lock
    /// overlay; 3 and 4 show the Close overlay and ignore taps.
    /// </summary>
    public int status;  // 強化の状態.
    public int num; // 所持数.

    public GameObject Icon;
    public GameObject Lock;
    public GameObject Close;
    public GameObject Annotation;

    private GameObject obj;

    void Start()
    {
        key = transform.parent.gameObject.name;

        DM = DataManager.Instance;
        SM = SoundManager.Instance;

        sr = GetComponent<SpriteRenderer>();
        IconSR = Icon.GetComponent<SpriteRenderer>();

        isUpdate = false;

        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        // Waits on DataManager's Inited coroutine so no table is read before it is ready.
        yield return StartCoroutine(DM.Inited());

        LoadData();

        isUpdate = true;
    }

    void Update()
    {
        if (!isUpdate) return;

        // Type 1: status 3 falls to 2 once the prerequisite named in column 8 has status 0 or has
        // 0 in its own column 2. Status 2 becomes 1 once DM.touch reaches column 7, and both steps
        // can happen in the same frame.
        if (type == 1)
        {
            if (status == 3)
            {
                if (DM.TableItemAt(key)[8] != "")
                {
                    int n = int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2]);
                    if (n == 0 || DM.itemStatus[DM.TableItemAt(key)[8]] == 0)
                    {
                        status = 2;
                        DM.itemStatus[key] = 2;
                        ChangeColor();
                    }
                }
            }
            if (status == 2 && DM.touch >= decimal.Parse(DM.TableItemAt(key)[7]))
            {
                status = 1;
                DM.itemStatus[key] = 1;
                ChangeColor();
            }
        }

        // Types 2 and 6 move from 2 to 1 on the same prerequisite test. They also flag the item as
        // new through itemAnnotation and Global.isAnnotation, which the Annotation overlay below
        // picks up.
        if (type == 2 || type == 6)
        {
            if (status == 2)
            {
                if (DM.TableItemAt(key)[8] != "")
                {
                    int n = int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2]);
                    if (n == 0 || DM.itemStatus[DM.TableItemAt(key)[8]] == 0)
                    {
                        status = 1;
                        DM.itemStatus[key] = 1;
                        ChangeColor();

                        DM.itemAnnotation[key] = "true";
                        Global.isAnnotation = true;
                    }
                }
            }
        }

        if (type == 3)
        {
            // Type 3 keys are an autoprod key plus a three-character suffix, which Substring
            // strips; for example, "AutoProd0UP1" gives "AutoProd0". Status 2 unlocks when that
            // autoprod's count reaches column 7, and, if column 8 names a prerequisite, that
            // prerequisite must also pass.
            if (status == 2 && (DM.autoprodNum[key.Substring(0, key.Length - 3)] >= int.Parse(DM.TableItemAt(key)[7])))
            {
                if(DM.TableItemAt(key)[8] != "")
                {
                    int n = int.Parse(DM.TableItemAt(DM.TableItemAt(key)[8])[2]);
                    if (n == 0 || DM.itemStatus[DM.TableItemAt(key)[8]] == 0)
                    {
                        status = 1;
                        DM.itemStatus[key] = 1;
                        ChangeColor();
                    }
                }
                else
                {
                    status = 1;
                    DM.itemStatus[key] = 1;
                    ChangeColor();
                }
            }
            // Status 4 goes straight to 0 once autoprodNum has a positive count under this exact
            // key. Status 3 drops to 2 once the base autoprod has at least one unit.
            if(status == 4 && DM.autoprodNum[key] > 0)
            {
                status = 0;
                DM.itemStatus[key] = 0;
                ChangeColor();
            }
            if(status == 3 && DM.autoprodNum[key.Substring(0, key.Length-3)] > 0)
            {
                status = 2;
                DM.itemStatus[key] = 2;
                ChangeColor();
            }
        }

        // The overlays follow status every frame: Lock for 2, Close for 3 or 4, and neither
        // otherwise.
        if (status == 2)
        {
            Lock.SetActive(true);
            Close.SetActive(false);
        }
        else if(status == 3 || status == 4)
        {
            Lock.SetActive(false);
            Close.SetActive(true);
        }
        else
        {
            Lock.SetActive(false);
            Close.SetActive(false);
        }

        if(DM.itemAnnotation[key] == "true")
        {
            Annotation.SetActive(true);
        }
        else
        {
            Annotation.SetActive(false);
        }
    }

    private void LoadData()
    {
        title = DM.TableItemAt(key)[5];
        explain = DM.TableItemAt(key)[6];
        costInit = decimal.Parse(DM.TableItemAt(key)[3]);
        type = int.Parse(DM.TableItemAt(key)[1]);
        // A stored -1 means no saved status, so the table's column 2 supplies the starting value.
        status = DM.itemStatus[key] == -1 ? int.Parse(DM.TableItemAt(key)[2]) : DM.itemStatus[key];
        // TuneUpItem assigns this path on the Icon child's SpriteSetting during layout.
        iconPath = Icon.GetComponent<SpriteSetting>().path;
        ChangeColor();
        num = DM.itemNum[key];
    }

    private void OnTouch()
    {
        OnLongTouchEnd();

        if (!isUpdate)
            return;

        // Taps are ignored until explanation step ThirdStart is done. After that, until step 16 is
        // done, only AutoProd0UP1 responds.
        if (!ExplainManager.Instance.isExplained[(int)ExplainManager.State.ThirdStart])
            return;

        if (ExplainManager.Instance.isExplained[(int)ExplainManager.State.ThirdStart] && !ExplainManager.Instance.isExplained[16] && key != "AutoProd0UP1")
            return;

        // Items with status 3 or 4 open no popup.
        if (status == 3 || status == 4)
            return;

        // Reloaded so the popup reflects current table and saved values rather than those from
        // Start.
        LoadData();

        string[] mes = new string[4];

        switch (type)
        {
            case 1:
                // A locked type 1 item hides its title and states the number of sortie taps
                // needed. The fourth element is "false" for locked items and "buy" otherwise, and
                // it is passed to PopupInit along with status.
                if(status == 2)
                {
                    mes[0] = "?????";
                    mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                    mes[1] += "出撃を" + DM.TableItemAt(key)[7] + "回タップで\nアンロック";
                    mes[2] = "";
                    mes[3] = "false";
                }
                else
                {
                    mes[0] = title;
                    mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                    mes[1] += explain;
                    mes[2] = "";
                    mes[3] = "buy";
                }
                break;
            case 2:
                if (status == 2)
                {
                    mes[0] = "?????";
                    mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                    // Names the prerequisite item by its column-5 title.
                    mes[1] += DM.TableItemAt(DM.TableItemAt(key)[8])[5] + "購入でアンロック";
                    mes[2] = "";
                    mes[3] = "false";
                }
                else
                {
                    mes[0] = title;
                    mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                    mes[1] += explain;
                    mes[2] = "";
                    mes[3] = "buy";
                }
                break;
            case 3:
                // Opening a type 3 item inside that explanation window triggers explanation 16
                // before the popup appears.
                if(ExplainManager.Instance.isExplained[(int)ExplainManager.State.ThirdStart] && !ExplainManager.Instance.isExplained[16])
                {
                    ExplainManager.Instance.Explain(16);
                }
                if (status == 2)
                {
                    mes[0] = "?????";
                    mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                    // The column 9 text is followed by the column 7 count to form the unlock
                    // requirement.
                    mes[1] += DM.TableItemAt(key)[9] + DM.TableItemAt(key)[7] + "個でアンロック";
                    mes[2] = "";
                    mes[3] = "false";
                }
                else
                {
                    mes[0] = title;
                    mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                    mes[1] += explain;
                    mes[2] = "";
                    mes[3] = "buy";
                }
                break;
            case 4:
                mes[0] = title;
                mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                // Type 4 items also show how many are held, from itemNum.
                mes[1] += "所持数:" + num.ToString("G") + "\n"; 
                mes[1] += explain;
                mes[2] = "";
                mes[3] = "buy";
                break;
            case 5:
                mes[0] = title;
                mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                mes[1] += explain;
                mes[2] = "";
                mes[3] = "buy";
                break;
            case 6:
                mes[0] = title;
                mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                mes[1] += explain;
                mes[2] = "";
                mes[3] = "buy";
                break;
                
        }

        // Already-unlocked items override the message built above with an "open" action.
        if(status == 0)
        {
            // Free items of types other than 1 and 6 show production-table data under the same key
            // instead. That data is the part of column 1 before the first "|", the cost from
            // column 3, and the column 2 text.
            if(costInit == 0 && type != 1 && type != 6)
            {
                mes[0] = DM.TableProdAt(key)[1].Split("|"[0])[0];
                costInit = decimal.Parse(DM.TableProdAt(key)[3]);
                mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n解放済み\n";
                mes[1] += DM.TableProdAt(key)[2];
            }
            else
            {
                mes[0] = title;
                mes[1] = "必要コスト:" + costInit.ToString("N0") + "\n解放済み";
            }
            mes[2] = "";
            mes[3] = "open";
        }

        PopupInit.Instance.OnPopupUpdate(mes, iconPath, gameObject, status);

        // Opening the popup clears this item's new-item flag and the global annotation flag.
        if (DM.itemAnnotation[key] == "true")
        {
            Annotation.SetActive(false);

            DM.itemAnnotation[key] = "false";
            Global.isAnnotation = false;
        }

    }

    private void ChangeColor()
    {
        // Statuses 1 to 4 draw the icon in black; 0 or any other value draws it normally.
        if(status == 1 || status == 2 || status == 3 || status == 4)
        {
            IconSR.color = new Color(0f, 0f, 0f, 1f);
        }
        else
        {
            IconSR.color = new Color(1f, 1f, 1f, 1f);
        }
    }

    private void OnLongTouch()
    {
        sr.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    private void OnLongTouchEnd()
    {
        sr.color = new Color(1f, 1f, 1f, 1f);
    }

    private void OnBuy()
    {
        if (!isUpdate) return;

        // Confirming an already-unlocked item only closes the popup.
        if (status == 0)
        {
            PopupInit.Instance.OnClose();
            return;
        }

        // When production is short, the popup shakes and nothing is spent.
        if (DM.Prod < costInit)
        {
            PopupInit.Instance.OnShake();
            return;
        }

        DM.SetSubProd(costInit);

        // Buying an item that is also an achievement key marks that achievement earned, and
        // Achievement's Update sees this as a changed count.
        if (DM.achievement.ContainsKey(key))
        {
            if(DM.achievement[key] == 0)
            {
                DM.achievement[key] = 1;
            }
        }
        else
        {
            Debug.Log("このアイテムに対応するAchievementはないよ");
        }

        switch (type)
        {
            case 1:
                DM.itemStatus[key] = 0;
                // Type 1 makes this item the active touch production and raises touchLevel by one.
                DM.itemNum[key] = 1;
                DM.TouchprodName = key;
                DM.touchLevel++;
                PopupInit.Instance.OnClose();
                break;
            case 2:
                DM.itemStatus[key] = 0;
                DM.itemNum[key] = 1;
                // Type 2 sets the holding limit of the weapon named by the key minus its
                // three-character suffix to column 4. WeaponButton uses a non-zero weaponLimit in
                // place of its table default.
                DM.weaponLimit[key.Substring(0, key.Length-3)] = int.Parse(DM.TableItemAt(key)[4]);
                PopupInit.Instance.OnClose();
                break;
            case 3:
                DM.itemStatus[key] = 0;
                DM.itemNum[key] = 1;
                DM.autoprodStatus[key.Substring(0, key.Length-3)] -= 1;
                // Multiplying by column 4 divided by the current speed sets the speed to exactly
                // column 4. Example: speed 2 and column 4 value 1.5 give a factor of 0.75, so the
                // new speed is 1.5.
                decimal n = decimal.Parse(DM.TableItemAt(key)[4]) / DM.autoprodSpeed[key.Substring(0, key.Length-3)];
                DM.autoprodSpeed[key.Substring(0, key.Length-3)] *= n;
                DM.ResetSpeed();

                if (ExplainManager.Instance.isExplained[16] && !ExplainManager.Instance.isExplained[(int)ExplainManager.State.ThirdEnd])
                {
                    PopupInit.Instance.OnClose();
                    ExplainManager.Instance.Explain((int)ExplainManager.State.ThirdEnd);
                }
                break;
            case 4:
                // Type 4 can be bought repeatedly: the count rises and the popup is refreshed in
                // place with the new count.
                DM.itemNum[key]++;
                LoadData();
                string[] m = new string[4];

                m[0] = title;
                m[1] = "必要コスト:" + costInit.ToString("N0") + "\n";
                m[1] += "所持数:" + num.ToString("G") + "\n";
                m[1] += explain;
                m[2] = "";
                m[3] = "buy";
                PopupInit.Instance.OnPopupUpdate(m, iconPath, gameObject, 0);
                break;
            case 5:
                DM.SetAddEnergy(float.Parse(DM.TableItemAt(key)[4]));
                break;
            case 6:
                DM.itemStatus[key] = 0;
                PopupInit.Instance.OnClose();
                // Type 6 opens the story scene numbered in column 9.
                StoryManager.Instance.ChangeStoryScene(int.Parse(DM.TableItemAt(key)[9]));
                break;
        }

        LoadData();

        SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
        // The grandparent holds TuneUpItem, which repositions every button after a purchase.
        transform.parent.transform.parent.GetComponent<TuneUpItem>().PutItemButton();

        // Type 4 is the only type whose popup stays open after a purchase.
        if (type != 4) PopupInit.Instance.OnClose();

    }


}
