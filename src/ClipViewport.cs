/*
 * Once on Awake, narrows the camera to a horizontally centred 4:3 viewport whenever the screen's
 * height-to-width ratio isn't 3/4, then removes this component.
 */
using UnityEngine;

public class ClipViewport : MonoBehaviour
{
	void Awake()
	{
		float scrWidth = Screen.width;
		float scrHeight = Screen.height;
		
		float aspect = scrHeight / scrWidth;
		const float fixAspect = 3.0f/4.0f;
		
		// 4:3にあっていたらそのままにしておく
		if( aspect != fixAspect )
		{
			// 高さは画面高さと同じにする
			float clipHeight = scrHeight / fixAspect;
			float clipAspect = clipHeight / scrWidth;
			// At 1920x1080, the viewport width is 1440 / 1920 = 0.75 of the screen, so x = 0.125.
			float x = (1.0f - clipAspect)/2.0f;
			
			camera.rect = new Rect( x, 0, clipHeight / scrWidth, 1.0f);
		}
		
		// コンポーネントを稼動終了しておく
		Destroy(this);
	}
}
