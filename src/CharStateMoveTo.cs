/*
 * Movement state that walks a character in a straight line to a fixed point at the status speed,
 * waits while the character attacks, snaps onto the destination on the last step and then exits.
 */
using UnityEngine;

/// <summary>
/// 指定場所に移動する状態
/// </summary>
public class CharStateMoveTo : BattleActor.MoveState {
	//========================================
	// プロパティ
	//========================================
	/// <summary>
	/// 移動目標
	/// </summary>
	public Vector3 destination { get; private set; }

	//========================================
	// 一枚板メンバ
	//========================================
	private BattleActor.Status status;

	//========================================
	// 初期化メソッド
	//========================================
	public void Initialize(BattleActor.Status status, Vector3 destination) {
		// A destination equal to the current position ends the state at once, before the status is
		// stored.
		if (destination == this.transform.position) {
			this.ExitState();
			return;
		}
		this.status      = status;
		this.destination = destination;
	}


	//========================================
	// 状態の終了
	//========================================
	public override void ExitState() {
		battleChar.Idle(); // モーションを静止に戻す
		base.ExitState(); // 状態を破棄
	}

	private void Update() {
		if (battleChar.isAttacking) return;
		if (destination == this.transform.position) {
			this.ExitState();
			return;
		}
		// 移動
		battleChar.Move();
		var diff = this.destination - this.transform.position; // 移動目標までの差
		// With speed 3 and 0.02 s per frame, the step is 0.06 units.
		var mov  = diff.normalized * status.speed * Time.deltaTime;
		// 目的地に回頭
		battleChar.RotateTo(diff);
		// 目的地に到達
		if (diff.magnitude < mov.magnitude) {
			// If only 0.05 remains, which is less than the 0.06 step, the position snaps exactly
			// onto the destination instead of passing it.
			this.transform.position = destination;
			this.ExitState();
		} else {
			this.transform.position += mov;
		}
	}
}
