using UnityEngine;

/// <summary>
/// A display that shows a number in a colour, such as the team's total cost against its limit.
/// </summary>
public class DeckDisplayValue : DeckDisplay
{
	public int Value
	{
		set { SetText(value.ToString()); }
	}

	public Color Color
	{
		set
		{
			var sprite = GetComponent<SpriteText>();
			if (sprite != null) sprite.SetColor(value);
		}
	}
}
