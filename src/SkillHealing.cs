/*
 * While the party is idle it applies -5 damage for each accumulated second. The extra version also
 * applies -2 a second when the party is not idle.
 */
using UnityEngine;

/// <summary>
/// Party専用。自機が待機中のときHPを回復する。
/// </summary>
public class SkillHealing : SkillBase {
	bool isEx;
	float timer;

	public override void InitNormal() {
		isEx = false;
	}

	public override void InitExtra() {
		isEx = true;
	}
	
	void Start() {
		timer = 0;
	}
	
	void Update() {
		if (party.isIdle) {
			//HPが回復する。
			timer += Time.deltaTime;
			if (timer >= 1) {
				// Subtracting one instead of zeroing keeps the overshoot, so ticks stay one second
				// apart on average.
				timer--;
				party.DoDamage(null, -5, false);
			}
		}
		else {
			if (!isEx) {
				return;
			}
			timer += Time.deltaTime;
			if (timer >= 1) {
				timer--;
				party.DoDamage(null, -2, false);
			}
		}
	}
}
