/*
 * Sets up a background camera that renders behind the main one at BottomZ, then removes this
 * component.
 */
using UnityEngine;

public class SubCameraSetting : MonoBehaviour
{
	void Start ()
	{
		Camera cam = GetComponent<Camera> ();
		
		cam.depth = -1.0f;
		cam.backgroundColor = new Color (0f, 0f, 0f);
		transform.position = new Vector3 (0f, 0f, Global.BottomZ);

		Destroy (this);
	}
}
