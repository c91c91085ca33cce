/*
 * Applies one color property to this renderer's material at start.
 */
using UnityEngine;

public class MaterialColorChanger : MonoBehaviour {

	public string colorName = "_Color";
	public Color colorValue = Color.white;

	void Start () {
		renderer.material.SetColor (colorName, colorValue);
		// Removing itself means later changes to the fields have no effect.
		Destroy(this);
	}
}
