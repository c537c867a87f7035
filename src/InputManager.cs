/*
 * Turns mouse or touch input into messages sent to scene objects. Each frame, Escape rebuilds
 * ProdScene. A 2D raycast at the touch point picks the target. Dragging on the object named
 * targetName sends vertical drag to the story or camera OnSlide. Holding any other object sends
 * OnLongTouch, and releasing it after its CommonSetting.minTime sends OnTouch. A 3D raycast
 * separately sends OnTouch3D. The 2D hit, ray and target fields are shared state between these
 * methods.
 */
using UnityEngine;
using SylaRiaFramework;

public class InputManager : SMonoBehaviour<InputManager>
{
	public bool isLockEscape;

	Ray ray;
	RaycastHit2D hit;
	
	Ray ray3D;
	RaycastHit hit3D;
	
	bool isTouching;
	Vector3 startPos;
	public Vector3 deltaDir;
	float dtime;

	public GameObject oldObject;
	public GameObject targetingObject;
	public string targetName = "WhiteBoard";
	float minTime;
	public float pushTimer;

	void Update ()
	{
		Close ();
		SlideObject ();
		Touch3DObject ();
	}

	public void Close ()
	{
		if (Global.isIPhone) {
			return;
		}
		// isLockEscape makes a held Escape key fire only once until it is released.
		if (Input.GetKey (KeyCode.Escape) && !isLockEscape) {
			SMonoBehaviour<SceneCreator>.Instance.CreateDirectories ("ProdScene", 1);
			isLockEscape = true;

		} else if (!Input.GetKey (KeyCode.Escape)) {
			isLockEscape = false;
		}
	}

	public bool TouchBegan (int finger = 0)
	{
		// The editor uses mouse button 0. Platforms that are neither the editor nor mobile always
		// get false, and so does a finger index without an active touch.
		if (Global.isEditor) {
			return Input.GetMouseButtonDown (0);
		} else {
			if (Global.isAndroid || Global.isIPhone) {
				if (Input.touchCount > finger) {
					return Input.GetTouch (finger).phase == TouchPhase.Began;
				}
			}
		}
		
		return false;
	}

	public bool TouchEnded (int finger = 0)
	{
		if (Global.isEditor) {
			return Input.GetMouseButtonUp (0);
		} else {
			if (Global.isAndroid || Global.isIPhone) {
				if (Input.touchCount > finger) {
					return Input.GetTouch (finger).phase == TouchPhase.Ended;
				}
			}
		}
		
		return false;
	}

	public Vector3 TouchPosition (int finger = 0)
	{
		if (Global.isEditor) {
			return Input.mousePosition;
		} else {
			if (Global.isAndroid || Global.isIPhone) {
				if (Input.touchCount > finger) {
					return Input.GetTouch (finger).position;
				}
			}
		}
		return Vector3.zero;
	}

	public bool TouchObject ()
	{
		if (!TouchBegan ())
			return false;
		
		GetHitObject ();

		if (hit.collider != null) {
			GameObject obj = hit.collider.gameObject;
			if (obj != null) {
				obj.SendMessage ("OnTouch", SendMessageOptions.DontRequireReceiver);
				return true;
			}
		}
		return false;
	}
	
	public void GetHitObject ()
	{
		ray = Camera.main.ScreenPointToRay (TouchPosition ());
		hit = Physics2D.Raycast (ray.origin, ray.direction);
	}

	public bool GetHit3DObject ()
	{
		ray3D = Camera.main.ScreenPointToRay (TouchPosition ());
		return Physics.Raycast (ray3D, out hit3D);
	}

	public void Touch3DObject ()
	{
		if (!TouchBegan ())
			return;

		if (GetHit3DObject ()) {
			GameObject obj = hit3D.collider.gameObject;
			if (obj != null) {
				obj.SendMessage ("OnTouch3D", SendMessageOptions.DontRequireReceiver);
				return;
			}
		}
	}

	/// <summary>
	/// Casts again with a minimum depth just past the current hit's z to find the object behind it.
	/// If nothing is found, the previous hit is restored. The default n of 2 gives one extra probe.
	/// </summary>
	public void FoundBackTouchObject (int n = 2)
	{
		float floor = -100;
		if (hit.collider == null) {
			return;
		}
		RaycastHit2D backup = hit;
		for (int i = 2; i <= n; i++) {
			floor = hit.collider.transform.position.z + 1;
			hit = Physics2D.Raycast (ray.origin, ray.direction, float.PositiveInfinity, -5, floor,
				float.PositiveInfinity);
			if (hit.collider == null) {
				hit = backup;
				break;
			}
			Debug.Log (string.Empty + i + "番目は" + hit.collider.gameObject.name + ":" + floor);
		}
	}

	public void CheckSlideAtTouch ()
	{
		isTouching = true;
		dtime = 0f;
		if (hit.collider == null) {
			isTouching = false;
			return;
		}
		// Touching targetName allows sliding. Any other hit object becomes the long-press target,
		// and its minTime is taken from CommonSetting, or 0 if it has none.
		if (hit.collider.gameObject.name != targetName) {
			isTouching = false;
		
			oldObject = hit.collider.gameObject;
			targetingObject = hit.collider.gameObject;
			minTime = targetingObject.GetComponent<CommonSetting> () == null ? 0 : targetingObject.GetComponent<CommonSetting> ().minTime;
			pushTimer = 0;
		}
	}

	public void SlideObject (int finger = 0)
	{
		if (TouchBegan ()) {
			GetHitObject ();
			CheckSlideAtTouch ();
		}
		if (isTouching) {
			// Resetting dtime after each slide makes the next frame record startPos again. A delta
			// is therefore sent every second frame and covers a single frame of movement.
			if (dtime == 0f) {
				dtime += Time.deltaTime;
				startPos = TouchPosition ();
			} else {
				deltaDir = TouchPosition () - startPos;
				float divY = deltaDir.y;

				if (hit.collider != null) {
					GameObject touchedObject = hit.collider.gameObject;
					if (touchedObject != null) {
						if (Application.loadedLevelName == "Story") {
							StoryManager.Instance.OnSlide (divY); 
							dtime = 0f;
						} else if (Application.loadedLevelName == "Main" && GameObject.Find ("BoostPopup") == null 
							&& GameObject.Find ("CommonScene/Popup/PopupManager/Popup") == null) {
							MainCameraSetting.Instance.OnSlide (divY);
							dtime = 0f;
						}
					}
				}
			}
		}
		// A negative minTime turns off long-press handling for that object.
		if (targetingObject != null && minTime >= 0) {
			targetingObject.SendMessage ("OnLongTouch", SendMessageOptions.DontRequireReceiver);
			pushTimer += Time.deltaTime;
		
			GetHitObject ();
			if (hit.collider != null) {
				targetingObject = hit.collider.gameObject;
				// When the finger moves onto a different object, the old target gets
				// OnLongTouchEnd. Then the object behind the hit is probed and becomes the new
				// target.
				if (targetingObject != oldObject) {
					pushTimer = 0;
					oldObject.SendMessage ("OnLongTouchEnd", SendMessageOptions.DontRequireReceiver);
					targetingObject = null;
					FoundBackTouchObject ();
					CheckSlideAtTouch ();
				}
		
				if (pushTimer > minTime) {
					if (TouchEnded ()) {
						isTouching = false;
					
						targetingObject.SendMessage ("OnTouch", SendMessageOptions.DontRequireReceiver);
						targetingObject = null;
						oldObject = null;
						pushTimer = 0;
					}
				} else {
					oldObject.SendMessage ("OnLongTouchEnd", SendMessageOptions.DontRequireReceiver); 
				}

			} else {
				oldObject.SendMessage ("OnLongTouchEnd", SendMessageOptions.DontRequireReceiver);
			}
		}


		// Any release clears all touch state, even if no OnTouch was sent.
		if (TouchEnded ()) {
			isTouching = false;
			targetingObject = null;
			oldObject = null;
			pushTimer = 0;
		}
	}
}
