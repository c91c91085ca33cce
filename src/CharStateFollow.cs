/*
 * Movement state that keeps a character near another actor, moving straight toward it at the
 * status speed, pausing while the character attacks, and exiting when the followed actor dies.
 */
using UnityEngine;

/// <summary>
/// 追従状態
/// </summary>
public class CharStateFollow : BattleActor.MoveState {
	private const float RANGE_OFFSET = 1.2f;
	//========================================
	// 一枚板メンバ
	//========================================
	public BattleActor target { get; private set; }
	private BattleActor.Status status;
	private float moveRange;  // 移動を開始する範囲
	private float stopRange;  // 移動を停止する範囲

	//========================================
	// 初期化メソッド
	//========================================
	public void Initialize(BattleActor.Status status, BattleActor target, float range) {
		this.status    = status;
		this.target    = target;
		this.moveRange = range;
		// The gap gives hysteresis: with range 5, movement starts at distance 5 or more and stops
		// below 3.8, so the character does not jitter at the boundary.
		this.stopRange = range - RANGE_OFFSET;
	}

	//========================================
	// 状態の終了
	//========================================
	public override void ExitState() {
		// Idle is skipped while attacking so the attack motion is not cut off.
		if (!battleChar.isAttacking) {
			battleChar.Idle(); // モーションを静止に戻す
		}
		base.ExitState(); // 状態を破棄
	}

	private void Update() {
		// 追従対象が死んだら状態を終了
		if (this.target.isDead) {
			this.ExitState();
			return;
		}
		// 攻撃中は追従しない
		if (battleChar.isAttacking) return;

		// 追従対象と同じ位置なら何もしない
		if (target.position == this.transform.position) {
			// Equal positions give a zero direction, so there is nothing to turn toward.
			return;
		}

		var distance = target.position - this.transform.position;
		var mag      = distance.magnitude;
		// 一定の距離に追従対象がいるかどうか
		if (this.battleChar.isMoving) {
			// 移動で近づきすぎたら停止
			if (mag < this.stopRange) {
				this.battleChar.Idle();
				return;
			}
		} else {
			// 移動が必要な距離にいないので、何もしない
			if (mag < this.moveRange) {
				// Idle is called every frame while in range.
				this.battleChar.Idle();
				return;
			}
		}
		// 移動
		this.battleChar.Move();
		// 追従対象の方角に旋回する。
		this.battleChar.RotateTo(distance);
		// At speed 3 and 0.02 s per frame, the step is 0.06 units along the direction; there is no
		// overshoot check, so the stop range has to absorb it.
		var velocity = distance.normalized * status.speed * Time.deltaTime; // 追従対象の方向と、移動速度から割り出すこと
		this.transform.position += velocity;
	}
}
