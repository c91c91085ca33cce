/*
 * Lowers the party's repop interval modifier by 3, or by 7 for the extra version, then removes
 * itself.
 */
using UnityEngine;

public class SkillRejuvenation : SkillBase {
	public override void InitNormal() {
		party.status.exRepopInterval -= 3;
	}

	public override void InitExtra() {
		party.status.exRepopInterval -= 7;
	}
	
	void Start() {
		Destroy(this);
	}
}
