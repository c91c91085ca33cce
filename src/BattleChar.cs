using UnityEngine;

public abstract class BattleChar : MonoBehaviour {
	protected const float BULLET_SPEED = 15.0f;

	//========================================
	// 一枚板メンバ
	//========================================
	public CharStatus baseStatus = new CharStatus(); // ステータス初期値
	public bool isAttacking = false; // アクター側で設定しているので編集しないこと
	protected float attackTime = 0; // 攻撃アニメーション再生時間
	internal BattleActor actor; // parentのアクタコンポーネントのプロパティ
	protected ParticleEmitter turret;
	private Renderer model;

	/// <summary>
	/// キャラクタが画面に表示されているかどうか
	/// </summary>
	public bool isVisible { get { return this.model.isVisible; } } // getのみ

	// 移動中かどうか
	public abstract bool isMoving { get; }

	/// <summary>
	/// 指定方向に回頭する。
	/// </summary>
	public abstract void RotateTo(Vector3 direction);
	/// <summary>
	/// 静止。
	/// </summary>
	public abstract void Idle();
	/// <summary>
	/// 移動。
	/// </summary>
	public abstract void Move();
	private float fireInterval;

	/// <summary>
	/// 射撃。
	/// </summary>
	/// <returns>射撃中の再生時間取得</returns>
	public virtual float Attack() {
		// Each shot restarts the cooldown from the current status, so fire interval buffs apply to
		// the next shot.
		this.fireInterval = this.actor.status.fireInterval;
		return this.attackTime;
	}
	/// <summary>
	/// 射撃オブジェクトのパーティクル放出を止める
	/// </summary>
	public void StopTurret() {
		// Assumes SetTeamID created a turret; no null check is made here.
		this.turret.emit = false;
	}

	/// <summary>
	/// 攻撃可能な状態かどうか。
	/// </summary>
	public bool canAttack { get { return (this.fireInterval <= 0.0f); } }
	/// <summary>
	/// 攻撃間隔を初期化。
	/// </summary>
	public void ResetAttackInterval() {
		this.fireInterval = 0.0f;
	}

	/// <summary>
	/// チームIDの初期化
	/// </summary>
	/// <param name="id">チームID</param>
	private void SetTeamID(int id) {
		// 射撃オブジェクトの色設定
		if ((this.baseStatus.bulletType != null) && (this.baseStatus.bulletType[id] != null)) {
			// bulletType is indexed by team ID, so it needs one entry per team (0 and 1).
			var bulletObj = Object.Instantiate(this.baseStatus.bulletType[id]) as GameObject;
			this.turret = bulletObj.particleEmitter;
			bulletObj.transform.parent = this.transform;
			bulletObj.transform.localPosition = this.TurretPosition;
			// ビーム色変更
			bulletObj.renderer.material.SetColor("_TintColor", BattleActor.GetTeamColor(id));
		}
	}

	/// <summary>
	/// 無効状態になった場合にすべてのパーティクルを消去する
	/// </summary>
	private void OnDisable() {
		// A disabled character can fire as soon as it is enabled again, and stray beam particles
		// are cleared.
		this.ResetAttackInterval();
		if (this.turret != null) {
			this.turret.ClearParticles();
		}
	}

	/// <summary>
	/// Unityイベント: Awake
	/// </summary>
	private void Awake() {
		this.model = this.GetComponentInChildren<Renderer>();
	}
	/// <summary>
	/// Unityイベント: Update
	/// </summary>
	protected virtual void Update() {
		// 攻撃間隔
		if (this.fireInterval > 0.0f) {
			// The cooldown counts down in real frame time and stops at 0, where canAttack becomes
			// true.
			this.fireInterval = Mathf.Max(0.0f, this.fireInterval - Time.deltaTime);
		}
	}

	// 射撃オブジェクトの位置
	protected abstract Vector3 TurretPosition { get; }
}
