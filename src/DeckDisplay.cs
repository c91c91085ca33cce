/*
 * Shows one value of a CharStatus as text on the SpriteText of the same object. Assigning Status
 * or Type runs Apply, which formats the value with GetValueText and writes it through SetText, or
 * writes empty text when CharDBHolder reports the status empty.
 */
using UnityEngine;

/// <summary>
/// Shows one aspect of a character (its name, cost or a stat, chosen by Type) on the SpriteText of
/// the same object.
/// </summary>
public class DeckDisplay : MonoBehaviour
{
	public enum DisplayType
	{
		Name,
		Cost,
		Hp,
		Attack,
		Defense,
		Intellect,
		Range,
		Speed,
	}

	/// <summary>
	/// Writing this field directly does not run Apply; only the Type property refreshes the text.
	/// </summary>
	public DisplayType type = DisplayType.Name;
	protected CharStatus status;

	public CharStatus Status
	{
		get { return status; }
		set { status = value; Apply(); }
	}

	public DisplayType Type
	{
		get { return type; }
		set { type = value; Apply(); }
	}

	protected virtual void Apply()
	{
		SetText(CharDBHolder.IsEmpty(status) ? string.Empty : GetValueText(status, type));
	}

	public static string GetValueText(CharStatus s, DisplayType t)
	{
		switch (t)
		{
		case DisplayType.Name:		return s.name;
		// The cast to int drops the fraction, so a cost of 24.9 shows as "24".
		case DisplayType.Cost:		return ((int)s.cost).ToString();
		case DisplayType.Hp:		return ((int)s.hp).ToString();
		case DisplayType.Attack:	return ((int)s.attack).ToString();
		case DisplayType.Defense:	return ((int)s.defense).ToString();
		case DisplayType.Intellect:	return ((int)s.intellect).ToString();
		case DisplayType.Range:		return s.range.ToString("0.0");
		// Range and speed keep one decimal, so 3 shows as "3.0". The default arm also takes any
		// undefined DisplayType value.
		default:					return s.speed.ToString("0.0");
		}
	}

	protected void SetText(string text)
	{
		var sprite = GetComponent<SpriteText>();
		// With no SpriteText on the object, the text is dropped without error.
		if (sprite != null) sprite.Text = text;
	}
}
