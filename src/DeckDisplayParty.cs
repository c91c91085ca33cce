using UnityEngine;

/// <summary>
/// Shows one party (a main and a sub member): the summed stats of PartySpec and its skill icons.
/// </summary>
public class DeckDisplayParty : MonoBehaviour
{
	public DeckDisplayValue hp;
	public DeckDisplayValue attack;
	public DeckDisplayValue defense;
	public DeckDisplayValue intellect;
	public DisplaySpecialIcons specialIcons;

	public void Set(CharStatus main, CharStatus sub)
	{
		var spec = new PartySpec(CharDBHolder.CheckEmpty(main), CharDBHolder.CheckEmpty(sub));
		if (hp != null) hp.Value = (int)spec.hp;
		if (attack != null) attack.Value = (int)spec.attack;
		if (defense != null) defense.Value = (int)spec.defense;
		if (intellect != null) intellect.Value = (int)spec.intellect;
		if (specialIcons != null) specialIcons.Set(spec.skillList);
	}
}
