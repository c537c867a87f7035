using UnityEngine;

// Places the object every frame from pixel coordinates measured from the top left of the screen.
public class CommonSetting : MonoBehaviour
{
	public float x;
	public float y;
	public float z;
	public float minTime;

	void Update ()
	{
		transform.position = new Vector3 (Global.BaseTopLeftX + x / Global.PixelToUnits, Global.BaseTopLeftY - y / Global.PixelToUnits, z);
	}
}
