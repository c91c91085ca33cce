using UnityEngine;

/// <summary>
/// The detail page of the current character: its picture, name, description and spell card, opened
/// by a double tap and closed by its button.
/// </summary>
public class DeckDetailTask : MonoBehaviour
{
	public DeckCurrentMember currentMember;
	public GameObject page;
	public Renderer picture;
	public SpriteText nameText;
	public SpriteText descriptionText;
	public SpriteText spellcardText;
	public UIButton closeButton;

	void Start()
	{
		if (closeButton != null) closeButton.AddValueChangedDelegate(OnCloseButton);
		if (page != null) page.SetActiveRecursively(false);
	}

	public void OnDetailButton()
	{
		var status = currentMember.Status;
		if (CharDBHolder.IsEmpty(status)) return;
		if (page != null) page.SetActiveRecursively(true);
		if (picture != null) picture.material.mainTexture = status.GetDetailTexture();
		if (nameText != null) nameText.Text = status.name;
		if (descriptionText != null) descriptionText.Text = status.charDescText;
		if (spellcardText != null)
			spellcardText.Text = string.Format("{0} ({1})", status.GetSpellcardName(), status.GetSpellcardCost());
	}

	void OnCloseButton(IUIObject obj)
	{
		if (page != null) page.SetActiveRecursively(false);
	}
}
