/*
 * Handles taps on one achievement button created by Achievement; the button's parent object is
 * named after the achievement key. Once DataManager has loaded, Init caches the entry's title,
 * description and type from the achievement table. A tap opens a popup through PopupInit, and the
 * popup's confirm action arrives as OnBuy. OnBuy either jumps to a story scene for type 4 entries,
 * or shares text, a link and an image through Intent according to PopupInit's share type.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 実績項目がタップされたときの処理.
/// </summary>
public class AchievementButton : MonoBehaviour
{
    private DataManager DM;
    private SoundManager SM;
    private string key;
    private string title;
    private string explain;
    public GameObject Icon;
    private string iconPath;
    private bool isUpdate;
    private int type;
    private GameObject obj;

	void Start ()
    {
        SM = SoundManager.Instance;
        // Achievement names the parent folder after the achievement key, so this is the lookup key
        // into tableAchievement.
        key = transform.parent.gameObject.name;
        DM = DataManager.Instance;
        // Depends on Achievement having assigned Icon and its SpriteSetting path before this Start
        // runs.
        iconPath = Icon.GetComponent<SpriteSetting>().path;

        StartCoroutine(Init());
	}

    private IEnumerator Init()
    {
        while (!DM.isLoadedAll)
            yield return new WaitForSeconds(0.1f);

        title = DM.tableAchievement[key][1];
        explain = DM.tableAchievement[key][2];
        type = int.Parse(DM.tableAchievement[key][3]);
        // Until this is set, OnTouch only resets the tint and returns.
        isUpdate = true;
    }

    // 長押しされているとき
    private void OnLongTouch()
    {
            GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
    }

    // 長押し終了
    private void OnLongTouchEnd()
    {
            GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
    }

    private void OnTouch()
    {
        OnLongTouchEnd();

        if (!isUpdate)
            return;
        // For story0 and story1, the fourth popup element is "ok" instead of "achievement". That
        // value is the only difference between the two branches.
        if (key != "story0" && key != "story1")
        {
            string[] mes = new string[4]{"" + title, "" + explain, "", "achievement"};
            PopupInit.Instance.OnPopupUpdate(mes, iconPath, gameObject, 0);
        }
        else
        {
            string[] mes = new string[4] { "" + title, "" + explain, "", "ok" };
            PopupInit.Instance.OnPopupUpdate(mes, iconPath, gameObject, 0);
        }

    }

    private void OnBuy()
    {
        if (type == 4)
        {
            // For type 4 entries, column 4 of the table holds the story scene number to open.
            StoryManager.Instance.ChangeStoryScene(int.Parse(DM.tableAchievement[key][4]));
            PopupInit.Instance.OnClose();
            SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
        }
        else
        {
            SylaRiaFramework.App.isPostBoost = true;
            string text = SMonoBehaviour<DataManager>.Instance.Rep(SylaRiaFramework.Server.GetBind("share_text"));
            string url = SylaRiaFramework.Server.GetBind("share_url");

            // Any other share type shares nothing, but the sound below still plays.
            if (PopupInit.Instance.shareType == "screenshot")
            {
                Intent.Share(text, url, Application.persistentDataPath + "/Img/src.png", SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/src.png");
            }
            else if (PopupInit.Instance.shareType == "server")
            {
                Intent.Share(text, url, Application.persistentDataPath + "/title.png", SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/title.png");
            }
            else if (PopupInit.Instance.shareType == "achievement")
            {
                // Tries a larger variant first, so "name.png" becomes "nameL.png". If no sprite
                // loads for that name, the popup's original path is shared instead.
                string p = PopupInit.Instance.path.Replace(".png", "L.png");
                Debug.Log(p);
                Sprite spr = SylaRiaFramework.Util.GetSprite(p, SylaRiaFramework.Util.center);
                if (spr != null)
                {
                    Intent.Share(text, url, Application.persistentDataPath + "/Img/" + p, SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + p);
                }
                else
                {
                    Intent.Share(text, url, Application.persistentDataPath + "/Img/" + PopupInit.Instance.path, SylaRiaFramework.Server.GetBind("facebook_url"), "line://msg/image/" + Application.persistentDataPath + "/Img/" + PopupInit.Instance.path);
                }
                
            }

            SM.PlaySE((int)SoundManager.TypeSE.BuyAutoProd);
        }

    }
}
