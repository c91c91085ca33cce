/*
 * Swings the object a quarter turn about x and back forever, after a short delay.
 */
using UnityEngine;

public class RotateSample : MonoBehaviour
{
	void Start ()
	{
		iTween.RotateBy(gameObject, iTween.Hash("x", .25,  "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
	}
}
