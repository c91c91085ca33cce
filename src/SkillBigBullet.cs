/*
 * All of its methods are empty, so the skill does nothing on its own.
 */
using UnityEngine;

public class SkillBigBullet : SkillBase {
	public override void InitNormal() {
	}

	public override void InitExtra() {
	}
	
	void Start() {
	}
	
	void Update() {
	}
}
