using UnityEngine;

/// <summary>
/// Base for skills attached to a party; one of the Init methods selects the form.
/// </summary>
public abstract class SkillBase : MonoBehaviour {
	//Partyにアタッチされたスキルは、自分のPartyを参照できると便利です。
	//Awake() を参照してください。
	protected PartyBehaviour party;

	/// <summary>
	/// jobの初期化を行います。通常スペカを使用可能にします。
	/// </summary>
	public abstract void InitNormal();

	/// <summary>
	/// jobの初期化を行います。拡張スペカを使用可能にします。
	/// </summary>
	public abstract void InitExtra();

	//スキルの生成時に、自分のPartyを探します。
	void Awake() {
		//JobはPartyにAttachされるので、取得可能です。
		party = GetComponent<PartyBehaviour>();
	}
}
