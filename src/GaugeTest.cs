/*
 * Debug slider that sets the attached UIProgressBar value between 0 and 1.
 */
using UnityEngine;

public class GaugeTest : MonoBehaviour
{
	void OnGUI()
	{
		var gauge = GetComponent<UIProgressBar>();
		
		gauge.Value = GUILayout.HorizontalSlider(gauge.Value, 0, 1, GUILayout.Width(128));
	}
}
