/*
 * Plays a player unit's wait, move and attack animations and fires its turret after a delay.
 * Attack starts a 0.5 s timer that Update counts down, and emission starts when it runs out. Idle
 * and Move clear the timer and stop the turret, which cancels a pending shot.
 */
using UnityEngine;

public class PlayerChar : BattleChar {
	const float FIRE_DELAY = 0.5f;
	const float ROTATION_PER_SEC = 1080;
	const float ANIMATION_FADE_LENGTH = 0.1f;
	
	protected override Vector3 TurretPosition {
		get {
			return new Vector3(-0.2f, 0, 0.75f);
		}
	}
	
	public override bool isMoving {
		get {
			return animation.IsPlaying("move");
		}
	}
	
	float fireTimer;
	
	public override void RotateTo(Vector3 direction) {
		// A zero frame time means the game is paused, so the facing is left as it is.
		if (Time.deltaTime == 0) {
			return;
		}

		direction.y = 0;
		Quaternion target = Quaternion.LookRotation(direction);
		Quaternion current = transform.parent.transform.rotation;
		// Turns by up to 1080 degrees a second, which is 18 degrees a frame at 60 fps.
		Quaternion next = Quaternion.RotateTowards(current, target, ROTATION_PER_SEC * Time.deltaTime);
		transform.parent.transform.rotation = next;
		// Turret velocity follows the new facing at BULLET_SPEED.
		turret.worldVelocity = next * Vector3.forward * BULLET_SPEED;
	}
		
	public override void Idle() {
		animation.CrossFade("wait", ANIMATION_FADE_LENGTH);
		fireTimer = 0;
		StopTurret();
	}
	
	public override void Move() {
		animation.CrossFade("move", ANIMATION_FADE_LENGTH);
		fireTimer = 0;
		StopTurret();
	}
	
	public override float Attack() {
		animation.CrossFade("atack1", ANIMATION_FADE_LENGTH);
		animation.CrossFadeQueued("wait", ANIMATION_FADE_LENGTH);
		fireTimer = FIRE_DELAY;
		StopTurret();
		return base.Attack();
	}
	
	void Start() {
		// The attack duration comes from the clip length. The wait clip starts at a random point
		// within its first second.
		attackTime = animation["atack1"].length;
		
		animation["wait"].time = Random.Range(0f, 1f);
	}
	
	protected override void Update() {
		base.Update();
		
		if (fireTimer > 0) {
			fireTimer -= Time.deltaTime;
			if (fireTimer <= 0) {
				turret.emit = true;
			}
		}
	}
}
