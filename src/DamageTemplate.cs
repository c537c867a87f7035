/*
 * Shows a floating text label that drifts upward and fades out over about 100 frames, then
 * destroys itself; it is also destroyed at once whenever the purchase or status scene is current.
 */
using UnityEngine;
using SylaRiaFramework;

public class DamageTemplate : MonoBehaviour
{
	public TextMesh tm;
	float x, y, z;
	float a, t;
	Color col;
	public GameObject obj;

	void Init (ref TextData data)
	{
		x = data.pos.x;
		y = data.pos.y;
		// Init copies the position into fields because Update rebuilds the transform from x, y and
		// z every frame; the 5-second Destroy is a backstop.
		z = data.pos.z - 2;
		a = 1.0f;
		t = 1.0f;

		tm = GetComponent<TextMesh> ();
		tm.text = data.mes;
		Destroy (gameObject, 5);

		col = data.color;
		tm.color = col;
	}

	void OnEnable ()
	{
		renderer.enabled = true;
	}

	void Update ()
	{
		y += 0.01f;
		a -= 0.01f;
		if (a <= 0) {
			Destroy (gameObject);
		}
		if (SceneCreator.Instance.nowScene.name == "PurchaseScene") {
			Destroy (gameObject);
		}
		if (SceneCreator.Instance.nowScene.name == "StatusScene") {
			Destroy (gameObject);
		}
		tm.color = new Color (col.r, col.g, col.b, a);
		transform.position = new Vector3 (x, y, z);
	}
}
