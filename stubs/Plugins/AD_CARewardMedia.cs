// Stand-in for the CA Reward media SDK wrapper (AD_CARewardMedia): opens the offer wall. Here it prints the request.
using UnityEngine;

public class AD_CARewardMedia
{
	public static readonly AD_CARewardMedia Instance = new AD_CARewardMedia ();

	public void OpenWall ()
	{
		Debug.Log ("[CAReward] OpenWall");
	}
}
