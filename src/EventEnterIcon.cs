/*
 * Bounces an icon down 0.8 units and back in a real-time ping-pong loop that starts after
 * MoveDelay; Hide(true) makes it transparent, and Show restores white.
 */
using UnityEngine;


/// <summary>
/// スキップのときに使う▼アイコン
/// </summary>
public class EventEnterIcon : MonoBehaviour
{
	public float MoveDelay;
	public float MoveTime = 0.2f;


	// Use this for initialization
	void Start()
	{
		iTween.MoveBy(gameObject, iTween.Hash("y", -0.8f, "easeType", "easeInExpo",
				"loopType", "pingPong", "time", MoveTime, "delay", MoveDelay, "ignoretimescale", true));
	}

	public void Clean()
	{
		Destroy(gameObject);
	}

	public void Show()
	{
		Hide(false);
	}

	public void Hide(bool tf)
	{
		renderer.material.color = tf ? Color.clear : Color.white;
	}
}
