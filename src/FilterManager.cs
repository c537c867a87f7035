/*
 * Switches the filter, indicator and fade objects that the Start scene gives it, and Awake keeps
 * the manager across scene loads. ShowFilter centers the filter on the main camera at depth z.
 * ShowIndicator can hide itself later through Invoke. ShowFadeIn blends the fade sprite's color
 * over time, then hides it.
 */
using UnityEngine;
using System.Collections;

// Screen-wide filter that catches taps, the wait indicator and the fade at scene start.
public class FilterManager : SMonoBehaviour<FilterManager>
{
	public GameObject filter;
	public GameObject indicator;
	public GameObject fade;

	void Awake ()
	{
		DontDestroyOnLoad (gameObject);
	}

	public void ShowFilter (float z)
	{
		Vector3 pos = Camera.main.transform.position;
		filter.transform.position = new Vector3 (pos.x, pos.y, z);
		filter.SetActive (true);
	}

	public void HideFilter ()
	{
		filter.SetActive (false);
	}

	public void ShowIndicator (float time = 0)
	{
		indicator.SetActive (true);
		if (time > 0) {
			Invoke ("HideIndicator", time);
		}
	}

	public void HideIndicator ()
	{
		indicator.SetActive (false);
	}

	public void ShowFadeIn (Color from, Color to, float time)
	{
		StartCoroutine (FadeIn (from, to, time));
	}

	IEnumerator FadeIn (Color from, Color to, float time)
	{
		fade.SetActive (true);
		SpriteRenderer sr = fade.GetComponent<SpriteRenderer> ();
		float t = 0f;
		// k is 0 on the first frame, so the from color shows first. A time of 0 or less skips the
		// loop and jumps straight to the to color.
		while (t < time) {
			float k = t / time;
			sr.color = new Color (from.r + (to.r - from.r) * k, from.g + (to.g - from.g) * k,
				from.b + (to.b - from.b) * k, from.a + (to.a - from.a) * k);
			yield return null;
			t += Time.deltaTime;
		}
		sr.color = to;
		fade.SetActive (false);
	}
}
