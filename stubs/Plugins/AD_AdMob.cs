// Stand-in for the AdMob ad SDK wrapper (AD_AdMob): requests an interstitial ad. Here it prints the request.
using UnityEngine;

public class AD_AdMob
{
	public static readonly AD_AdMob ins = new AD_AdMob ();

	public void RequestInterStitial ()
	{
		Debug.Log ("[AdMob] RequestInterStitial");
	}
}
