/*
 * Runs a party of two player characters, a leader and a fellow, as one BattleActor. Awake builds
 * both characters under wrapper objects, either from the BattleConfig teams or from the inspector
 * IDs. It also attaches heal and buff emitters, combines the two statuses and adds skills. Start
 * adds auto-attack on the controlling peer and makes the fellow follow the leader. Commands for
 * moving, following, attacking, switching, dying and repopping go to all peers as RPCs when a
 * NetworkManager exists, and run locally otherwise. Each frame the party heals near a living
 * friendly outpost and shows buff emitters. After death, a coroutine moves the party home and
 * repops it once the repop interval has passed.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// パーティ(プレイヤーキャラクタ2体の集合)の挙動を規定するスクリプト
/// </summary>
public class PartyBehaviour : BattleActor
{
    private const float RETURNBASE_DELAY = 3;       // 復活までの待機時間（秒）

    private static readonly Vector3 INITIAL_POS = new Vector3(0, 0.5f, 0);                 // 出撃時の初期位置（味方基地の少し手前）
    private static readonly Vector3 LEADER_START_OFFSET = Vector3.forward * 2; // 回転前リーダー部隊位置（出撃時位置基準）
    private static readonly Vector3 FELLOW_START_OFFSET = Vector3.forward * 1; // 回転前フェロー部隊位置（出撃時位置基準）

    public int partyID; // レベルエディタから設定

    /// <summary>
    /// Euler angles. ResetPosition turns both start offsets by this rotation.
    /// </summary>
    public Vector3 startRotation;                  ///< 初期体勢（2体での出撃になるが、それぞれの向きは原点と進軍方向ベクトルで決まるので1つのQuaternionで持たせる）

    public GameObject healEffect;
    public GameObject upperEffect;

    public OutpostBehaviour home;
    /// <summary>
    /// leaderChar always sits under the leader object, because SwitchLeaderCharImpl swaps the
    /// characters' parents together with these references.
    /// </summary>
    private PlayerChar leaderChar;
    private PlayerChar fellowChar;
    private GameObject leaderHeal;
    private GameObject fellowHeal;
    private GameObject leaderUpper;
    private GameObject fellowUpper;
    private CharStateAutoAttack leaderAttackState;
    private CharStateAutoAttack fellowAttackState;

    public CharDB.ID leaderID = new CharDB.ID();
    public CharDB.ID fellowID = new CharDB.ID();

    private float repopTimer;

    public GameObject leader { get; private set; }     ///< リーダーキャラのゲームタグ
    public GameObject fellow { get; private set; }     ///< フォローキャラのゲームタグ

    public bool isAutoAttack { get; private set; }      ///< 自動迎撃中か

    public bool isIdle {
        // Only the leader's state counts.
        get { return !leaderChar.isMoving && !leaderChar.isAttacking; }
    }

    public GameObject specaPrefab {     ///< とっておき用のプレハブ
        get { return leaderChar.baseStatus.speca; }
    }

    public CharStatus leaderStatus {    ///< リーダー側のステータス
        get { return leaderChar.baseStatus; }
    }

    public CharStatus fellowStatus {    ///< フォロー側のステータス
        get { return fellowChar.baseStatus; }
    }

    /// <summary>
    /// 部隊の可視状態
    /// リーダーもしくはフォローが見えるならtrue
    /// </summary>
    public override bool isVisible {
        get { return leaderChar.isVisible || fellowChar.isVisible; }
    }

    /// <summary>
    /// リスポーンまでの残り秒数
    /// </summary>
    public int timeToRepop {
        // Rounds the remaining time up: with an interval of 10 and 7.2 seconds elapsed, the result
        // is 3.
        get { return Mathf.CeilToInt(status.repopInterval - repopTimer); }
    }

    /// <summary>
    /// リーダーの位置
    /// 隊列が決まっているので代表としてリーダーの位置を返す
    /// </summary>
    public override Vector3 position {
        // Falls back to the origin when leader is unset, as happens when Awake finds an empty team
        // slot.
        get { return leader != null ? leader.transform.position : Vector3.zero; }
    }

    /// <summary>
    /// 回復エフェクトの放出状態を返す
    /// </summary>
    public bool isHealing {
        // The getter reads only the leader's emitter, while the setter keeps both in step.
        get { return leaderHeal.particleEmitter.emit; }
        set {
            leaderHeal.particleEmitter.emit = value;
            fellowHeal.particleEmitter.emit = value;
        }
    }

    /// <summary>
    /// 微上昇エフェクトの放出状態を返す
    /// </summary>
    public bool isUpper {
        get { return leaderUpper.particleEmitter.emit; }
        set {
            leaderUpper.particleEmitter.emit = value;
            fellowUpper.particleEmitter.emit = value;
        }
    }

    protected override void GameOver(GameManager.FinishState finishState) {
        base.GameOver(finishState);

        StopAllCoroutines();
        SetOverlayColor(Color.clear);
    }

    /// <summary>
    /// キャラゲームタグからCharクラスを探してきて、キャラクタゲームタグを用意する
    /// </summary>
    /// <param name="playerChar">探してきたPlayerChar</param>
    /// <param name="name">ゲームタグのName</param>
    /// <param name="charID">キャラID</param>
    /// <returns>用意したゲームタグ</returns>
    private GameObject CharObjectFactory(out PlayerChar playerChar, string name, CharDB.ID charID) {
        // The character instance goes under this wrapper so that swaps can move characters between
        // the Leader and Fellow objects.
        GameObject charObject = new GameObject();
        charObject.name = name;
        charObject.transform.parent = transform;

        // Finds the CharDBHolder in the scene and lets its database create the character for
        // charID.
        var instance = (FindObjectOfType(typeof(CharDBHolder)) as CharDBHolder).database.InstantiateChar(charID);
        instance.transform.position = INITIAL_POS;
        instance.transform.parent = charObject.transform;

        playerChar = instance.GetComponent<PlayerChar>();
        playerChar.actor = this;

        return charObject;
    }

    /// <summary>
    /// キャラゲームタグの線下につけるエフェクトのエミッタを用意する
    /// </summary>
    /// <param name="leaderEmitter">リーダー側につける用の複製保持</param>
    /// <param name="fellowEmitter">フォロー側につける用の複製保持</param>
    /// <param name="prefab">複製するエミッタ</param>
    /// <param name="offset">キャラクタからのオフセット</param>
    private void InstantiateParticleEmitter(out GameObject leaderEmitter, out GameObject fellowEmitter, GameObject prefab, Vector3 offset) {
        // Each character gets its own copy at the same local offset, so both effects follow their
        // character.
        leaderEmitter = Instantiate(prefab) as GameObject;
        leaderEmitter.transform.parent = leader.transform;
        leaderEmitter.transform.localPosition = offset;

        fellowEmitter = Instantiate(prefab) as GameObject;
        fellowEmitter.transform.parent = fellow.transform;
        fellowEmitter.transform.localPosition = offset;
    }

    private void Awake() {
        gman = FindObjectOfType(typeof(GameManager)) as GameManager;
        netman = FindObjectOfType(typeof(NetworkManager)) as NetworkManager;
        if(netman != null) {
            networkView.viewID = netman.RetrieveViewID(name);
        }
        
        BattleConfig config = FindObjectOfType(typeof(BattleConfig)) as BattleConfig;

        if(config != null) {
            // BattleConfig経由ならチーム編成から生成
            CharStatus[][][] teams = config.GetTeams();
            // teams is indexed by team, then party, then slot (0 for the leader, 1 for the
            // fellow). An empty leader slot deactivates the whole party and skips the rest of
            // Awake.
            if(teams[teamID][partyID][0] == null) {
                gameObject.SetActiveRecursively(false);
                return;
            }
            leader = CharObjectFactory(out leaderChar, "Leader", teams[teamID][partyID][0].charID);
            fellow = CharObjectFactory(out fellowChar, "Fellow", teams[teamID][partyID][1].charID);
        } else {
            // LevelEditor / Local経由の場合は生成していないので、ここで生成
            leader = CharObjectFactory(out leaderChar, "Leader", leaderID);
            fellow = CharObjectFactory(out fellowChar, "Fellow", fellowID);
        }

        InstantiateParticleEmitter(out leaderHeal, out fellowHeal, healEffect, Vector3.up * 0.5f);
        InstantiateParticleEmitter(out leaderUpper, out fellowUpper, upperEffect, Vector3.up * 0.2f);

        // The party status is built from both characters' base statuses. It drives HP, the repop
        // interval and the cost used on death.
        status = new Status(leaderChar.baseStatus, fellowChar.baseStatus);

        // リーダーとフォローのペアでの有効化を基本とする
        SkillType[] leaderSkillNames = leaderChar.baseStatus.skill;
        SkillType[] fellowSkillNames = fellowChar.baseStatus.skill;

        // 重複無しスキル追加
        foreach(SkillType skillName in leaderSkillNames.Except(fellowSkillNames)) {
            if(skillName == SkillType.SkillNone) {
                continue;
            }
            // The component is added by type name, so each SkillType name must match a SkillBase
            // component class.
            SkillBase skill = gameObject.AddComponent(skillName.ToString()) as SkillBase;
            skill.InitNormal();
        }

        // 重複スキル追加
        foreach(SkillType skillName in leaderSkillNames.Intersect(fellowSkillNames)) {
            if(skillName == SkillType.SkillNone) {
                continue;
            }
            SkillBase skill = gameObject.AddComponent(skillName.ToString()) as SkillBase;
            skill.InitExtra();
        }

        // Auto-attack starts on. Start copies this flag into the attack states.
        isAutoAttack = true;

        // Places the characters at home and fills HP before Start runs.
        ResetPosition();
        ResetHP();
    }

    private void Start() {
        BroadcastMessage("SetTeamID", teamID);

        // 自動攻撃モードのインスタンス生成
        if(Network.isServer && teamID == 1
         ||Network.isClient && teamID == 0) {
            // 相手側のパーティは自動攻撃しない
        } else {
            leaderAttackState = leader.AddComponent<CharStateAutoAttack>();
            leaderAttackState.Initialize(this);
            leaderAttackState.isActive = isAutoAttack;

            fellowAttackState = fellow.AddComponent<CharStateAutoAttack>();
            fellowAttackState.Initialize(this);
            fellowAttackState.isActive = isAutoAttack;
        }

        ResetFellowFollowState();
    }

    /// <summary>
    /// Adds a fresh follow state each call, keeping the fellow 2.5 units behind the leader.
    /// RepopImpl exits all states and then calls Start, which calls this again.
    /// </summary>
    public void ResetFellowFollowState() {
        // リーダーへの追尾
        fellow.AddComponent<CharStateFollow>().Initialize(status, this, 2.5f);
    }

    private void Update() {
        if(isDead) {
            // A dead party pulses a dark overlay whose alpha swings between 0.3 and 0.7, one cycle
            // every 2 seconds.
            SetOverlayColor(new Color(0, 0, 0, 0.5f + Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI) * 0.2f));
        }

        // ポーズ中でも回復・復活させないように
        if(Time.deltaTime > 0) {
            // 拠点回復を確認
            isHealing = false;
            // Only the first living friendly outpost found within range heals the party.
            foreach(OutpostBehaviour outpost in FindObjectsOfType(typeof(OutpostBehaviour)) as OutpostBehaviour[]) {
                if(outpost.teamID == teamID && !outpost.isDead) {
                    float sqrDist = (outpost.position - position).sqrMagnitude;
                    // Comparing squared distances avoids a square root; the range is 3 units.
                    const float RECOVER_SQR_DIST = 3 * 3;
                    if(sqrDist < RECOVER_SQR_DIST) {
                        isHealing = true;
                        // Passes negative damage of about 16.7 per second, scaled by frame time,
                        // as the outpost recovery.
                        DoDamage(outpost, -1f / 0.06f * Time.deltaTime, false);
                        break;
                    }
                }
            }

            // バフの各効果
            isUpper = false;
            // Each buff overwrites isUpper, so the last matching buff decides it. HealOverTime
            // only turns healing on.
            foreach(BuffEffect buff in GetComponents<BuffEffect>()) {
                switch(buff.type) {
                    case BuffEffect.Type.HealOverTime:
                        isHealing = true;
                        break;
                    case BuffEffect.Type.HPBonus:
                    case BuffEffect.Type.AttackBonus:
                    case BuffEffect.Type.DefenseBonus:
                    case BuffEffect.Type.IntellectBonus:
                    case BuffEffect.Type.RangeBonus:
                    case BuffEffect.Type.SpeedBonus:
                        isUpper = buff.amount > 0;
                        break;
                    case BuffEffect.Type.FireIntervalBonus:
                    case BuffEffect.Type.RepopIntervalBonus:
                        isUpper = buff.amount < 0;  // 数値が小さいほうがステータスが上になる
                        break;
                    default:
                        isUpper = false;    // 弱体化
                        break;
                }
            }
        }
    }

    private void ResetPosition() {
        // With startRotation (0,90,0), LEADER_START_OFFSET (0,0,2) becomes (2,0,0). The leader
        // starts 2 units from home and the fellow 1 unit, both along the turned forward.
        Quaternion rotation = Quaternion.Euler(startRotation);

        leader.transform.position = home.position + rotation * LEADER_START_OFFSET;
        leader.transform.rotation = rotation;

        fellow.transform.position = home.position + rotation * FELLOW_START_OFFSET;
        fellow.transform.rotation = rotation;
    }

    /// <summary>
    /// リーダーとフォローを入れ替える
    /// </summary>
    public void SwitchLeaderChar() {
        if(netman) {
            networkView.RPC("SwitchLeaderCharImpl", RPCMode.All);
        } else {
            SwitchLeaderCharImpl();
        }
    }
    [RPC]
    private void SwitchLeaderCharImpl() {
        // Swaps world position, rotation and parent, so each character takes the other's place and
        // wrapper.
        Vector3 swapPosition = leaderChar.transform.position;
        Quaternion swapRotation = leaderChar.transform.rotation;
        Transform swapParent = leaderChar.transform.parent;

        leaderChar.transform.position = fellowChar.transform.position;
        leaderChar.transform.rotation = fellowChar.transform.rotation;
        leaderChar.transform.parent = fellowChar.transform.parent;

        fellowChar.transform.position = swapPosition;
        fellowChar.transform.rotation = swapRotation;
        fellowChar.transform.parent = swapParent;

        // 紐付けは逆転

        PlayerChar swapChar = leaderChar;
        // Keeps leaderChar pointing at the character now under the leader object.
        leaderChar = fellowChar;
        fellowChar = swapChar;

        // 行動中でなければ待機状態にする
        if(leader.GetComponent<ActionState>() == null) {
            leaderChar.Idle();
        }
    }

    /// <summary>
    /// 即時転換
    /// </summary>
    public void SwitchAutoAttack() {
        if(netman) {
            networkView.RPC("SwitchAutoAttackImpl", RPCMode.All);
        } else {
            SwitchAutoAttackImpl();
        }
    }
    [RPC]
    private void SwitchAutoAttackImpl() {
        // Runs on every peer through the RPC. Null checks skip the attack states that exist only
        // on the controlling peer.
        isAutoAttack = !isAutoAttack;
        if(leaderAttackState) {
            leaderAttackState.isActive = isAutoAttack;
        }
        if(fellowAttackState) {
            fellowAttackState.isActive = isAutoAttack;
        }
    }

    /// <summary>
    /// 攻撃ロック中か
    /// </summary>
    public bool isTargetLock {
        get { return !isDead && leaderAttackState.lockTarget != null && !leaderAttackState.lockTarget.isDead; }
    }

    /// <summary>
    /// ロックしているターゲット
    /// </summary>
    public BattleActor lockTarget {
        get { return leaderAttackState.lockTarget; }
    }

    /// <summary>
    /// ターゲットをロックする
    /// 解除するならnullを指定
    /// </summary>
    /// <param name="target">ロック対象</param>
    public void LockTarget(BattleActor target) {
        // Both characters share one lock target, and passing null clears it.
        leaderAttackState.lockTarget = target;
        fellowAttackState.lockTarget = target;
    }

    /// <summary>
    /// 指定の場所に進行する
    /// </summary>
    /// <param name="dest">進行場所</param>
    public void MoveTo(Vector3 dest) {
        // A DontMove or Taunted buff blocks the order on the calling peer before any RPC is sent.
        foreach(BuffEffect buff in GetComponents<BuffEffect>()) {
            if(buff.type == BuffEffect.Type.DontMove
              || buff.type == BuffEffect.Type.Taunted) {
                return;
            }
        }

        if(netman) {
            networkView.RPC("MoveToImpl", RPCMode.All, dest);
        } else {
            MoveToImpl(dest);
        }
    }
    [RPC]
    private void MoveToImpl(Vector3 dest) {
        // スキルステートが入っている場合もMoveStateからは抜けるので所持を確認
        CharStateMoveTo state = leader.GetComponent<CharStateMoveTo>();

        // An existing move-to state is reused with the new destination. Otherwise all move states
        // are exited first, so the leader runs only one.
        if(state == null) {
            foreach(MoveState moveState in leader.GetComponents<MoveState>()) {
                moveState.ExitState();
            }
            state = leader.AddComponent<CharStateMoveTo>();
        }

        state.Initialize(status, dest);
    }

    /// <summary>
    /// 指定のキャラを追尾する
    /// </summary>
    /// <param name="target">追尾対象</param>
    public void Follow(BattleActor target) {
        foreach(BuffEffect buff in GetComponents<BuffEffect>()) {
            if(buff.type == BuffEffect.Type.DontMove
              || buff.type == BuffEffect.Type.Taunted) {
                return;
            }
        }

        if(netman) {
            networkView.RPC("FollowImpl", RPCMode.All, gman.GetActorID(target));
        } else {
            FollowImpl(target);
        }
    }
    [RPC]
    private void FollowImpl(int actorID) {
        // Over the network the target travels as an actor ID and is resolved back on each peer.
        FollowImpl(gman.GetActorFromID(actorID));
    }
    private void FollowImpl(BattleActor target) {
        foreach(MoveState moveState in leader.GetComponents<MoveState>()) {
            moveState.ExitState();
        }
        // A null target only stops the leader's movement.
        if(target != null) {
            // The leader follows at 5 units, while the fellow keeps 2.5 units from the leader.
            leader.AddComponent<CharStateFollow>().Initialize(status, target, 5);
        }
    }

    /// <summary>
    /// 指定のキャラクタを攻撃する
    /// </summary>
    /// <param name="target">攻撃対象</param>
    public override void Attack(BattleActor target) {
        if(netman) {
            networkView.RPC("AddAttackStateRP", RPCMode.All, gman.GetActorID(target));
        } else {
            // Both characters attack the target, and the second argument is true only for the
            // leader.
            leader.AddComponent<CharStateAttack>().Initialize(target, true);
            fellow.AddComponent<CharStateAttack>().Initialize(target, false);
        }
    }
    [RPC]
    private void AddAttackStateRP(int targetActorID) {
        BattleActor target = gman.GetActorFromID(targetActorID);
        leader.AddComponent<CharStateAttack>().Initialize(target, true);
        fellow.AddComponent<CharStateAttack>().Initialize(target, false);
    }

    /// <summary>
    /// 殲滅を処理する
    /// </summary>
    public override void Die() {
        if(netman) {
            if(networkView.isMine) {
                networkView.RPC("DieImpl", RPCMode.All);
            }
        } else {
            DieImpl();
        }
    }
    [RPC]
    private void DieImpl() {
        // The damage alert's parent turns gray while the party is dead, and RepopImpl restores the
        // team colour.
        damageAlert.transform.parent.renderer.material.color = Color.gray;

        // The opposing team gains cost / 40 of special power; a cost of 120 gives 3.
        gman.AddSpecaPower(1 - teamID, status.cost / 40.0f);

        gman.RetreatCutin(this);

        // スタンを含む各種ステートは生存している必要があるので強制中断する
        StopAllCoroutines();
        // Clears any hit flash left on the characters.
        SetOverlayColor(Color.clear);

        // オブジェクトに引っ付いているバフをディスペルする
        foreach(BuffEffect buff in GetComponents<BuffEffect>()) {
            buff.Dismiss();
        }

        foreach(StateBase state in GetComponentsInChildren<StateBase>()) {
            state.ExitState();
        }

        foreach(HitEffectBehaviour hitEffect in GetComponentsInChildren<HitEffectBehaviour>()) {
            // Each hit effect drops its item prefab at its own position before hit detection is
            // switched off.
            hitEffect.PItems();
            hitEffect.enabled = false;
        }

        // The characters stay hidden until ReturnBaseCoroutine shows them again at home.
        leader.SetActiveRecursively(false);
        fellow.SetActiveRecursively(false);

        leaderChar.ResetAttackInterval();
        fellowChar.ResetAttackInterval();

        // Starts after StopAllCoroutines above, so the return coroutine is not cancelled with the
        // rest.
        StartCoroutine(ReturnBaseCoroutine());
    }

    /// <summary>
    /// 拠点に戻る
    /// </summary>
    public void Repop() {
        // Only the owning view sends the repop on a networked peer.
        if(netman) {
            if(networkView.isMine) {
                networkView.RPC("RepopImpl", RPCMode.All);
            }
        } else {
            RepopImpl();
        }
    }
    [RPC]
    private void RepopImpl() {
        damageAlert.transform.parent.renderer.material.color = BattleActor.GetTeamColor(teamID);

        // Stops the overlay pulse and any coroutine still running, ReturnBaseCoroutine included.
        StopAllCoroutines();
        SetOverlayColor(Color.clear);

        foreach(StateBase state in GetComponentsInChildren<StateBase>()) {
            state.ExitState();
        }

        foreach(HitEffectBehaviour hitEffect in GetComponentsInChildren<HitEffectBehaviour>()) {
            hitEffect.enabled = true;
        }

        leader.SetActiveRecursively(true);
        fellow.SetActiveRecursively(true);

        leaderChar.Idle();
        fellowChar.Idle();

        ResetHP();
        // Calling Start again re-broadcasts the team ID and adds new auto-attack and follow
        // states, which replace those exited above. The new auto-attack states take the current
        // isAutoAttack.
        Start();
    }

    /// <summary>
    /// 拠点への帰還と復活までの待機を行う
    /// 復帰時間が3秒以上あるなら3秒待ってから拠点に戻し、残りの復帰時間を待つ
    /// </summary>
    private IEnumerator ReturnBaseCoroutine() {
        // Take an interval of 10: the party waits 3 s where it fell, then moves home, then waits 7
        // more seconds. With an interval under 3, the first loop is skipped.
        repopTimer = 0;

        float startTime = Time.timeSinceLevelLoad;
        while(Time.timeSinceLevelLoad - startTime < RETURNBASE_DELAY
            && status.repopInterval >= RETURNBASE_DELAY) { // 復帰時間が短くなっているのに3秒以上待機するのを防ぐ
            repopTimer = Time.timeSinceLevelLoad - startTime;
            yield return null;
        }

        // 待機中に拠点が落ちていることがあるかもしれないので
        if(home.isDead) {
            // Falls back to the team's homebase.
            home = gman.GetHomebase(teamID);
        }

        // The characters reappear at home and stand idle while the rest of the interval runs.
        ResetPosition();
        leader.SetActiveRecursively(true);
        fellow.SetActiveRecursively(true);
        leaderChar.Idle();
        fellowChar.Idle();

        // 3秒間の待ち完了後、正式な復帰待機時間（通常・短縮）が過ぎるまで待機する
        while(Time.timeSinceLevelLoad - startTime < status.repopInterval) {
            repopTimer = Time.timeSinceLevelLoad - startTime;
            yield return null;
        }

        // On a networked peer only the owned view sends the RPC, which every peer then runs; the others wait
        // for that RPC.
        Repop();
    }

    public override void SetOverlayColor(Color color) {
        // Only the skinned meshes of the two characters get the overlay colour.
        foreach(SkinnedMeshRenderer smr in leaderChar.GetComponentsInChildren<SkinnedMeshRenderer>()) {
            smr.material.SetColor("_Overlay", color);
        }
        foreach(SkinnedMeshRenderer smr in fellowChar.GetComponentsInChildren<SkinnedMeshRenderer>()) {
            smr.material.SetColor("_Overlay", color);
        }
    }
}
