using UnityEngine;

public class EnergyBar : MonoBehaviour
{
    DataManager DM;
    public GameObject energy;
    // Use this for initialization
    void Start ()
    {
        DM = DataManager.Instance;
        if (!Global.isTwoParamater)
        {
            this.gameObject.SetActive(false);
        }
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (!DM.isLoadedAll)
            return;

        float par = DM.energy / 100f;
        energy.transform.localScale = new Vector3(par, 1, 1);

    }
}
