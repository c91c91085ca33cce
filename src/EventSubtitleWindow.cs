using UnityEngine;

/// <summary>
/// The window behind the event subtitle: it opens by scaling up from nothing and closes the same way,
/// on real time, since battle events play while the game is paused.
/// </summary>
public class EventSubtitleWindow : MonoBehaviour
{
	Vector3 openScale = Vector3.one;

	void Awake()
	{
		openScale = transform.localScale;
		transform.localScale = Vector3.zero;
	}

	public void Open(float time)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", openScale, "time", time,
			"ignoretimescale", true, "easetype", iTween.EaseType.easeOutBack));
	}

	public void Close(float time)
	{
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "time", time,
			"ignoretimescale", true, "easetype", iTween.EaseType.easeInExpo));
	}
}
