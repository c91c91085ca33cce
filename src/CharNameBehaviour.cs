/*
 * Keeps a GUIText label showing the parent object's name over the parent on screen, clamped inside
 * fixed viewport margins.
 */
using UnityEngine;

public class CharNameBehaviour : MonoBehaviour
{
	void Start ()
	{
		guiText.text = transform.parent.gameObject.name;
	}
	
	static Vector2 minRange = new Vector2(0.05f, 0.1f);
	static Vector2 maxRange = new Vector2(0.95f, 0.88f);
	
	void LateUpdate ()
	{
		Vector3 pos = Camera.main.WorldToViewportPoint(transform.parent.transform.position);
		
		pos.x = Mathf.Clamp(pos.x, minRange.x, maxRange.x);
		pos.y = Mathf.Clamp(pos.y, minRange.y, maxRange.y);
		
		pos.z = 0;
		
		transform.position = pos;
		
	}
}
