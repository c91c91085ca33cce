/*
 * Loads nextLevel asynchronously and animates a "LOADING" label until loading ends.
 */
using UnityEngine;
using System.Collections;

public class LoadLevel : MonoBehaviour {

	public string nextLevel = string.Empty;

	private IEnumerator Start()
	{
		Application.LoadLevelAsync(nextLevel);

		while (Application.isLoadingLevel) {
			// One more dot per second, cycling 0–3; Time.time 6.5 gives 2 dots.
			int numDot = Mathf.FloorToInt(Time.time) % 4;
			guiText.text = "LOADING" + new string('.', numDot);
			yield return null;
		}
	}

}
