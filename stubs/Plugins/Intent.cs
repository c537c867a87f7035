// Stand-in for the native share plugin (Intent): opens the OS share sheet or posts to Twitter/Facebook.
// Here it prints what is shared; the posts answer the SNSManager object as the plugin does.
using System.IO;
using UnityEngine;

public static class Intent
{
	public static void Share (string text, string url, string image, string facebookUrl, string lineUrl)
	{
		Debug.Log ("[Share] " + text + " " + url + " image: " + image + " facebook: " + facebookUrl + " line: " + lineUrl);
	}

	public static void OnPostToTwitter (string text, string url, string image)
	{
		Debug.Log ("[Twitter] " + text + " " + url + " image: " + image);
		GameObject.Find ("SNSManager").SendMessage ("OnPostTwitter", File.Exists (image) ? "OK" : "NotFound");
	}

	public static void OnPostToFacebook (string text, string url, string image)
	{
		Debug.Log ("[Facebook] " + text + " " + url + " image: " + image);
		GameObject.Find ("SNSManager").SendMessage ("OnPostFacebook", File.Exists (image) ? "OK" : "NotFound");
	}
}
