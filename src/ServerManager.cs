/*
 * Awake keeps the object across scene loads and starts FirstAccess. FirstAccess fetches the time
 * and then the chip count, one after the other, before setting isServerInited. Other coroutines
 * can yield Inited to wait for that point.
 */
using UnityEngine;
using System.Collections;
using SylaRiaFramework;

// Talks to the game server: time, chip count and the share limit.
public class ServerManager : SMonoBehaviour<ServerManager>
{
	public bool isShowError;
	public string time = string.Empty;
	public bool isServerInited;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
		StartCoroutine (FirstAccess ());
	}

	IEnumerator FirstAccess ()
	{
		yield return StartCoroutine (GetNowTime ());
		yield return StartCoroutine (ServerToLocal ());
		// isServerInited is set even when either request failed, so Inited ends without a server
		// reply.
		isServerInited = true;
	}

	public IEnumerator Inited ()
	{
		while (!isServerInited) {
			yield return null;
		}
	}

	public IEnumerator GetNowTime ()
	{
		WWW www = new WWW (Global.SERVER_PATH + "/time.php");
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			time = www.text;
		} else {
			// A failed request clears time rather than keeping an older value.
			time = string.Empty;
		}
	}

	public IEnumerator ServerToLocal ()
	{
		WWW www = new WWW (Global.SERVER_PATH + "/chip.php");
		yield return www;
		if (string.IsNullOrEmpty (www.error)) {
			// On error, User.chip keeps its local value.
			User.chip = int.Parse (www.text);
		}
	}

	public IEnumerator LocalToServer (bool flag = false)
	{
		if (flag) {
			FilterManager.Instance.ShowIndicator ();
		}
		// Pushes the local User.chip as a query value; the reply is not read.
		WWW www = new WWW (Global.SERVER_PATH + "/chip.php?chip=" + User.chip);
		yield return www;
		if (flag) {
			FilterManager.Instance.HideIndicator ();
		}
	}

	public IEnumerator limitCallShare (System.Action<bool> callback)
	{
		WWW www = new WWW (Global.SERVER_PATH + "/share.php");
		yield return www;
		// The callback gets true only when the request succeeded and the trimmed reply is exactly
		// 1.
		callback (string.IsNullOrEmpty (www.error) && www.text.Trim () == "1");
	}
}
