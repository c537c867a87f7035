/*
 * Destroys its own GameObject as soon as Start runs.
 */
using UnityEngine;

public class PurchaseAdController : MonoBehaviour
{

	void Start ()
    {
        Destroy(this.gameObject);
	}
}
