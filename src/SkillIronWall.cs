/*
 * At init it adds a quarter of the home outpost's base defense to its extra defense. The extra
 * version also adds a quarter of its attack and one range step. On Start it removes itself.
 */
using UnityEngine;

public class SkillIronWall : SkillBase {
	public override void InitNormal() {
		OutpostBehaviour home = party.home;
		//司令部の"防御"を増やす。
		home.status.exDefense += home.status.defense * 0.25f;
	}

	public override void InitExtra() {
		OutpostBehaviour home = party.home;
		//司令部の"攻撃"と"防御"を増やし、"攻撃可能距離"を伸ばす。
		home.status.exAttack += home.status.attack * 0.25f;
		home.status.exDefense += home.status.defense * 0.25f;
		home.status.exRange ++;
	}
	
	void Start() {
		Destroy(this);
	}
}
