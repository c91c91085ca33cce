/*
 * Spins the object about the world up axis, scaled by speed and frame time.
 */
using UnityEngine;

public class RotationBehaviour : MonoBehaviour {
    public float speed = 0.1f;

    void Update() {
        transform.RotateAround(Vector3.up, Time.deltaTime * speed);
	}
}
