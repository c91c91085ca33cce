/// <summary>
/// A display that shows a text it is given, such as a team or scenario name.
/// </summary>
public class DeckDisplayText : DeckDisplay
{
	public string Text
	{
		set { SetText(value); }
	}
}
