/*
 * Component that applies one timed or permanent modifier to the BattleActor on the same object.
 * Initialize records type and amount, sets the end time, and adds the amount to the matching ex
 * field of the actor's Status, or instead stops movement or freezes animation; Dismiss undoes
 * exactly that and destroys the component. Update dismisses on expiry and heals every frame for
 * HealOverTime, and Dispell dismisses only the beneficial buffs on an actor. The actor's status
 * must exist before Initialize runs.
 */
using UnityEngine;

/// <summary>
/// バトルアクターにバフ効果を注入する
/// </summary>
[RequireComponent(typeof(BattleActor))]
public class BuffEffect : MonoBehaviour {
	public enum Type {
		HealOverTime,
		HPBonus,
		AttackBonus,
		DefenseBonus,
		IntellectBonus,
		RangeBonus,
		SpeedBonus,
		FireIntervalBonus,
		RepopIntervalBonus,
		DontMove,
		Invisible,
		InvalidateEnemySpell,
		SpecaCancel,
		Taunted,
		TheWorld,
	}
	private float endTime;
	private BattleActor target;

	/// <summary>
	/// エフェクトタイプ
	/// </summary>
	public Type type { get; private set; }
	/// <summary>
	/// エフェクトの影響の大きさ
	/// </summary>
	public float amount { get; private set; }

	/// <summary>
	/// 効果が良いもの（その他、悪い物）
	/// </summary>
	public bool isPositive { get {
		// Stat bonuses from HealOverTime through SpeedBonus count as good when positive, and the
		// two interval bonuses when negative (shorter waits); DontMove and later types never
		// count, so Dispell leaves them. For example SpeedBonus +2 and FireIntervalBonus -1 are
		// both positive.
		return ((this.type < Type.FireIntervalBonus) && (0.0f < this.amount))
			|| ((Type.FireIntervalBonus <= this.type) && (this.type < Type.DontMove) && (this.amount < 0));
	} }

	public void Initialize(Type type, float amount, float duration) {
		// 初期化
		this.type      = type;
		this.amount    = amount;
		// 終了時刻の指定がない場合は永続エフェクト
		if (0.0f <= duration) {
			// A negative duration leaves endTime at 0, which Update treats as permanent.
			this.endTime = Time.timeSinceLevelLoad + duration;
		}

		// Types with no case below change nothing here and are carried only by type and amount.
		this.target = this.GetComponent<BattleActor>();
		switch(type) {
		case Type.HPBonus:
			this.target.status.exHP    += amount;
			break;
		case Type.AttackBonus:
			this.target.status.exAttack += amount;
			break;
		case Type.DefenseBonus:
			this.target.status.exDefense += amount;
			break;
		case Type.IntellectBonus:
			this.target.status.exIntellect += amount;
			break;
		case Type.RangeBonus:
			this.target.status.exRange += amount;
			break;
		case Type.SpeedBonus:
			this.target.status.exSpeed += amount;
			break;
		case Type.FireIntervalBonus:
			this.target.status.exFireInterval += amount;
			// Resetting the intervals lets the characters fire at once, so the next Attack call
			// starts the new interval.
			if (this.target is PartyBehaviour) {
				// チームメンバ全員の攻撃間隔をリセットする
				foreach (var battleChar in this.target.GetComponentsInChildren<BattleChar>()) {
					battleChar.ResetAttackInterval();
				}
			} else {
				this.target.GetComponent<BattleChar>().ResetAttackInterval();
			}
			break;
		case Type.RepopIntervalBonus:
			this.target.status.exRepopInterval += amount;
			break;
		// Current move states are ended once; this does not stop new ones being added later.
		case Type.DontMove:
			foreach (var state in this.target.GetComponentsInChildren<BattleActor.MoveState>()) {
				state.ExitState();
			}
			break;
		case Type.TheWorld:
			// isFreezing keeps CharStateAttack alive until the freeze is dismissed.
			this.target.isFreezing = true;
			// 一時停止
			foreach (var animation in target.GetComponentsInChildren<Animation>()) {
				animation.Stop();
			}
			break;
		}
	}
	/// <summary>
	/// 効果を消去する
	/// </summary>
	public void Dismiss() {
		// Each case subtracts the same amount that Initialize added, so stacked buffs of one type
		// unwind independently.
		switch(type) {
		case Type.HPBonus:
			this.target.status.exHP    -= amount;
			break;
		case Type.AttackBonus:
			this.target.status.exAttack -= amount;
			break;
		case Type.DefenseBonus:
			this.target.status.exDefense -= amount;
			break;
		case Type.IntellectBonus:
			this.target.status.exIntellect -= amount;
			break;
		case Type.RangeBonus:
			this.target.status.exRange -= amount;
			break;
		case Type.SpeedBonus:
			this.target.status.exSpeed -= amount;
			break;
		case Type.FireIntervalBonus:
			this.target.status.exFireInterval -= amount;
			break;
		case Type.RepopIntervalBonus:
			this.target.status.exRepopInterval -= amount;
			break;
		case Type.DontMove:
			// When the buff ends, a party leader resets its fellows' follow state.
			if (this.target is PartyBehaviour) {
				// パーティリーダーの場合は退却状態をリセットする
				((PartyBehaviour)this.target).ResetFellowFollowState();
			}
			break;
		case Type.TheWorld:
			this.target.isFreezing = false;
			// アニメーション再生再開
			foreach (var animation in target.GetComponentsInChildren<Animation>()) {
				animation.Play();
			}
			break;
		}
		// Destroying the component stops further Update ticks for this buff.
		Destroy(this);
	}
	/// <summary>
	/// 効果の良いバフを消す
	/// </summary>
	public static void Dispell(BattleActor target) {
		// The components are fetched up front, so dismissing some during the loop does not change
		// what is visited.
		foreach (var effect in target.GetComponents<BuffEffect>()) {
			if (effect.isPositive) {
				effect.Dismiss();
			}
		}
	}

	// 時間経過に関するバフはUpdate()で扱う
	void Update () {
		// しょうもないけど重要な気がするので以下1行見落とさないこと
		if ((this.endTime != 0.0f) && (Time.timeSinceLevelLoad >= this.endTime)) {
			// 効果時間切れ
			this.Dismiss();
		} else if (this.type == Type.HealOverTime) {
			// Heals amount per second: with amount 10 and a frame of 0.02 s, DoDamage gets -0.2
			// with a null attacker, which skips the formula and the attacker death check.
			this.target.DoDamage(null, -(amount * Time.deltaTime), false);
		}
	}
}
