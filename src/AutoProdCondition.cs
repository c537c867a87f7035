/*
 * Decides whether a locked producer (status 2) becomes unlockable (status 1) once every listed key
 * has reached its required count, and writes the result back to DataManager.
 */
using UnityEngine;
using System.Collections;

public class AutoProdCondition : SMonoBehaviour<AutoProdCondition> {

    DataManager DM;
    bool isUpdate;

    #region Init

    // Use this for initialization
    void Start()
    {
        DM = DataManager.Instance;
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return StartCoroutine(DM.Inited());
        isUpdate = true;
    }

    #endregion

    public int OnOpenCondition(string key, int status, string[] keys, int[] nums)
    {
        if (!isUpdate)
        {
            // Returns the status unchanged and writes nothing until DataManager is ready.
            return status;
        }

        if (status == 0)
        {
            return 0;
        }
        else if (status == 2)
        {
            int i = 0, j = 0;

            foreach (string openKey in keys)
            {
                if (openKey == string.Empty)
                {
                    // An empty key ends the list; if the first key is empty, i stays 0 and the
                    // producer stays locked.
                    break;
                }
                if (DM.autoprodNum[openKey] >= nums[i])
                {
                    j++;
                }
                i++;
            }

            // All listed keys must be met. For example, keys AutoProd0 and AutoProd1 needing 5 and
            // 2, with 6 and 1 owned, give j=1 and i=2, so the status stays 2.
            if (i == j && i != 0)
            {
                status = 1;
            }
        }

        DM.autoprodStatus[key] = status;
        return status;
    }
}
