/*
 * Drives the main orthographic camera, which scrolls only vertically. It sizes the view so
 * BaseScreenHeight pixels fill the screen. OnSlide adds a swipe impulse that Update applies,
 * halves each frame and clamps to limits given in pixels.
 */
using UnityEngine;
using SylaRiaFramework;

public class MainCameraSetting : SMonoBehaviour<MainCameraSetting>
{
	public float limitTopY;
	public float limitBottomY = -900f;
	float slideResist;
	Vector3 pos;
	float accel;
	float vector;
	float ddy;
	float ay;

	void Start ()
	{
		DontDestroyOnLoad (gameObject);
		Camera cam = GetComponent<Camera> ();
		cam.orthographicSize = Global.BaseScreenHeight / Global.PixelToUnits / 2f;
		// If PixelToUnits were 100, slideResist would be 1000, and a 20-pixel swipe would change
		// ay by -0.4.
		slideResist = Global.PixelToUnits * Global.PixelToUnits / 10f;
		cam.depth = 0;
		cam.backgroundColor = new Color (0f, 0f, 0f);
		transform.position = new Vector3 (0f, 0f, Global.TopZ);
		pos = transform.position;
	}

	void Update ()
	{
		if (Application.loadedLevelName != "Main") {
			return;   
		}
		
		ddy += ay;
		// Halving gives a decaying glide. An impulse of 8 moves the camera 8, then 4, then 2 and
		// so on, about 16 in total.
		ay /= 2f;
		// Both branches move the camera by all of ddy, so ddy returns to 0 every frame.
		if (ddy < 0) {
			var ry = ddy;
			pos.y += ry;
			ddy -= ry;
		} else if (ddy > 0) {
			var ry = ddy;
			pos.y += ry;
			ddy -= ry;
		}
		if (pos.y > limitTopY / Global.PixelToUnits) {
			pos.y = limitTopY / Global.PixelToUnits;
			ay = 0;
		} else if (pos.y < limitBottomY / Global.PixelToUnits) {
			pos.y = limitBottomY / Global.PixelToUnits;
			ay = 0;
		}
		transform.position = pos;
	}

	public void OnSlide (float dy)
	{
		pos = transform.position;
		// Squaring keeps the sign while making fast swipes stronger. A swipe up moves the camera
		// down.
		ay -= dy * Mathf.Abs (dy) / slideResist;
	}

	public void ChangeLimitBottom (float y, float nowPos = 0f)
	{
		limitBottomY = y;
		pos.y = nowPos;
		vector = 0f;
		accel = 0f;
		ddy = 0f;
		ay = 0f;
	}
}
