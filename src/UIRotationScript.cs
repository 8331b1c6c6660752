/*
 * Spins the object about the z axis at speed degrees per second.
 */
using UnityEngine;

public class UIRotationScript : MonoBehaviour {

	public float speed = 10.0F;

	void Update() {
		transform.Rotate(-Vector3.forward* Time.deltaTime * speed);
	}
}
