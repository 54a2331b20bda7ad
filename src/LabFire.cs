/*
 * Sets the velocity of the referenced bullet's Rigidbody to vel once, on Awake.
 */
using UnityEngine;

public class LabFire : MonoBehaviour {

	void Awake () {
		var rb = bullet.GetComponent<Rigidbody>();
		rb.velocity = vel;
	}

	public GameObject bullet;                // bullet prefabrication
	public Vector3 vel;                     // bullet velocity
}
