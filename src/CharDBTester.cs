/*
 * Debug GUI for spawning and previewing characters from a CharDB. The top row destroys every
 * PlayerChar or cross-fades them all into a named clip. A scroll list shows one button per data
 * entry and status index, and each button instantiates that variant at a fixed position and
 * rotation.
 */
using UnityEngine;

public class CharDBTester : MonoBehaviour
{
	public	CharDB	database;

	static void AnimationButton(string name)
	{
		if (GUILayout.Button(name)) {
			foreach (PlayerChar c in FindObjectsOfType(typeof(PlayerChar))) {
				AnimationClip ac = c.animation.GetClip(name);

				if (ac != null) {
					c.animation.CrossFade(name, 0.1f);
					
					// Only clips set to play once get a queued return to "wait"; other clips keep
					// playing.
					if (ac.wrapMode == WrapMode.Once) {
						c.animation.CrossFadeQueued("wait", 0.1f);
					}
				}
			}
		}
	}

	static Vector2 scrollPosition = Vector2.zero;

	void OnGUI()
	{
		
		GUILayout.BeginHorizontal();
		
		if (GUILayout.Button("clear")) {
			foreach (PlayerChar c in FindObjectsOfType(typeof(PlayerChar))) {
				Destroy(c.gameObject);
			}
		}
		
		AnimationButton("wait");
		AnimationButton("move");		
		AnimationButton("atack1");
		AnimationButton("atack2");		
		AnimationButton("atack3");		
		
		GUILayout.EndHorizontal();
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(200));

		for (int i = 0; i < database.data.Count; i++) {
			// Labels gain one star per status index: index 0 shows the name plus a space, and
			// index 2 shows the name, a space and two stars.
			string starString = " ";
			for (int j = 0; j < database.data[i].charStatus.Count; j++) {
				if (GUILayout.Button(database.data[i].name + starString)) {
					GameObject obj = database.InstantiateChar(i, j);
					
					obj.transform.position = Vector3.up * 0.5f;
					obj.transform.rotation = Quaternion.Euler(270, 270, 0);
				}
				starString += "★";
			}
		} 

		GUILayout.EndScrollView();
	}
}
