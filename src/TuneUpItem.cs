/*
 * Creates and positions the item buttons for the upgrade list, one per entry in
 * DataManager.tableItem except touchProd0, in a four-column grid. Buttons are created once and
 * kept in a dictionary by key. Later calls to PutItemButton, such as the one ItemButton makes
 * after a purchase, only reposition the existing children and reassign icon paths. Each button
 * object is named after its key, which its ItemButton reads to find its data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 強化項目を生成、更新するクラス.
/// </summary>
public class TuneUpItem : MonoBehaviour
{
    private DataManager DM;
    private ServerManager SM;
    public GameObject ItemButton;

    /// <summary>
    /// Holds the created buttons by item key, so a relayout never instantiates a second button for
    /// the same key.
    /// </summary>
    private Dictionary<string, GameObject> obj;

    void Start()
    {
        DM = DataManager.Instance;
        SM = ServerManager.Instance;
        obj = new Dictionary<string, GameObject>();

        StartCoroutine(Init());
    }

    private IEnumerator Init()
    {
        yield return StartCoroutine(DM.Inited());

        PutItemButton();
    }

    public void PutItemButton()
    {
        float x = 30f;
        float y = 535f;
        float sx = 110f;
        float sy = 110f;
        float z = -10;

        int w = 4;
        int cnt = 0;

        foreach (KeyValuePair<string, string[]> pair in DM.tableItem)
        {
            // This key is skipped entirely and takes no grid slot.
            if (pair.Key == "touchProd0") continue;

            int sta = DM.itemStatus[pair.Key];
            //	新しいGameObjectのインスタンスを作成

            if (!obj.ContainsKey(pair.Key))
            {
                if (sta == -1)
                {
                    sta = int.Parse(DM.TableItemAt(pair.Key)[2]);
                }

                obj.Add(pair.Key, Instantiate(ItemButton) as GameObject);
                obj[pair.Key].SetActive(true);
                obj[pair.Key].transform.parent = transform;
                obj[pair.Key].name = pair.Key;

            }

            foreach (Transform child in obj[pair.Key].transform)
            {
                GameObject g = child.gameObject;
                if (g.name == "BG")
                {
                    // Slot cnt maps to column cnt % 4 and row cnt / 4. Example: cnt 5 places BG at
                    // x 30 + 110 = 140 and y 535 + 110 = 645.
                    g.GetComponent<CommonSetting>().x = x + sx * (cnt%w);
                    g.GetComponent<CommonSetting>().y = y + sy * (cnt/w);
                    g.GetComponent<CommonSetting>().z = z;
                }
                else if(g.name == "Icon")
                {
                    // The icon sits 45 units in from the background at a z one lower. Lock and
                    // Close share that position at a z two lower.
                    g.GetComponent<CommonSetting>().x = x + sx * (cnt % w) + 45f;
                    g.GetComponent<CommonSetting>().y = y + sy * (cnt/w) + 45f;
                    g.GetComponent<CommonSetting>().z = z -1;
                    string path = "PurchaseScene/TuneUpItem/TuneUpItem/" + pair.Key + ".png";
                    g.GetComponent<SpriteSetting>().isDynamicSprite = true;
                    g.GetComponent<SpriteSetting>().path = path;
                }
                else if(g.name == "Lock")
                {
                    g.GetComponent<CommonSetting>().x = x + sx * (cnt % w) + 45f;
                    g.GetComponent<CommonSetting>().y = y + sy * (cnt/w) + 45f;
                    g.GetComponent<CommonSetting>().z = z -2;
                }
                else if(g.name == "Close")
                {
                    g.GetComponent<CommonSetting>().x = x + sx * (cnt % w) + 45f;
                    g.GetComponent<CommonSetting>().y = y + sy * (cnt/w) + 45f;
                    g.GetComponent<CommonSetting>().z = z -2;
                }
            }
            // Advances for every key except touchProd0, so slots stay in tableItem order with no
            // gaps.
            cnt++;
        }
    }
}
