using UnityEngine;

/// <summary>
/// The notices of the deck screen: a panel with a message and an OK button that closes it.
/// </summary>
public class DeckDialogs : MonoBehaviour
{
	public GameObject panel;
	public SpriteText message;
	public UIButton okButton;

	void Start()
	{
		if (okButton != null) okButton.AddValueChangedDelegate(OnOkButton);
		Close();
	}

	public void OpenDialogNumberOfMember()
	{
		Open("メンバーが6人そろっていません。");
	}

	public void OpenDialogCostOver()
	{
		Open("コストが上限を超えています。");
	}

	public void OpenDialogFullSlot()
	{
		Open("セーブスロットに空きがありません。");
	}

	public void OpenDialogNoticeSlot(int slot)
	{
		Open(string.Format("スロット{0}にセーブしました。", slot + 1));
	}

	void Open(string text)
	{
		if (panel != null) panel.SetActiveRecursively(true);
		if (message != null) message.Text = text;
	}

	void Close()
	{
		if (panel != null) panel.SetActiveRecursively(false);
	}

	void OnOkButton(IUIObject obj)
	{
		Close();
	}
}
