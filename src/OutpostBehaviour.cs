/*
 * Drives a fixed outpost actor. It links itself to its OutpostChar and animates the central
 * kanameishi and its light ring while alive. When a NetworkManager is present it sends attack and
 * death to every peer through RPCs; otherwise it runs them directly. Awake sets up status and HP
 * before Start, which broadcasts the team ID to children and adds auto-attack only on the peer
 * that controls this team. Death stops states and hit detection, then runs two roughly five-second
 * coroutines: one sinks and shakes the outpost, the other fires explosion bursts.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// 砦の挙動を規定するスクリプト
/// </summary>
public class OutpostBehaviour : BattleActor {

    public Transform kanameishi;            ///< 砦の要石のTransform（光が回る中央部）

    private Material circleMaterial;
    private OutpostChar outpostChar;
    private Vector3 initialPos;
    private Color teamColor;

    /// <summary>
    /// キャラクタの表示状態
    /// </summary>
    /// <value>砦キャラクタが見えているならtrue</value>
    public override bool isVisible {
        get { return outpostChar.isVisible; }
    }

    /// <summary>
    /// 砦の位置
    /// 同時にこのオブジェクト自体の位置にもなる
    /// </summary>
    /// <value>砦の位置</value>
    public override Vector3 position {
        get { return transform.position; }
    }

    private void Awake() {
        gman = FindObjectOfType(typeof(GameManager)) as GameManager;
        netman = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
        if(netman) {
            // The NetworkManager hands out the view ID keyed by this object's name.
            networkView.viewID = netman.RetrieveViewID(name);
        }

        outpostChar = GetComponent<OutpostChar>();
        outpostChar.actor = this;

        status = new Status(outpostChar.baseStatus);
        ResetHP();

        // World position saved as the base for the bobbing in Update.
        initialPos = kanameishi.position;
    }

    private void Start() {
        // Reaches SetTeamID on child components such as HitEffectBehaviour, which sets their layer
        // and tint.
        BroadcastMessage("SetTeamID", teamID);

        teamColor = BattleActor.GetTeamColor(teamID);
        circleMaterial = transform.FindChild("Light").renderer.material;
        circleMaterial.SetColor("_TintColor", teamColor);

        // The server controls team 0 and the client controls team 1, so this peer gives the
        // opposing outpost no auto-attack. Without networking both tests are false, so every
        // outpost gets one.
        if(Network.isServer && teamID == 1
         ||Network.isClient && teamID == 0) {
            return;
        }

        gameObject.AddComponent<CharStateAutoAttack>().Initialize(this);
    }

    private void Update() {
        if(isDead) {
            return;
        }

        // Spins at 10 degrees per second and bobs 0.3 units above and below its start height, with
        // a period of 2π seconds.
        kanameishi.Rotate(Vector3.forward, 10 * Time.deltaTime);
        kanameishi.position = initialPos + new Vector3(0, 0.3f * Mathf.Sin(Time.time), 0);

        // The ring's alpha pulses between 0.3 and 0.5, with four radians of phase per second.
        teamColor.a = 0.4f + Mathf.Sin(Time.time * 4) * 0.1f;
        circleMaterial.SetColor("_TintColor", teamColor);
    }

    /// <summary>
    /// 指定のキャラクタを攻撃する
    /// </summary>
    /// <param name="target">攻撃対象</param>
    public override void Attack(BattleActor target) {
        if(netman) {
            // With networking, every peer, this one too, adds the attack state from the RPC.
            networkView.RPC("AddAttackStateRP", RPCMode.All, gman.GetActorID(target));
        } else {
            gameObject.AddComponent<CharStateAttack>().Initialize(target, true);
        }
    }
    [RPC]
    private void AddAttackStateRP(int targetActorID) {
        // Each peer turns the actor ID back into its own BattleActor before adding the attack
        // state.
        gameObject.AddComponent<CharStateAttack>().Initialize(gman.GetActorFromID(targetActorID), true);
    }

    /// <summary>
    /// 砦の機能停止を処理する
    /// </summary>
    public override void Die() {
        if(netman) {
            // Only the owner broadcasts the death; every peer, the owner too, runs DieImpl from the RPC.
            if(networkView.isMine) {
                networkView.RPC("DieImpl", RPCMode.All);
            }
        } else {
            DieImpl();
        }
    }
    [RPC]
    private void DieImpl() {
        // A clear tint hides the team ring.
        circleMaterial.SetColor("_TintColor", Color.clear);

        StopAllCoroutines();
        SetOverlayColor(Color.clear);

        // Exits every state on the outpost and its children, including the auto-attack added in
        // Start.
        foreach(StateBase state in GetComponentsInChildren<StateBase>()) {
            state.ExitState();
        }

        // Disabling each hit effect turns off its collider, so the fallen outpost no longer takes
        // particle hits.
        foreach(HitEffectBehaviour hitEffect in GetComponentsInChildren<HitEffectBehaviour>()) {
            hitEffect.enabled = false;
        }

        StartCoroutine(Depop());
        StartCoroutine(Explode());
    }

    private IEnumerator Depop() {
        // Hides the renderer on the damage alert's parent.
        damageAlert.transform.parent.renderer.enabled = false;

        Vector3 basePos = transform.position;

        // Sinks the outpost 3 units over 5 seconds. The loop runs until the iTween component is
        // gone, jittering X and Z up to 0.1 around the base every 0.03 s while keeping the tweened
        // Y.
        iTween.MoveAdd(gameObject, iTween.Hash("y", -3, "easeType", "easeInQuart", "time", 5.0f));
        while(GetComponent<iTween>()) {
            transform.position = new Vector3(basePos.x + Random.Range(-0.1f, 0.1f), transform.position.y, basePos.z + Random.Range(-0.1f, 0.1f));
            yield return new WaitForSeconds(0.03f);
        }
    }

    private IEnumerator Explode() {
        ParticleEmitter smokeEmitter = transform.FindChild("Detailed Smoke").particleEmitter;

        smokeEmitter.emit = true;

        float startTime = Time.timeSinceLevelLoad;
        // The query is lazy, so it filters children by name again on every pass of the loop below.
        var emitters = GetComponentsInChildren<ParticleEmitter>().Where(e => e.gameObject.name.Contains("Explosion"));

        while(Time.timeSinceLevelLoad - startTime < 5) {
            foreach(ParticleEmitter emitter in emitters) {
                emitter.Emit();
            }
            // The integer form of Random.Range excludes its maximum, so the wait is 0.4, 0.8 or
            // 1.2 seconds.
            yield return new WaitForSeconds(Random.Range(1, 4) * 0.4f);
        }

        smokeEmitter.emit = false;
    }

    /// <summary>
    /// Only the kanameishi's meshes get the overlay colour, for example the hit flash.
    /// </summary>
    public override void SetOverlayColor(Color color) {
        foreach(MeshRenderer mr in kanameishi.GetComponentsInChildren<MeshRenderer>()) {
            mr.material.SetColor("_Overlay", color);
        }
    }
}
