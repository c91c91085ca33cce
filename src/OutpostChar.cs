/*
 * Fires the outpost's turret emitter. Attack arms a short timer that switches emission on once it
 * runs out, and each attack cycle lasts a fixed FIRE_DURATION. Idle and Move cancel firing.
 */
using UnityEngine;

/// <summary>
/// 砦のキャラクタの挙動を規定するスクリプト
/// </summary>
public class OutpostChar : BattleChar {

    private const float FIRE_DELAY = 0.016f;
    private const float FIRE_DURATION = 1;

    protected override Vector3 TurretPosition { get { return new Vector3(0, 1.25f, 0); } }
    public override bool isMoving { get { return false; } }

    float fireTimer;

    public override void RotateTo(Vector3 direction) {
        // Flattening Y keeps shots level. Setting the velocity aims at once, with no turning.
        direction.y = 0;

        // 即時回転
        turret.worldVelocity = direction.normalized * BULLET_SPEED;
    }

    public override void Idle() {
        fireTimer = 0;
        turret.emit = false;
    }

    public override void Move() {
        fireTimer = 0;
        turret.emit = false;
    }

    public override float Attack() {
        // Emission stays off until Update counts this roughly one-frame delay down to zero.
        fireTimer = FIRE_DELAY;
        turret.emit = false;
        return base.Attack();
    }

    private void Start() {
        // Sets the attack cycle to 1 second for every attack.
        attackTime = FIRE_DURATION;     // Attack()を呼んでから攻撃完了までの時間は一定
    }

    protected override void Update() {
        base.Update();

        if(fireTimer > 0) {
            fireTimer -= Time.deltaTime;
            // Fires once the delay has passed. Emission stays on until Idle, Move or the next
            // Attack turns it off.
            if(fireTimer <= 0) {
                turret.emit = true;
            }
        }
    }
}
