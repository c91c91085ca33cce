/*
 * Per-frame target picker for an actor. When the character is not attacking and its fire interval
 * has run out, it attacks a locked target if it is still in range; otherwise it attacks the
 * nearest living enemy party in range, and only if there is none, the nearest enemy outpost in
 * range. Initialize must set the actor before the first Update.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// 自動攻撃の状態
/// </summary>
public class CharStateAutoAttack : BattleActor.StateBase {
	//========================================
	// 一枚板メンバ
	//========================================
	public BattleActor lockTarget = null;
	private BattleActor actor;
	public bool isActive = true; // 自動攻撃が有効かどうか

	//========================================
	// 初期化
	//========================================
	public void Initialize(BattleActor actor) {
		this.actor = actor; // 攻撃者
	}

	//========================================
	private void Update() {
		// 攻撃中に攻撃返答や、攻撃間隔が開くまでは動かない
		if (this.battleChar.isAttacking || !this.battleChar.canAttack) return;

		// オート終了時は何もしない
		if (!this.isActive) return;


		// ターゲット固定されていればそのターゲットを攻撃する
		if ((this.lockTarget != null) && !this.lockTarget.isDead && !this.actor.isDead) {
			// 距離判定
			if ((this.lockTarget.position - this.actor.position).magnitude < this.actor.status.range) {
				// The lock uses strictly less than range, while the search below accepts equal
				// distance.
				this.actor.Attack(this.lockTarget);
				return;
			}

		} else {
			// ターゲットのロックを解除する。
			this.lockTarget = null;
		}

		// 攻撃対象
		BattleActor target = null;

		// 攻撃する対象を選ぶ
		var dist = float.MaxValue;

		//--------------------
		// 最寄りの軍人を自動考慮
		//--------------------
		var parties = GameObject.FindObjectsOfType(typeof(PartyBehaviour)) as PartyBehaviour[];
		// Candidates are sorted by squared distance, so the first one inside range is the nearest
		// in range, and parties are preferred even when an outpost is closer.
		foreach (var party in parties.Where(a => a.teamID != actor.teamID && !a.isDead).OrderBy(a => (a.position - actor.position).sqrMagnitude)) {
			var targetDist = (party.position - this.actor.position).magnitude;
			if (targetDist <= this.actor.status.range && targetDist < dist) {
				dist = targetDist;
				target = party;
				break;
			}
		}
		// A party in range ends the search before any outpost is looked at.
		if (target != null) {
			this.actor.Attack(target);
			return;
		}

		//--------------------
		// 最寄りの陣地を自動考慮
		//--------------------
		var outposts = GameObject.FindObjectsOfType(typeof(OutpostBehaviour)) as OutpostBehaviour[];
		foreach (var outpost in outposts.Where(a => a.teamID != actor.teamID && !a.isDead).OrderBy(a => (a.position - actor.position).sqrMagnitude)) {
			var targetDist = (outpost.position - this.actor.position).magnitude;
			if (targetDist <= this.actor.status.range && targetDist < dist) {
				dist = targetDist;
				target = outpost;
				break;
			}
		}
		if (target != null) {
			// If nothing is in range, no attack is made this frame and the check repeats next
			// frame.
			this.actor.Attack(target);
		}
	}
}
