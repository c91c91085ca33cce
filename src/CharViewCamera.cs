/*
 * Free-look debug camera. The scroll wheel moves it along its local forward axis. The movement
 * axes pan it while "Switch Leader" is held, and they yaw it around world up and pitch it around
 * its local right while "Lock Target" is held.
 */
using UnityEngine;

public class CharViewCamera : MonoBehaviour
{
	public float	translationSpeed	= 0.05f;
	public float	rotationSpeed		= 0.3f;
	
	void Update ()
	{
		Vector3 movement = Vector3.zero;
		movement.z = Input.GetAxisRaw("Mouse ScrollWheel");

		float horizontal = Input.GetAxisRaw("Horizontal");
		float vertical = Input.GetAxisRaw("Vertical");

		if (Input.GetButton("Switch Leader")) {
			movement.x = -horizontal * translationSpeed;
			movement.y = -vertical * translationSpeed;
		}
		
		transform.Translate(movement, Space.Self);
		
		if (Input.GetButton("Lock Target")) {
			transform.Rotate(Vector3.up, horizontal * rotationSpeed, Space.World);
			transform.Rotate(Vector3.right, -vertical * rotationSpeed, Space.Self);
		}
	}
}
