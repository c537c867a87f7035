/*
 * Shows one slot of the enemy log kept in DataManager, selected by num: the enemy's sprite and how
 * many items it destroyed, scaled with Japanese large-number units. Update refreshes the slot
 * every frame through UpdateLog, which also sets key. A tap on a filled slot opens a popup with
 * the enemy's title, description and a percentage read from the enemy table.
 */
using UnityEngine;

public class EnemyLogButton : MonoBehaviour {

    private DataManager DM;
    private SpriteRenderer sr;
    private SpriteRenderer bgSR;

    private SoundManager SM;
    private string key = "";
    private TextMesh tm;
    private float damage;
    private string status;

    private string title;
    public string explain;

    public int num;

    private GameObject obj;

	void Start () {
        DM = DataManager.Instance;
        SM = SoundManager.Instance;

        // Start expects children named Icon and LogMes. Without them, sr or tm stays null and the
        // next lines throw.
        foreach (Transform child in transform)
        {
            if (child.gameObject.name == "Icon")
                sr = child.GetComponent<SpriteRenderer>();
            if (child.gameObject.name == "LogMes")
                tm = child.GetComponent<TextMesh>();
        }

        sr.sprite = null;
        bgSR = GetComponent<SpriteRenderer>();
        tm.text = "";
    }

    void Update () {
        // Keeps key current, so OnTouch always uses the enemy now in this slot.
        if(!UpdateLog())
            return;

    }

    private void OnLongTouch()
    {
        bgSR.color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    private void OnLongTouchEnd()
    {
        bgSR.color = new Color(1f, 1f, 1f, 1f);
    }

    private void OnTouch()
    {
        OnLongTouchEnd();

        // An empty key means the log slot holds no enemy, so a tap does nothing.
        if (key == "")
            return;

        status = DM.enemyStatusLog[num];
        damage = DM.enemyDamageLog[num];

        Debug.Log(key);
        title = DM.TableEnemyAt(key)[2];
        explain = DM.TableEnemyAt(key)[3];
        // Column 7 is split on spaces, and its second token is parsed as the percentage shown in
        // the description.
        string[] mes = new string[4] { title, "説明:" + explain + "\n" + "最大でBONSAI力の" + decimal.Parse(DM.TableEnemyAt(key)[7].Split(" "[0])[1]) + "%を倒す\n", "", "false" };
        string iconPath = "ProdScene/EnemyManager/" + key + ".png";

        PopupInit.Instance.OnPopupUpdate(mes, iconPath, gameObject, 0);
    }

    public bool UpdateLog()
    {
        key = DM.enemyNameLog[num];

        if (key == "")
            return false;

        string path = "ProdScene/EnemyManager/" + key + ".png";
        sr.sprite = SylaRiaFramework.Util.GetSprite(path, SylaRiaFramework.Util.center);

        // A count of zero or less is shown as "被害なし" (no damage).
        if (DM.enemyDestroyLog[num] <= 0)
        {
            tm.text = "被害なし";
        }
        else
        {
            decimal cnt = DM.enemyDestroyLog[num];
            string unit = "";
            // Each step divides by 10,000 and moves to the next unit (万 10^4, 億 10^8, 兆 10^12, 京
            // 10^16). Example: 123,456,789 becomes 1.23456789 with 億, and N0 rounds it to "1",
            // giving "-1億個". Counts past 京 keep growing in digits.
            if (cnt >= 10000)
            {
                cnt /= 10000;
                unit = "万";
            }
            if (cnt >= 10000)
            {
                cnt /= 10000;
                unit = "億";
            }
            if (cnt >= 10000)
            {
                cnt /= 10000;
                unit = "兆";
            }
            if (cnt >= 10000)
            {
                cnt /= 10000;
                unit = "京";
            }
            tm.text = "-" + cnt.ToString("N0") + "" + unit + "個";
        }
        return true;
    }
}
