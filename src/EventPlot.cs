using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Base of every event scene script (EventPlot_SSCC_NN). EventDirector adds it by name, hands it the
/// scene props and plays it. Waits run on real time, because battle events play at timeScale 0.
/// A subtitle that is waited on stays until the player clicks.
/// </summary>
public abstract class EventPlot : MonoBehaviour
{
	// Seconds per character: 1/15 s.
	protected const float SPEED_NORMAL = 1.0f / 15.0f;
	const float FADE_TIME = 0.5f;

	public EventProps Props;

	LocalTime localTime = new LocalTime();
	List<EventCast> casts = new List<EventCast>();
	bool skipping;

	public void Play()
	{
		if (Props.skipButton != null)
		{
			Props.skipButton.scriptWithMethodToInvoke = this;
			Props.skipButton.methodToInvoke = "Skip";
		}
		StartCoroutine(PlaySub());
	}

	/// <summary>
	/// SKIP: the rest of the plot runs on without waiting, to its rewards and Clean.
	/// </summary>
	void Skip()
	{
		skipping = true;
	}

	protected abstract IEnumerator PlaySub();

	//---------------------------------------------------
	// Screen
	//---------------------------------------------------
	protected IEnumerator FadeIn()
	{
		SetCurtain(true);
		FadeCurtain(Color.clear, Color.white);
		yield return StartCoroutine(Wait(FADE_TIME));
	}

	protected IEnumerator FadeOut()
	{
		FadeCurtain(Color.white, Color.clear);
		if (Props.window != null) Props.window.Close(FADE_TIME);
		yield return StartCoroutine(Wait(FADE_TIME));
		SetCurtain(false);
	}

	void SetCurtain(bool show)
	{
		foreach (var go in new GameObject[] { Props.letterBoxTop, Props.letterBoxBottom, Props.back, Props.front })
		{
			if (go != null) go.SetActiveRecursively(show);
		}
	}

	void FadeCurtain(Color from, Color to)
	{
		foreach (var go in new GameObject[] { Props.letterBoxTop, Props.letterBoxBottom, Props.back })
		{
			if (go == null) continue;
			if (go.renderer != null) go.renderer.material.color = from;
			iTween.ColorTo(go, iTween.Hash("color", to, "time", FADE_TIME, "ignoretimescale", true));
		}
	}

	protected IEnumerator Wait(float seconds)
	{
		IEnumerator wait = localTime.WaitForSeconds(seconds);
		while (!skipping && wait.MoveNext()) yield return wait.Current;
	}

	protected IEnumerator AutoOpenWindow(float time)
	{
		if (Props.window != null) Props.window.Open(time);
		yield return StartCoroutine(Wait(time));
	}

	//---------------------------------------------------
	// Cast
	//---------------------------------------------------
	protected EventCast CreateCast(CharType t)
	{
		var cast = Props.director.CreateCast(t);
		casts.Add(cast);
		return cast;
	}

	/// <summary>
	/// The speaker is drawn in front at full colour; the others step back.
	/// </summary>
	protected void MoveToTop(EventCast cast)
	{
		foreach (var c in casts)
		{
			if (c != null) c.Priority = (c == cast) ? 0 : 1;
		}
	}

	//---------------------------------------------------
	// Subtitle
	//---------------------------------------------------
	protected void PrintSubtitleWithSpeed(string text, float secondsPerChar)
	{
		Props.subtitle.Color = Color.white;
		Props.subtitle.SetText(text);
		Props.subtitle.Speed = secondsPerChar;
	}

	protected void PrintSubtitle(string text, float duration)
	{
		Props.subtitle.Color = Color.white;
		Props.subtitle.SetText(text, duration);
	}

	protected void SystemMessage(string text)
	{
		Props.subtitle.Color = Color.yellow;
		Props.subtitle.SetText(text, 0.0f);
	}

	/// <summary>
	/// Waits at least the given seconds and until the text is typed out (a click shows it all at
	/// once), then holds it with the enter icon until a click. The click that ended the line before
	/// is still down in the frame this starts, so clicks count from the next frame.
	/// </summary>
	protected IEnumerator WaitSubtitle(float wait = 0.0f)
	{
		float end = localTime.time + wait;
		while (!skipping && (localTime.time < end || !Props.subtitle.IsFinished))
		{
			yield return null;
			if (Input.GetMouseButtonDown(0)) break;
		}
		Props.subtitle.Flush();
		yield return null;

		if (Props.enterIcon != null) Props.enterIcon.Show();
		while (!skipping && !Input.GetMouseButtonDown(0))
		{
			yield return null;
		}
		if (Props.enterIcon != null) Props.enterIcon.Hide(true);
	}

	//---------------------------------------------------
	// Rewards
	//---------------------------------------------------
	protected void AddBuff(CharType t, BuffEffect.Type type, float amount, float duration)
	{
		Props.director.AddBuff(t, type, amount, duration);
	}

	protected void AddSpecaPower(int team, float amount)
	{
		var gm = FindObjectOfType(typeof(GameManager)) as GameManager;
		if (gm != null) gm.AddSpecaPower(team, amount);
	}

	/// <summary>
	/// Removes the casts and ends the event through the director.
	/// </summary>
	protected void Clean()
	{
		foreach (var c in casts)
		{
			if (c != null) c.Clean();
		}
		casts.Clear();
		Props.subtitle.SetText(string.Empty);
		Props.director.Clean();
	}
}
