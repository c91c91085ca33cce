/*
 * Shows one selected character: assigning Status pushes it to every DeckDisplay and refreshes the
 * special-skill icons, and assigning the same status again does nothing. Init resets to the empty
 * status unconditionally.
 */
using UnityEngine;

public class DeckCurrentMember : MonoBehaviour {
	// Inspector表示用
	public DisplaySpecialIcons specialIcons;
	public DeckDisplay[] deckDisplays = new DeckDisplay[0];

	CharStatus status;

	// set accessor
	public CharStatus Status{
		get {
			return status;
		}
		set {
			if (status != value){
				SetStatus(value);
			}
		}
	}

	//----------------------------------------------

	#region Public Functions

	public void Init()
	{
		SetStatus(CharDBHolder.emptyStatus);
	}

	#endregion

	//----------------------------------------------

	#region Private Functions

	// キャラクタ変化時の表示物の更新
	void SetStatus(CharStatus value)
	{
		status = value;
		foreach(DeckDisplay d in deckDisplays){
			d.Status = status;
		}

		// スペルカードアイコン更新
		specialIcons.Set(status.GetSpecialSkill());
	}
	#endregion

	//----------------------------------------------
}
