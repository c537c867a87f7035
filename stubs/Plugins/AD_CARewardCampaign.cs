// Stand-in for the CA Reward campaign SDK wrapper (AD_CARewardCampaign): reports a reward action. Here it prints it.
using UnityEngine;

public class AD_CARewardCampaign
{
	public static readonly AD_CARewardCampaign ins = new AD_CARewardCampaign ();

	public void NotifyPid (string pid, string cpi)
	{
		Debug.Log ("[CAReward] NotifyPid pid: " + pid + " cpi: " + cpi);
	}
}
