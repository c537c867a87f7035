/*
 * Handles Facebook and Twitter share results by status string; only "OK" asks the server whether
 * another share is allowed. Twenty chips are granted, then saved to the server, only when the
 * server allows it and App.isPostBoost is set; each branch clears the flag.
 */
using UnityEngine;

using SylaRiaFramework;

public class SNSManager : SMonoBehaviour<SNSManager> {
	private int max_share_cnt;
	private int cnt;

	private void Awake() {
		// Survives scene loads, so the cached singleton stays valid after a scene change.
		DontDestroyOnLoad(this.gameObject);
	}
	public void OnPostFacebook(string status)
	{
		if ( status == "OK")
		{
			Debug.Log ("OnPostFacebook OK");
			// The reward waits on the server's share-limit answer, passed in as resLimitCallShare.
			StartCoroutine(ServerManager.Instance.limitCallShare(delegate(bool resLimitCallShare) {
				if( resLimitCallShare )
				{
					Debug.Log ("OnPostFacebook OK boost:" + App.isPostBoost);
					if(App.isPostBoost)
					{
						User.chip += 20;
						StartCoroutine(ServerManager.Instance.LocalToServer(true));
					}
				}
				// Cleared even when the limit check fails, so one boost pays at most once.
				App.isPostBoost = false;
			}));
		}
		else if (status == "Cancel")
		{
			Debug.Log ("OnPostFacebook Cancel");
			App.isPostBoost = false;
		}
		else
		{
			Debug.Log ("OnPostFacebook NotFound");
			App.isPostBoost = false;
		}
	}

	public void OnPostTwitter(string status)
	{
		if ( status == "OK")
		{
			Debug.Log ("OnPostTwitter OK");
			StartCoroutine(ServerManager.Instance.limitCallShare(delegate(bool resLimitCallShare) {
				if( resLimitCallShare )
				{
					Debug.Log ("OnPostTwitter OK boost:" + App.isPostBoost);
					if(App.isPostBoost)
					{
						User.chip += 20;
						StartCoroutine(ServerManager.Instance.LocalToServer(true));
					}
				}
				App.isPostBoost = false;
			}));
		}
		else if (status == "Cancel")
		{
			Debug.Log ("OnPostTwitter Cancel");
			App.isPostBoost = false;
		}
		else
		{
			Debug.Log ("OnPostTwitter NotFound");
			App.isPostBoost = false;
		}
	}
	
}
