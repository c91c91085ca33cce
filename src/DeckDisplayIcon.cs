using UnityEngine;

/// <summary>
/// Shows a character's small face icon; setting a status shows the icon again after Hide.
/// </summary>
public class DeckDisplayIcon : DeckDisplay
{
	protected override void Apply()
	{
		var icon = CharDBHolder.IsEmpty(status) ? null : status.GetSmallIcon();
		if (renderer != null) renderer.material.mainTexture = icon;
		Hide(icon == null);
	}

	public void Hide(bool tf)
	{
		if (renderer != null) renderer.enabled = !tf;
	}
}
