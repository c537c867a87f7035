/*
 * Builds a grid of achievement entries, one child object per entry in DataManager's achievement
 * dictionary whose value is non-zero, each holding an icon and a tappable button. Init waits for
 * DataManager to finish loading, counts those entries and lays out the grid once. Update then
 * recounts every frame and rebuilds the grid whenever the count changes. Layout groups entries by
 * the type column of the achievement table and starts a new block of rows when the type changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 実績を生成、更新.
/// </summary>
public class Achievement : MonoBehaviour {

    private DataManager DM;
    private CommonSetting CS;

    /// <summary>
    /// Stays false until Init has counted and built the grid, so Update does nothing before the
    /// data is loaded.
    /// </summary>
    private bool isUpdate;

    public GameObject button;
    public GameObject icon;

    private GameObject[] folder;

    public int achieved;

    private int oldPutCnt;  // 前回の生成数
    private int oldType;    // 前回の種類

	void Start () {

        DM = DataManager.Instance;
        CS = GetComponent<CommonSetting>();

        StartCoroutine(Init());

	}

    private IEnumerator Init()
    {
        while (!DM.isLoadedAll)
            yield return new WaitForSeconds(0.1f);

        int cnt = 0;
        foreach (KeyValuePair<string, int> pair in DM.achievement)
        {
            if (pair.Value == 0)
                continue;
            else
                cnt++;
        }

        isUpdate = true;
        achieved = cnt;

        // Sized to all achievements rather than only earned ones, so cnt in PutOn can never run
        // past its end.
        folder = new GameObject[DM.achievement.Count];

        PutOn();
    }

    void Update()
    {
        if (!isUpdate)
            return;

        int cnt = 0;
        foreach (KeyValuePair<string, int> pair in DM.achievement)
        {
            if (pair.Value == 0)
                continue;
            else
                cnt++;
        }

        if (achieved != cnt)
        {
            achieved = cnt;
            PutOn();
        }
    }

	// 生成
    void PutOn()
    {
        float x = 30;
        float y = CS.y;
        float z = -10;
        int w = 4;
        float sx = 110f;
        float sy = 110f;
        int cnt = 0;
        int all = -1;

        int bakType = 0;
        int stCnt = 0;

        // Entries with value 0 are skipped and take no grid slot.
        foreach(KeyValuePair<string, int> pair in DM.achievement)
        {
            all++;
            if (pair.Value == 0)
                continue;

            if(oldPutCnt > cnt) // 前回より数が少ない？ => 残ってるフォルダを削除する！
            {
                Destroy(folder[cnt]);
            }

            //項目を生成しよう！
            folder[cnt] = new GameObject();
            folder[cnt].transform.parent = gameObject.transform;
            folder[cnt].name = pair.Key;

            int type = int.Parse(DM.tableAchievement[pair.Key][3]);
            if(type != oldType && type != 0) // キーの種類が変わったら、改行、列をリセットする。
            {
                oldType = type;
                // Moves y past the previous block before starting a new one. Example: with stCnt
                // at 6 and w at 4, the block used (6-1)/4 = 1 extra row, so y advances 110 for
                // that row plus 110 for the new block. A first call with stCnt 0 gives (0-1)/4 =
                // 0, which is integer truncation, so only the 110 gap is added.
                y += (stCnt-1) / w * sy + 110f;
                stCnt = 1;
            }
            else
            {
                stCnt++;
            }

            //アイコンの生成
            GameObject icn = Instantiate(icon) as GameObject;
            icn.transform.parent = folder[cnt].transform;
            icn.name = pair.Key;
            // The column is (stCnt-1) % w and the row is (stCnt-1) / w within the current block.
            // The icon sits 45 units in from its button's corner, at a z one lower than the
            // button.
            icn.GetComponent<CommonSetting>().x = x + sx * ((stCnt-1) % w) + 45f;
            icn.GetComponent<CommonSetting>().y = y + sy * ((stCnt-1) / w) + 45f;
            icn.GetComponent<CommonSetting>().z = z -1;

            string path = "PurchaseScene/TuneUpItem/TuneUpItem/" + icn.name + ".png";
            // Type 0 entries load enemy artwork instead of item artwork.
            if(type == 0)
            {
                path = "ProdScene/EnemyManager/" + icn.name + ".png";
            }
            icn.GetComponent<SpriteSetting>().isDynamicSprite = true;
            icn.GetComponent<SpriteSetting>().path = path;
            icn.SetActive(true);

            //ボタンの生成
            GameObject btn = Instantiate(button) as GameObject;
            btn.transform.parent = folder[cnt].transform;
            btn.name = "AchieveButton";
            btn.GetComponent<CommonSetting>().x = x + sx * ((stCnt-1) % w);
            btn.GetComponent<CommonSetting>().y = y + sy * ((stCnt-1) / w);
            btn.GetComponent<CommonSetting>().z = z;
            // AchievementButton reads its icon path through this reference in its own Start.
            btn.GetComponent<AchievementButton>().Icon = icn;
            btn.SetActive(true);

            cnt++;
        }

        // Kept so the next rebuild can compare against how many entries the last one created.
        oldPutCnt = cnt;
    }
    
}
