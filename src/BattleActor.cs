/*
 * Abstract base for battle units such as PartyBehaviour and OutpostBehaviour, owning their stats,
 * HP and damage flow. Status keeps base values plus buff modifiers and exposes clamped stats, and
 * the actor tracks currentHP against status.hp. Damage enters through DoDamage or DelayedDamage:
 * on the owning peer a formula damage is computed when amount is 0, then it is broadcast as
 * SyncDamage by RPC or applied directly through ExecuteDamage. ExecuteDamage changes HP, spawns
 * damage numbers and the alert, and on death calls Die and the voice triggers, while LateUpdate
 * prunes finished numbers. The nested state classes are components whose ExitState destroys them.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using Network = UnityEngine.Network;

/// <summary>
/// バトル中のアクター。
/// ・パーティ
/// ・陣地
/// </summary>
[RequireComponent(typeof(NetworkView))]
public abstract class BattleActor : MonoBehaviour {

	//----------------------------------------
	// このアクタの状態
	//----------------------------------------
	public class Status {
		//--------------------
		// 初期値
		//--------------------
		internal float baseHP       = 0.0f;
		private float baseAttack    = 0.0f;
		private float baseDefense   = 0.0f;
		private float baseIntellect = 0.0f;
		private float baseRange     = 0.0f;
		private float baseSpeed     = 0.0f;
		private float baseFireInterval  = 5.0f;
		/// <summary>
		/// Neither constructor sets these two, so every actor starts with a fire interval of 5 and
		/// a repop interval of 23, changed only through the ex modifiers.
		/// </summary>
		private float baseRepopInterval = 23.0f;

		//--------------------
		// 補正値
		//--------------------
		public float exHP           = 0.0f;
		/// <summary>
		/// BuffEffect adds to these ex modifiers and later subtracts the same amounts, so each
		/// getter below always reads base plus the buffs currently applied.
		/// </summary>
		public float exAttack       = 0.0f;
		public float exDefense      = 0.0f;
		public float exIntellect    = 0.0f;
		public float exRange        = 0.0f;
		public float exSpeed        = 0.0f;
		public float exFireInterval = 0.0f;
		public float exRepopInterval= 0.0f;

		/// <summary>
		/// 攻城討伐軍作成用
		/// </summary>
		public Status(CharStatus leader, CharStatus fellow) {
			// コスト算出
			this.cost = leader.cost + fellow.cost;

			// 2人のステータスの合算値
			baseHP       = leader.hp        + fellow.hp;
			baseAttack   = leader.attack    + fellow.attack;
			baseDefense  = leader.defense   + fellow.defense;
			// Range and speed are not summed directly: with two default members (range 3 and speed
			// 3 each), range is 4 + (6 - 2) * 0.5 = 6 and speed is 2.5 + (6 - 2) * 0.25 = 3.5.
			baseIntellect= leader.intellect + fellow.intellect;

			// 射程
			baseRange    = 4.0f + ((leader.range + fellow.range) - 2.0f) * 0.5f;
			// 移動力
			baseSpeed    = 2.5f + ((leader.speed + fellow.speed) - 2.0f) * 0.25f;
		}

		/// <summary>
		/// 陣地作成用
		/// </summary>
		public Status(CharStatus baseStatus) {
			// コスト算出
			this.cost = 40.0f;

			// ステータス
			baseHP        = baseStatus.hp;
			// Outposts copy the raw stats with no party formula and always cost 40.
			baseAttack    = baseStatus.attack;
			baseDefense   = baseStatus.defense;
			baseIntellect = baseStatus.intellect;
			baseRange     = baseStatus.range;
			baseSpeed     = baseStatus.speed;
		}

		/// <summary>
		/// クォーツ給金
		/// </summary>
		public float cost { get; private set; }

		/// <summary>
		/// HP
		/// </summary>
		public float hp { get {
			// The floor of 1 keeps currentHPRatio and the defense divisor in DoDamage away from
			// zero; for example, base 500 with exHP -600 still yields 1.
			return Mathf.Max(1.0f, this.baseHP + this.exHP);
		} }

		/// <summary>
		/// 攻撃力
		/// </summary>
		public float attack { get {
			return Mathf.Max(1.0f, this.baseAttack + this.exAttack);
		} }

		/// <summary>
		/// 防御力
		/// </summary>
		public float defense { get {
			return Mathf.Max(1.0f, this.baseDefense + this.exDefense);
		} }

		/// <summary>
		/// 知力
		/// </summary>
		public float intellect { get {
			return Mathf.Max(1.0f, this.baseIntellect + this.exIntellect);
		} }

		/// <summary>
		/// 射程
		/// </summary>
		public float range { get {
			return Mathf.Max(1.0f, this.baseRange + this.exRange);
		} }

		/// <summary>
		/// 移動力
		/// </summary>
		public float speed { get {
			// Speed alone has an upper bound: base 3.5 with exSpeed 20 gives 15, and with exSpeed
			// -5 it gives 1.
			return Mathf.Clamp(this.baseSpeed + this.exSpeed, 1.0f, 15.0f);
		} }


		/// <summary>
		/// 攻撃頻度
		/// </summary>
		public float fireInterval { get {
			// Intervals may reach 0 but never go negative, so a large negative FireIntervalBonus
			// means no wait between shots.
			return Mathf.Max(0.0f, this.baseFireInterval + this.exFireInterval);
		} }
		/// <summary>
		/// リポップまでの時間
		/// </summary>
		public float repopInterval { get {
			return Mathf.Max(0.0f, this.baseRepopInterval + this.exRepopInterval);
		} }
	}


	//========================================
	// 状態基底クラス
	//========================================
	public abstract class StateBase : MonoBehaviour {
		// キャラオブジェクト
		protected BattleChar battleChar {
			// The lookup runs on every access, and it finds the character on this object or any
			// child.
			get { return this.GetComponentInChildren<BattleChar>(); } // 階層下から探す
		}

		// 状態終了
		public virtual void ExitState() {
			// Only this state component is removed; the actor and its other states stay.
			Destroy(this); // スクリプト削除
		}
	}

	/// <summary>
	/// 行動状態基底クラス
	/// </summary>
	public abstract class ActionState : StateBase {
	}

	/// <summary>
	/// 移動状態基底クラス
	/// </summary>
	public abstract class MoveState : ActionState {
	}
	/// <summary>
	/// 攻撃状態基底クラス
	/// </summary>
	public abstract class AttackState : ActionState {
	}



	/// <summary>
	/// チームメンバのカラー一覧を返す。
	/// </summary>
	private static readonly Color[] teamColor = new Color[] {
		new Color(0.3f, 0.3f, 1.0f, 1.0f),
		new Color(1.0f, 0.3f, 0.3f, 1.0f),
	};
	/// <summary>
	/// チームのイメージカラーを返す。
	/// </summary>
	/// <returns>The team color.</returns>
	/// <param name="id">Identifier.</param>
	public static Color GetTeamColor(int id) {
		// Only ids 0 and 1 have colours; any other id is out of range for the array.
		return teamColor[id];
	}
	/// <summary>
	/// チームのレイヤー番号を獲得。
	/// </summary>
	/// <returns>The team layer.</returns>
	/// <param name="id">Identifier.</param>
	public static int GetTeamLayer(int id) {
		// Team id 0 maps to layer "Team1" and id 1 to "Team2"; NameToLayer gives -1 if that layer
		// is not defined.
		return LayerMask.NameToLayer("Team" + (1 + id));
	}

	/// <summary>
	/// End points of the alert pulse scale: x and z grow from 0 to 5 while y stays 1.
	/// </summary>
	private static readonly Vector3 XZ_ZERO = new Vector3(0,1,0);
	private static readonly Vector3 XZ_FIVE = new Vector3(5,1,5);
	//========================================
	// 一枚板クラスメンバ
	//========================================
	public int teamID;                 // 現在のチームID
	protected GameManager gman;          // オブジェクト管理者
	/// <summary>
	/// DoDamage treats a non-null netman as networked play and a null one as offline.
	/// </summary>
	protected NetworkManager netman;     // 通信管理者
	/// <summary>
	/// The TheWorld buff sets and clears this; CharStateAttack does not exit while it is true.
	/// </summary>
	public bool isFreezing = false;    // ザ・ワールドで停止中か

	public GameObject damageIndicator; // ダメージ表示
	public GameObject damageAlert;     // 被ダメ警告
	/// <summary>
	/// The list is ordered oldest first; ExecuteDamage appends and LateUpdate removes from the
	/// front.
	/// </summary>
	private List<DamageIndicator> displayedDamage = new List<DamageIndicator>(); // 表示中のダメージ

	/// <summary>
	/// ビジビリティ
	/// バトルアクターを画面から認知できる状態にあるかどうか
	/// </summary>
	public abstract bool isVisible { get; } // getのみ

	/// <summary>
	/// 現在の状態
	/// </summary>
	public Status status { get; protected set; }
	/// <summary>
	/// 現在の体力
	/// </summary>
	public float currentHP { get; protected set; }
	/// <summary>
	/// 現在の体力・割合
	/// </summary>
	public float currentHPRatio { get { return this.currentHP / this.status.hp; } }
	/// <summary>
	/// 死亡しているかどうかを返す。
	/// </summary>
	public bool isDead { get { return this.currentHP <= 0.0f; } }


	// 位置
	public abstract Vector3 position { get; }


	/// <summary>
	/// Disabling the script also makes DoDamage and ExecuteDamage ignore further hits on this
	/// actor.
	/// </summary>
	protected virtual void GameOver(GameManager.FinishState finishState) {
		// スクリプトの実行を止める
		enabled = false;
		// 各状態を終了させる
		foreach (var state in this.GetComponentsInChildren<MoveState>()) {
			// Move states and auto-attack states in children are destroyed so nothing keeps acting
			// after the game ends.
			state.ExitState();
		}
		foreach (var state in this.GetComponentsInChildren<CharStateAutoAttack>()) {
			state.ExitState();
		}
		// バフ削除
		var buffList = this.GetComponents<BuffEffect>();
		// Dismiss subtracts each buff's modifier before destroying it, so the status returns to
		// its base values; only buffs on this object itself are found.
		foreach (var buff in buffList) {
			buff.Dismiss();
		}
	}

	//========================================
	// 外部から呼んでね
	//========================================
	/// <summary>
	/// 指定対象に攻撃する。
	/// </summary>
	public abstract void Attack(BattleActor target);
	/// <summary>
	/// 死亡処理。
	/// </summary>
	public abstract void Die();
	/// <summary>
	/// オーバーレイ色を設定する。
	/// </summary>
	public abstract void SetOverlayColor(Color color);
	/// <summary>
	/// 体力を初期化。
	/// </summary>
	public void ResetHP() {
		// Uses the buffed maximum, so call it after the status is assigned and after any HP buffs
		// are applied.
		this.currentHP = this.status.hp;
	}
	/// <summary>
	/// ダメージを与える。
	/// </summary>
	/// <param name='amount'>
	/// プラスの数を指定するとダメージを与えて、マイナスの数を指定
	/// すると回復する。
	/// </param>
	/// <param name='indicate'>
	/// ダメージを表示するかどうか。
	/// </param>
	public void DoDamage(BattleActor attacker, float amount, bool indicate) {
		// In networked play only the peer that owns this view computes and sends damage; the
		// others wait for SyncDamage.
		if (this.netman && !this.networkView.isMine) {
			return;
		}
		// A hit is dropped if the target is dead or disabled, or if the attacker has died, which
		// matters for damage delayed by DelayedDamage.
		if (this.isDead || (!this.enabled) || ((attacker != null) && attacker.isDead)) {
			return;
		}

		// 基本ダメージ算出
		if ((attacker != null) && amount == 0.0f) {
			// The formula runs only when an attacker is given and amount is 0; explicit amounts,
			// including negative heals with a null attacker, pass through unchanged.
			if (attacker is PartyBehaviour) {
				// 相手が軍人

				if (this is PartyBehaviour) {
					// 相手が軍人
					var base_dmg = Mathf.Pow(attacker.status.attack / this.status.defense, 0.5f);
					// Integer Random.Range excludes the upper bound, so rate is 95 to 105 and
					// offset is -5 to 5.
					var rate = Random.Range(95, 106);
					var offset = Random.Range(-5, 6);

					// With attack 100 against defense 400, base_dmg is 0.5 and rate 100 gives 50,
					// so the result is 45 to 55; with base_dmg 0.1 the product 10 is raised to the
					// floor of 20, which gives 15 to 25.
					amount = Mathf.FloorToInt(Mathf.Max(20.0f, base_dmg * rate) + offset);
					amount = Mathf.Max(1.0f, amount);

				} else if (this is OutpostBehaviour) {
					// 相手が陣地
					var base_dmg  = (attacker.status.intellect * 0.08f) * ((attacker.status.cost / 20.0f) + 2.0f);
					var ranged_value = base_dmg / 10.0f;

					// With intellect 100, cost 40 and outpost defense 10, base_dmg is 8 * (2 + 2)
					// = 32, the spread is ±3.2, the floor gives 28 to 35, and dividing by 10 gives
					// 2.8 to 3.5.
					amount = Mathf.FloorToInt(base_dmg + Random.Range(-ranged_value, ranged_value)) / this.status.defense;
					amount = Mathf.Max(1.0f, amount);
				}
			} else if (attacker is OutpostBehaviour) {
				// 相手が陣地
				if (this is PartyBehaviour) {
					// 相手が軍人
					amount = 30.0f;
				} else if (this is OutpostBehaviour) {
					// 相手が陣地
				}
			}
		}

		if (this.netman) {
			// AllBuffered runs SyncDamage on every peer, this one included, and replays it for
			// peers that join later; the attacker travels as an actor id.
			this.networkView.RPC("SyncDamage", RPCMode.AllBuffered, this.gman.GetActorID(attacker), amount, indicate ? 1 : 0);
		} else {
			// Offline the damage is applied at once on this machine.
			this.ExecuteDamage(attacker, amount, indicate);
		}
		return;
	}
	[RPC] /* networkView.RPC() invoked */
	private void SyncDamage(int attackerID, float amount, int indicate) {
		// The attacker id is resolved back to an actor on the receiving peer before the shared
		// damage path runs.
		this.ExecuteDamage(this.gman.GetActorFromID(attackerID), amount, indicate == 1);
	}
	/// <summary>
	/// Re-checks life on each peer and then clamps HP to the range 0 to status.hp, so a heal of 100
	/// at 480 of 500 stops at 500 and an overkill stops at 0, which isDead then detects.
	/// </summary>
	private void ExecuteDamage(BattleActor attacker, float amount, bool indicate) {
		// 死活チェック
		if (this.isDead || (!this.enabled) || ((attacker != null) && attacker.isDead)) {
			return;
		}

		// ダメージを与える
		this.currentHP = Mathf.Clamp(this.currentHP - amount, 0.0f, this.status.hp);

		// ダメージ表示またはアラート
		if (indicate) {
			// 被ダメ
			if ((Network.peerType == NetworkPeerType.Disconnected && this.teamID == 0) || // 自分側
				( Network.isServer && this.teamID == 0) || // 自分側
				( Network.isClient && this.teamID == 1)    // 自分側
				) {
				// The red alert appears only for the local player's side: team 0 offline or on the
				// server, and team 1 on a client.
				this.StartCoroutine(this.DamageAlertCoroutine());
			}

			// ダメージ数値表示
			var pos = this.position + Vector3.up;
			// The number is drawn one unit above the actor's position.
			var offset = 0.0f;

			// 被ダメージ箇所がかぶらないように、既存のダメージ表示より上に表示する
			if (displayedDamage.Count > 0) {
				// The offset comes from the newest indicator's current local y: the first number
				// gets offset 0 and rises from 0 to 20, and if it is at y 10 when the next hit
				// lands, the new one starts at y -10 and rises to 10.
				offset = 20.0f - displayedDamage.Last().y;
			}

			// ダメージ表示
			var dmgInd = (Object.Instantiate(this.damageIndicator) as GameObject).GetComponent<DamageIndicator>();
			// Initialize truncates the amount to an integer and colours it as damage or healing.
			dmgInd.Initialize(amount, pos, offset);
			// 管理リストに登録
			displayedDamage.Add(dmgInd);
		}

		// Die runs exactly once, because the next call finds isDead true and returns early.
		if (this.isDead) {
			// こいつ死んだ
			this.Die();

			// 倒しました
			if (attacker is PartyBehaviour) {
				// The manager is found by object name here rather than through the gman field.
				var gman = GameObject.Find("GameManager").GetComponent<GameManager>();

				// ■撃破されました
				//
				// 被撃破
				// 撃破した者(キャラ):with:被撃破者(キャラ)
				// 撃破した者(キャラ)と被撃破者(キャラ)の一方もしくは両方について、情報密度の高いセリフがなかった場合に、ランダム再生。
				// ※被撃破者が軍人の場合に限る
				// ※同時撃破が発生した場合は主人公を優先し、主人公以外のが撃破された場合はヒロイン。
				if (this is PartyBehaviour && this.teamID == 0) {
					// CharA撃破キャラ、CharB被撃破キャラ
					gman.CheckBattleTrigger((tr, time, s, target) => tr.IsHitDefeated(time, s, target), this as PartyBehaviour, attacker);
				}

				// ■撃破しました
				// 撃破
				// 撃破した者(キャラ):on:被撃破者(キャラ)
				// 撃破した者(キャラ)について情報密度の高いセリフがなかった場合に、ランダム再生。
				// ※被撃破者が軍人の場合に限る
				// ※両成敗の場合に、自(撃破)>対(被撃破)>自(撃破)でセリフ再生。
				if (this.teamID == 1) {
					// CharA撃破者、CharB被撃破キャラ
					gman.CheckBattleTrigger((tr, time, s, target) => tr.IsHitDefeat(time, s, target), attacker as PartyBehaviour, this);
				}
			}
		} else {
			// 生きてるよ
			// 攻撃ヒット
			// 自キャラ(非アクティブ):on:敵キャラ
			// 自キャラ非アクティブ中に敵を攻撃したとき、情報密度の高いセリフがなかった時に、ランダム再生。
			if (attacker is PartyBehaviour && this.teamID == 1) {
				// CharA攻撃者
				var gman = GameObject.Find("GameManager").GetComponent<GameManager>();
				// Non-lethal hits on team 1 by a party trigger the attack voice line.
				gman.CheckBattleTrigger((tr, time, s, target) => tr.IsHitAttack(time, s, target), attacker as PartyBehaviour, this);
			}
		}
		return;
	}
	/// <summary>
	/// 表示リストの中に画面外にあるダメージ表示は消す
	/// </summary>
	private void LateUpdate() {
		// Only the front of the list is checked, so an inactive indicator behind an active one
		// waits until the older ones finish.
		while(true) {
			// 表示中のダメージがなくなるまで繰り返すので for は使わない

			if (displayedDamage.Count == 0) break; // ダメージ表示がない
			var dmgInd = displayedDamage[0];

			// DamageIndicator deactivates itself when its tween ends, and it is destroyed here.
			if (dmgInd.gameObject.active == false) {
				// 不可視(非アクティブ)になったので、リストから消しておく
				// (画面外に行くとスクリプトの実行が止まり、
				// 　管理対象から外れ、消去されない)
				Object.Destroy(dmgInd.gameObject);
				displayedDamage.RemoveAt (0);
			} else {
				// 一部あるいは全表示完了のものがあったら抜ける
				break;
			}
		}
	}


	/// <summary>
	/// 指定対象に攻撃する。指定秒数後にダメージが与えられる。
	/// </summary>
	public void DelayedDamage(BattleActor attacker, float amount, bool indicate, float delay) {
		// The delay runs on this actor's coroutine, so the damage is lost if this object is
		// disabled or destroyed before it ends.
		this.StartCoroutine(this.DelayedDamageCoroutine(attacker, amount, indicate, delay));
	}
	private IEnumerator DelayedDamageCoroutine(BattleActor attacker, float amount, bool indicate, float delay) {
		yield return new WaitForSeconds(delay);
		// Going through DoDamage means ownership, death and amount-0 formula rules are applied at
		// delivery time, not when the attack started.
		this.DoDamage(attacker, amount, indicate);
		yield break;
	}


	private IEnumerator DamageAlertCoroutine() {
		// The alert shows for 0.7 s in total: the tint starts at half-strength red and eases to
		// clear over 0.7 s while the scale pulses twice.
		this.damageAlert.renderer.enabled = true;
		this.damageAlert.renderer.material.SetColor("_TintColor", Color.red * 0.5f);
		iTween.ColorTo(this.damageAlert, iTween.Hash("color", Color.clear, "NamedColorValue", iTween.NamedValueColor._TintColor, "easeType", iTween.EaseType.easeInExpo, "time", 0.7f));
		this.damageAlert.transform.localScale = XZ_ZERO;
		// Each pulse snaps the scale back to XZ_ZERO and expands it to XZ_FIVE in 0.1 s.
		iTween.ScaleTo(this.damageAlert, iTween.Hash("scale", XZ_FIVE, "easeType", iTween.EaseType.easeOutQuart, "time", 0.1f));
		yield return new WaitForSeconds(0.2f);
		this.damageAlert.transform.localScale = XZ_ZERO;
		iTween.ScaleTo(this.damageAlert, iTween.Hash("scale", XZ_FIVE, "easeType", iTween.EaseType.easeOutQuart, "time", 0.1f));
		yield return new WaitForSeconds(0.5f);
		// The renderer is hidden once the fade has finished.
		this.damageAlert.renderer.enabled = false;
	}
}
