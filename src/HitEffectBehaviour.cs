/*
 * Turns particle hits on this object's collider into feedback for the owning BattleActor: a burst
 * from a child emitter, an optional sound, and a brief white overlay flash. Awake makes sure a
 * collider exists and spawns the effect emitter as a child. Start then walks up the hierarchy to
 * find the actor that collisions report to. Enabling or disabling the component switches the
 * collider, which the owning actors use to turn hit detection off and on.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ヒットエフェクトのふるまいを規定するスクリプト
/// </summary>
public class HitEffectBehaviour : MonoBehaviour {

    public GameObject effectPrefab;     ///< ヒットエフェクトのプレハブ
    public GameObject pItemPrefab;      ///< ドロップアイテムのプレハブ

    private ParticleEmitter hitEffect;
    public BattleActor actor { get; private set; }

    /// <summary>
    /// アイテムの発生
    /// </summary>
    public void PItems() {
        Instantiate(pItemPrefab, transform.position, Quaternion.identity);
    }

    private void SetTeamID(int id) {
        gameObject.layer = BattleActor.GetTeamLayer(id);
        // The tint uses the opposing team's colour: with team IDs 0 and 1, 1 - id picks the other
        // team, so id 0 tints with team 1's colour. This runs when an owner's Start broadcasts
        // SetTeamID.
        hitEffect.renderer.material.SetColor("_TintColor", BattleActor.GetTeamColor(1 - id));
    }

    /// <summary>
    /// Checks t first and then each ancestor in turn. It returns the first BattleActor found, or
    /// null once it passes the root.
    /// </summary>
    private BattleActor FindParentActor(Transform t) {
        if(t == null) {
            return null;
        }

        BattleActor actor = t.GetComponent<BattleActor>();

        if(actor != null) {
            return actor;
        }

        return FindParentActor(t.parent);
    }

    private void OnEnable() {
        collider.enabled = true;
    }

    private void OnDisable() {
        collider.enabled = false;
    }

    private void Awake() {
        // 子Emitterの衝突判定を取る都合上、ここで自動的にColliderをつける（手動だと忘れがち）
        if(collider == null) {
            // A capsule of height 1 and radius 0.3 that lies along the local X axis (direction 0)
            // and is centred on this object.
            CapsuleCollider c = gameObject.AddComponent<CapsuleCollider>();
            c.height = 1.0f;
            c.radius = 0.3f;
            c.direction = 0;
            c.center = Vector3.zero;
        }

        // The emitter sits at this object's local origin, but its rotation is set in world space.
        GameObject effect = Instantiate(effectPrefab) as GameObject;

        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;
        effect.transform.rotation = Quaternion.identity;

        hitEffect = effect.particleEmitter;
    }

    private void Start() {
        actor = FindParentActor(transform);
    }

    private void OnParticleCollision(GameObject other) {
        // ヒットエフェクトを放出
        hitEffect.worldVelocity = (transform.position - other.transform.position).normalized * 2;
        hitEffect.Emit();
        if(hitEffect.audio != null && hitEffect.audio.enabled) {
            hitEffect.audio.Play();
        }

        // The coroutine runs on the actor, so the actor's StopAllCoroutines can cancel it.
        actor.StartCoroutine(HitColorEffect());
    }

    private IEnumerator HitColorEffect() {
        actor.SetOverlayColor(new Color(1, 1, 1, 0.6f));

        // Holds the flash for about one frame at 60 fps.
        yield return new WaitForSeconds(1.0f / 60);

        actor.SetOverlayColor(Color.clear);
    }
}
