/*
 * Runs a 20 s cooldown that starts full. FireScatteringBullet acts only when the cooldown is full
 * and the party is alive, and goes through a buffered RPC when networked. The shot empties the
 * cooldown, plays a sound, emits particles for 0.2 s and queues split damage on enemies within the
 * party's range.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class SkillScatteringBullet : SkillBase {
	const float COOLDOWN_TIME = 20;
	float damageRate = 1;
	float lowestDamage = 10;
	float timer;
	GameObject effect;
	GameManager gman;
	PartyBehaviour[] targets;
	
	public float rate {
		get {
			return timer / COOLDOWN_TIME;
		}
	}
	
	public override void InitNormal() {
		damageRate = 1;
		lowestDamage = 10;
	}

	public override void InitExtra() {
		damageRate = 0.5f;
		lowestDamage = 20;
	}
	
	void Start() {
		timer = COOLDOWN_TIME;
		gman = FindObjectOfType(typeof(GameManager)) as GameManager;
		// Loads the prefab for this team index plus one, places it one unit above the Leader child
		// and tints it with the team colour.
		effect = Instantiate(Resources.Load("ScatteringBullet " + (party.teamID + 1)) as GameObject) as GameObject;
		effect.transform.parent = party.transform.FindChild("Leader");
		effect.transform.localPosition = Vector3.up;
		effect.transform.localRotation = Quaternion.identity;
		effect.particleEmitter.renderer.material.SetColor("_TintColor", BattleActor.GetTeamColor(party.teamID));
		
		targets = FindObjectsOfType(typeof(PartyBehaviour)) as PartyBehaviour[];
		targets = targets.Where(t => t.teamID != party.teamID).ToArray();
	}
	
	void Update() {
		if (party.isDead) {
			// Death stops the particles, but the cooldown keeps filling unless the party is
			// frozen.
			effect.particleEmitter.emit = false;
		}
		if (party.isFreezing) {
			return;
		}
		
		timer = Mathf.Min(timer + Time.deltaTime, COOLDOWN_TIME);
	}

	public void FireScatteringBullet() {
		if (timer < COOLDOWN_TIME || party.isDead) {
			return;
		}
		
		if (Network.peerType != NetworkPeerType.Disconnected) {
			networkView.RPC("FireScatteringBulletImpl", RPCMode.AllBuffered);
		}
		else {
			FireScatteringBulletImpl();
		}
	}
	
	[RPC]
	void FireScatteringBulletImpl() {
		// The same 0.2 s as EmitCoroutine is passed as the damage delay.
		const float emitDuration = 0.2f;

		timer = 0;
		if (party.isVisible) {
			gman.soundManager.PlaySE(effect.audio.clip);
		}
		StartCoroutine(EmitCoroutine());
		
		var enemies = targets.Where(t => (t.position - party.position).magnitude <= party.status.range).ToArray();
		// Damage is divided by damageRate plus the number of enemies hit. For example, attack 40
		// gives 60, and against defense 20 that is 40. With two enemies this is 40/3 ≈ 13.3 at
		// normal, or 40/2.5 = 16 floored to 20 at extra.
		float delayedRate = damageRate + enemies.Length;
		foreach (var enemy in enemies) {
			enemy.DelayedDamage(party, Mathf.Max(lowestDamage, ((party.status.attack * 1.5f) - enemy.status.defense) / delayedRate), true, emitDuration);
		}
	}
	
	IEnumerator EmitCoroutine() {
		effect.particleEmitter.emit = true;
		yield return new WaitForSeconds(0.2f);
		effect.particleEmitter.emit = false;
	}
}
