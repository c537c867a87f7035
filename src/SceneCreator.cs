/*
 * Builds scene object trees from a text list of resource paths: each folder becomes an empty
 * GameObject and each listed prefab is instantiated beneath it. A shared CommonScene root is built
 * once; after that, each switch either builds the requested scene or reactivates a cached one. The
 * previous scene is then kept, cached or destroyed, depending on mode. Every call also counts
 * toward an interstitial ad request.
 */
using UnityEngine;
using System.Collections.Generic;

using System.IO;

public class SceneCreator : SMonoBehaviour<SceneCreator>
{
    public GameObject nowScene;
    public TextAsset dirList;

    private FilterManager FM;

    public enum Move
    {
        LeftMove = 1,
    }

    /// <summary>
    /// Deactivated scene roots keyed by object name, reused by later switches to the same scene.
    /// </summary>
    private Dictionary<string, GameObject> cache = new Dictionary<string, GameObject>();

    public void CreateDirectories(string scene, int mode = 0)
    {
        Resources.UnloadUnusedAssets();

		int limit = 1;
        Global.interstitial_cnt++;
        // TryParse writes 0 to limit when the binding does not parse, so in that case every call
        // reaches the threshold.
        int.TryParse(SylaRiaFramework.Server.GetBind("interstitial_cnt"), out limit);

        if(Global.interstitial_cnt >= limit)
        {
            Global.interstitial_cnt = 0;
            AD_AdMob.ins.RequestInterStitial();
        }

        FM = FilterManager.Instance;
        FM.ShowIndicator();

        // The counter above has already advanced even when the requested scene is current and the
        // method returns here.
        if (nowScene == null) { }
        else if (nowScene.name == scene) { FM.HideIndicator(); return; }

        if (dirList == null)
        {
            dirList = Resources.Load("DataFile/HierarchyList") as TextAsset;
        }

        GameObject tmpDirectories;

        //共有リソースの生成
        if (GameObject.Find("CommonScene") == null)
        {
            tmpDirectories = new GameObject();
            tmpDirectories.name = "CommonScene";
            // The shared tree is built only while no object named CommonScene exists.
            CreateDirectories_("CommonScene", tmpDirectories, dirList.text.Split("\n"[0]));
        }

        GameObject beforeObj = nowScene;

        //キャッシュがなかったらパスからプレハブを作成、
        //あったらキャッシュから
        if (!cache.ContainsKey(scene))
        {
            tmpDirectories = new GameObject();
            tmpDirectories.name = scene;
            CreateDirectories_(scene, tmpDirectories, dirList.text.Split("\n"[0]));
            nowScene = tmpDirectories;
        }
        else
        {
            cache[scene].SetActive(true);
            nowScene = cache[scene];
        }

        // Mode 0 leaves the previous scene active alongside the new one, mode 1 hides and caches
        // it, and mode 2 destroys it.
        if (mode == 0) { }
        else if (mode == 2)
        {     //キャッシュせずに削除するケース（完全削除）
            cache.Remove(beforeObj.name);
            Destroy(beforeObj);
        }
        else if (mode == 1)
        {  //キャッシュへ
            // Mode 1 needs a previous scene; the first cached object per name is kept.
            if (!cache.ContainsKey(beforeObj.name))
            {
                cache.Add(beforeObj.name, beforeObj);
            }
            beforeObj.SetActive(false);
        }

        FM.HideIndicator();
    }

    /// <summary>
    /// For dir "Title" with lines "Title/Canvas.prefab", "Title/UI" and "Title/UI/Button.prefab":
    /// Canvas is instantiated, UI becomes an empty object, and the recursion into UI loads
    /// Title/UI/Button.
    /// </summary>
    void CreateDirectories_(string dir, GameObject parent, string[] fileList, string relativePath = "")
    {
        if (relativePath == string.Empty) { relativePath = dir; }

        List<string> folderList = new List<string>();
        List<string> tmpFileList = new List<string>();
        foreach (string file in fileList)
        {
            if (file.IndexOf(dir + "/") == -1) { continue; }    //一つ上の階層でディレクトリ全体を検索

            // Replace removes every occurrence of dir + "/", not just the leading one.
            string newDir = file.Replace(dir + "/", string.Empty);      //Directoryより低い階層でのパスを取得

            tmpFileList.Add(newDir);
            // Deeper entries are kept only in tmpFileList, for the recursive call.
            if (newDir.IndexOf("/") != -1) { continue; }
            if (newDir.IndexOf("DataFile") != -1) { continue; }   //下のエントリディレクトリに再帰する下位層にDataFileはいらない！


            folderList.Add(newDir);
        }


        foreach (string floder in folderList)
        {
            if (floder.IndexOf("/") == -1 && floder.IndexOf(".prefab") >= 0)
            {
                string newPath = relativePath + "/" + floder.Replace(".prefab", string.Empty);

                GameObject res = Resources.Load(newPath) as GameObject;

                // Prefabs saved inactive are not instantiated.
                if (res.activeSelf == false) { continue; }      //Resourcesフォルダにある場所をパスにしてオブジェクトを検索する
                GameObject add = Instantiate(res) as GameObject;
                add.transform.parent = parent.transform;
                add.name = Path.GetFileNameWithoutExtension(newPath);

            }
            else
            {
                GameObject newObj = new GameObject();
                newObj.transform.parent = parent.transform;
                newObj.name = floder;
                CreateDirectories_(floder, newObj, tmpFileList.ToArray(), relativePath + "/" + floder);
            }
        }
    }
}
