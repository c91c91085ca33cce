/*
 * Component that handles one shot by an actor's character and lives only as long as the shot.
 * Initialize marks the character as attacking, starts its attack (which also restarts its fire
 * interval) and can schedule damage. Update keeps turning toward a predicted target position until
 * the timer runs out, then stops the turret and exits.
 */
using UnityEngine;

/// <summary>
/// 攻撃状態
/// </summary>
public class CharStateAttack : BattleActor.AttackState {
	/// <summary>
	/// Damage lands 0.75 s after the shot starts.
	/// </summary>
	private const float DAMAGE_DELAY = 0.75f;
	private const float PREDICTION_RATE = 0.01f;
	//========================================
	// 一枚板メンバ
	//========================================
	private BattleActor target;
	private Vector3 lastTargetPos;
	private float timer;

	//========================================
	// 初期化
	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="target">攻撃対象</param>
	/// <param name="doDamage">攻撃対象にダメージを与えるかどうか。</param>
	public void Initialize(BattleActor target, bool doDamage) {
		battleChar.isAttacking = true; // 攻撃中
		this.target = target;
		// Seeds the previous position so the first frame's velocity estimate is zero.
		this.lastTargetPos = target.position;
		// The returned attack animation time becomes how long the turret keeps firing.
		this.timer = battleChar.Attack();

		// ダメージ
		if (doDamage) {
			// Amount 0 makes DoDamage compute the formula damage when it arrives.
			target.DelayedDamage(battleChar.actor, 0.0f, true, DAMAGE_DELAY);
		}
	}

	//========================================
	// 状態の終了
	//========================================
	public override void ExitState() {
		// Clearing isAttacking lets auto-attack and movement states act again.
		this.battleChar.isAttacking = false; // 攻撃終了
		this.battleChar.Idle(); // モーションを静止に戻す
		base.ExitState(); // 状態を破棄
	}

	//========================================
	// メイン処理
	//========================================
	private void Update() {
		// ポーズ時にstateExitしない。
		if (Time.deltaTime == 0.0f) return;

		// 敵が死んだら終了
		if (this.target.isDead) {
			// Ends early if the target dies, which also stops aiming at a dead actor.
			this.ExitState();
			return;
		}

		// 攻撃オブジェクトの射出状態
		if (this.timer > 0.0f) {
			// 敵の位置から相対位置を算出
			var distance = this.target.position - base.transform.position;

			// 敵対象の移動速度を算出し、回頭の目標を少しずらす
			var velocity = ((this.target.position - this.lastTargetPos) / Time.deltaTime) * (distance.sqrMagnitude * PREDICTION_RATE);
			// 敵に回頭する
			this.battleChar.RotateTo(distance + velocity);

			// Stored each frame so velocity is the target's last-frame motion.
			this.lastTargetPos = this.target.position;

			// 射出中
			this.timer -= Time.deltaTime;
		} else {
			// 攻撃オブジェクトの射出終了
			battleChar.StopTurret();
			// ザ・ワールドによるフリーズ中ではないなら状態終了
			if (!this.battleChar.actor.isFreezing) {
				// While frozen the state stays, so the character cannot start a new attack until
				// the freeze ends.
				this.ExitState();
			}
		}
	}
}
