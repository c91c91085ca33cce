/*
 * Polls once a frame until a GameManager exists. It then adds 0.5 speca power to the team (1.25
 * for the extra version) once, and removes itself.
 */
using UnityEngine;
using System.Collections;

public class SkillCharisma : SkillBase {
	float amount;

	public override void InitNormal() {
		//自機の"スペカ力"の初期値を増やす。
		amount = 0.5f;
	}

	public override void InitExtra() {
		//自機の"スペカ力"の初期値を大幅に増やす。
		amount = 1.25f;
	}

	IEnumerator Start() {
		GameManager gman = null;
		do {
			yield return null;
			gman = FindObjectOfType(typeof(GameManager)) as GameManager;
		} while (gman == null);
		
		gman.AddSpecaPower(party.teamID, amount);
		Destroy(this);
	}
}
