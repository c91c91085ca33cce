using UnityEngine;

/// <summary>
/// Applies home outpost bonuses once at Init, then removes itself.
/// </summary>
public class SkillIronWall : SkillBase {
	public override void InitNormal() {
		OutpostBehaviour o = party.home;
		//司令部の"防御"を増やす。
		o.status.exDefense += o.status.defense * 0.25f;
	}

	public override void InitExtra() {
		OutpostBehaviour o = party.home;
		//司令部の"攻撃"と"防御"を増やし、"攻撃可能距離"を伸ばす。
		o.status.exAttack += o.status.attack * 0.25f;
		o.status.exDefense += o.status.defense * 0.25f;
		// Extra form also adds 1 to range.
		o.status.exRange ++;
	}
	
	void Start() {
		Destroy(this);
	}
}
