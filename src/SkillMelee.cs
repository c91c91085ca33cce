/*
 * Runs a cooldown that fills to 15 s, or 10 s for the extra version. When the cooldown is full and
 * the party is alive, it strikes the first living enemy party within reach. The rate value drives
 * the melee gauge. Targets are parties of other teams, found once in Start.
 */
using UnityEngine;
using System.Linq;

public class SkillMelee : SkillBase {
	/// <summary>
	/// This is compared with sqrMagnitude, so the real reach is about 1.22 units.
	/// </summary>
	const float SQR_MELEE_RANGE = 1.5f;
	GameObject effect;
	float damageRate = 1;
	float lowestDamage = 10;
	float meleeTimer;
	float timer;
	GameManager gman;
	PartyBehaviour[] targets;
	
	public float rate {
		get {
			return timer / meleeTimer;
		}
	}
	
	public override void InitNormal() {
		meleeTimer = timer = 15;
		damageRate = 1.25f;
		lowestDamage = 10;
	}

	public override void InitExtra() {
		meleeTimer = timer = 10;
		damageRate = 1.5f;
		lowestDamage = 20;
	}
	
	void Start() {
		gman = FindObjectOfType(typeof(GameManager)) as GameManager;
		effect = Resources.Load("MeleeEffect") as GameObject;
		targets = FindObjectsOfType(typeof(PartyBehaviour)) as PartyBehaviour[];
		targets = targets.Where(t => t.teamID != party.teamID).ToArray();
	}
	
	void MeleeAttack(BattleActor enemy) {
		if (Network.peerType != NetworkPeerType.Disconnected) {
			// Only the owner's copy strikes: sent buffered to all peers, enemy identified by actor
			// ID, so every peer applies the same hit once and late joiners replay it.
			if (networkView.isMine) {
				networkView.RPC("MeleeAttackRP", RPCMode.AllBuffered, gman.GetActorID(enemy));
			}
		}
		else {
			MeleeAttackImpl(enemy);
		}
	}
	
	[RPC]
	void MeleeAttackRP(int actorID) {
		MeleeAttackImpl(gman.GetActorFromID(actorID));
	}
	
	void MeleeAttackImpl(BattleActor enemy) {
		//接近攻撃を仕掛ける。
		timer = 0;
		if (party.isVisible) {
			gman.soundManager.PlaySE(effect.audio.clip);
		}
		Instantiate(effect, enemy.position + Vector3.up, Quaternion.identity);
		// For example, attack plus defense of 40 at rate 1.25 gives 50. Against an enemy total of
		// 30 that is 20, halved to 10, and floored at lowestDamage.
		float damage = ((party.status.attack + party.status.defense) * damageRate) - (enemy.status.attack + enemy.status.defense);
		enemy.DoDamage(party, Mathf.Max(lowestDamage, damage * 0.5f), true);
	}
	
	void Update() {
		if (party.isFreezing) {
			return;
		}
		
		// Capping at meleeTimer keeps rate at no more than 1. A frozen party's timer does not
		// advance.
		timer = Mathf.Min(timer + Time.deltaTime, meleeTimer);
		if (timer < meleeTimer || party.isDead) {
			return;
		}
		
		//敵単体に近接攻撃を仕掛ける。
		var pos = party.position;
		var enemies = targets.Where(t => !t.isDead && (t.position - pos).sqrMagnitude < SQR_MELEE_RANGE);
		if (enemies.Count() > 0) {
			var enemy = enemies.First();
			MeleeAttack(enemy);
		}
	}
}
