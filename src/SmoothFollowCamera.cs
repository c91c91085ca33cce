/*
 * Camera that eases toward a target plus an offset using real time, so it keeps moving while the
 * time scale is zero. The offset comes from the starting placement and can be resized by distance
 * within limits. In bird view it is swapped for a fixed overhead offset, and the earlier offset
 * comes back on exit.
 */
using UnityEngine;

public class SmoothFollowCamera : MonoBehaviour
{
	public float	speed		= 5.0f;
	public float	minDistance	= 3.0f;
	public float	maxDistance	= 30.0f;
	
	public Vector3	birdViewPosition = Vector3.up * 100.0f;
	public Vector3	birdViewTarget = Vector3.zero;
	
	bool			birdView = false;
	Vector3			target = Vector3.zero;
	Vector3			offset;
	
	Vector3			looseTarget = Vector3.zero;
	Vector3			lastOffset;

	float			lastRealtime;
	
	public bool isBirdViewMode {
		get {
			return birdView;
		}
		set {
			if (birdView == value) {
				return;
			}
			birdView = value;
			if (value) {
				lastOffset = offset;
				target = Vector3.zero;
				offset = birdViewPosition;
			} else {
				offset = lastOffset;
			}
		}
	}

	public float distance {
		get {
			return offset.magnitude;
		}
		set {
			if (isBirdViewMode) {
				return;
			}
			
			value = Mathf.Clamp(value, minDistance, maxDistance);
			offset = offset.normalized * value;
		}
	}
	
	public void SetTarget(Vector3 position)
	{
		target = position;
	}

	void Awake()
	{
		offset = transform.position - target;
		lastRealtime = Time.realtimeSinceStartup;
	}
	
	void LateUpdate()
	{
		Vector3 idealPosition		= target + offset;
		// This is the fraction of the remaining gap covered this frame: at speed 5 and 0.02 s it
		// is 0.1, so the camera moves a tenth of the way.
		float interp = speed * (Time.realtimeSinceStartup - lastRealtime);
		lastRealtime = Time.realtimeSinceStartup;

		if (transform.position != idealPosition) {
			Vector3 interpPos = idealPosition - transform.position;
			Vector3 interpOfs = interpPos * interp;
			float dist = interpPos.magnitude;

			// 少しでも近づける
			if (dist > interpOfs.magnitude) {
				transform.position = transform.position + interpOfs;
			} else {
				transform.position = idealPosition;
			}
		}
		
		looseTarget = Vector3.Lerp(looseTarget, target, Mathf.Min(interp, 1.0f));
		
		var lookVector = looseTarget - transform.position;
		// Zeroing x keeps the view direction in the world y-z plane, so only pitch follows the
		// target.
		lookVector.x = 0;

		transform.rotation = Quaternion.LookRotation(lookVector);
	}
}
