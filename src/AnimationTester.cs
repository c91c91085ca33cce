/*
 * Debug GUI that plays animations on every PlayerChar found at start. A slider and two buttons set
 * the global time scale. Each clip button cross-fades all collected Animation components into that
 * clip, and the attack buttons also queue a return to "wait".
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * 元々はAnimation同士のブレンド方法を調査するために作ったもの
 */
public class AnimationTester : MonoBehaviour
{
	/// <summary>
	/// Cross-fade length in seconds, used both for the clip and for the queued return to "wait".
	/// </summary>
	const float DEFAULT_INTERP_TIME = 0.2f;
	
	List<Animation> anims = new List<Animation>();
	
	void Start ()
	{
		foreach (PlayerChar c in FindObjectsOfType(typeof(PlayerChar))) {
			anims.Add(c.animation);
		}
	}

	void CheckAndPlay(Rect rect, string clipName, bool queued)
	{
		if (GUI.Button(rect, clipName)) {
			foreach (Animation anim in anims) {
				// Characters without the named clip are left untouched.
				if (anim.GetClip(clipName) != null) {
					if (queued) {
						anim.CrossFade(clipName, DEFAULT_INTERP_TIME);
						anim.CrossFadeQueued("wait", DEFAULT_INTERP_TIME);
					} else {
						anim.CrossFade(clipName, DEFAULT_INTERP_TIME);
					}
				}
			}
		}
	}

	void OnGUI()
	{
		float height = 30.0f;
		// Starts one row above the top, so the first y += height gives -22 + 30 = 8.
		float y = -height + 8;
		
		Time.timeScale = GUI.HorizontalSlider(new Rect(0 , y += height, 128, 24), Time.timeScale, 0.0f, 5.0f);
		if (GUI.Button(new Rect(136, y, 32, 20), "x0")) {
			Time.timeScale = 0.0f;
		}

		if (GUI.Button(new Rect(170, y, 32, 20), "x1")) {
			Time.timeScale = 1.0f;
		}
		
		CheckAndPlay(new Rect(0,  y += height, 128, 24), "wait", false);
		CheckAndPlay(new Rect(0,  y += height, 128, 24), "move", false);
		CheckAndPlay(new Rect(0,  y += height, 128, 24), "atack1", true);
		CheckAndPlay(new Rect(0,  y += height, 128, 24), "atack2", true);
		CheckAndPlay(new Rect(0,  y += height, 128, 24), "atack3", true);
	}
}
