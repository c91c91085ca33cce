/*
 * Serializable bundle of scene objects an event plot uses; the director hands it to the plot
 * before play and fills triggerConditions at runtime.
 */
using System;
using UnityEngine;


/// <summary>
/// 演出で使うアイテム群
/// </summary>
[Serializable]
public class EventProps
{
	public EventDirector		director;
	public TypeText				subtitle;
	public EventSubtitleWindow	window;
	public EventEnterIcon		enterIcon;
	public UIButton				skipButton;
	public GameObject			letterBoxTop;
	public GameObject			letterBoxBottom;
	public GameObject			front;
	public GameObject			back;

	[HideInInspector]
	public GameObject[]			triggerConditions;
}
