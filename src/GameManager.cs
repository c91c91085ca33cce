/*
 * Runs one battle scene, switching between single play and networked play. Awake wires the player
 * and COM controllers, the enemy event-trigger targets and a name-sorted actor list by battle
 * config and network role. Start builds HP panels, minimap markers and shadows, then WaitForReady
 * keeps controllers off until the HUD scene, all peers, the fade-in and any opening event are
 * done. LateUpdate then plays queued cutins one at a time, counts down the timer, fires timed
 * triggers, regenerates special-skill power and, on the server or in single play, decides the
 * result. The result reaches GameOver through BroadcastMessage, by RPC when networked, and EndGame
 * then loads the next scene.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Battle 画面中において、ゲーム全体を管理するクラスです。
/// 一人プレイと多人数プレイの挙動を切り替えます。
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class GameManager : MonoBehaviour {

	#region ゲームオブジェクト

	/// <summary>
	/// チーム1（プレイヤー側）のアクター群をまとめたゲームオブジェクト
	/// </summary>
	public GameObject team1;

	/// <summary>
	/// チーム2（COM側）のアクター群をまとめたゲームオブジェクト
	/// </summary>
	public GameObject team2;

	/// <summary>
	/// プレイヤー用の行動制御クラスを持つゲームオブジェクト
	/// </summary>
	public GameObject playerController;
	
	/// <summary>
	/// COM用の行動制御クラスを持つゲームオブジェクト
	/// </summary>
	public GameObject enemyController;
	
	/// <summary>
	/// プレイヤーのパーティHPパネルのゲームオブジェクト
	/// </summary>
	public GameObject partyHP;
	
	/// <summary>
	/// リュックボイスの演出を持ったゲームオブジェクト
	/// </summary>
	public GameObject retreatCutin;

	/// <summary>
	/// 勝敗などの通知テロップのゲームオブジェクト
	/// </summary>
	public GameObject notifyPanel;

	/// <summary>
	/// ミニマップのマーカーのゲームオブジェクト
	/// </summary>
	public GameObject minimapMarkerPrefab;
	
	/// <summary>
	/// 高度0に対象がいることを示す影オブジェクト
	/// </summary>
	public GameObject shadowBlob;
	
	#endregion
	
	#region サウンド

	/// <summary>
	/// 効果音の制御クラス
	/// </summary>
	public SoundManager soundManager;
	
	/// <summary>
	/// 開幕音楽
	/// </summary>
	public AudioClip IntroBGM;
	
	/// <summary>
	/// メイン音楽
	/// </summary>
	public AudioClip MainBGM;
	
	/// <summary>
	/// 勝利時の音楽
	/// </summary>
	public AudioClip WinBGM;
	
	/// <summary>
	/// 敗北時の音楽
	/// </summary>
	public AudioClip LoseBGM;
	
	/// <summary>
	/// スペシャルスキル発動時に再生する効果音
	/// </summary>
	public AudioClip SpecaSE;

	/// <summary>
	/// リュック発動時に再生する効果音
	/// </summary>
	public AudioClip PchunSE;

	/// <summary>
	/// 制限時間が減った時に再生する効果音
	/// </summary>
	public AudioClip TimeUpSE;

	#endregion
	
	/// <summary>
	/// GameOver picks the panel and music from this; Team1Won and Team2Won also kill the losing
	/// homebase, then fall through to the matching time-up case.
	/// </summary>
	public enum FinishState {
		NotYet = 0,		// 継続中
		Team1Won,		// プレイヤー側勝利(時間切れ以外)
		Team1WonTimeUp,	// プレイヤー側勝利(時間切れ)
		Team2Won,		// COM側勝利(時間切れ以外)
		Team2WonTimeUp,	// COM側勝利(時間切れ)
		Draw,			// 引き分け
	}

	// フェードにかかる時間
	private const float FADE_TIME = 1.0f;

	/// <summary>
	/// Seconds the opening notification stays up before WaitForReady enables the controllers.
	/// </summary>
	private const float START_TIME = 4.0f;

	// 戦闘終了時イベントが終了するまでの時間
	private const float END_TIME = 10.0f;

	// 基本0.5秒ごとに1進む制限時間を何倍速で減らすか
	private const float GAME_TIMER_SCALE = 1.0f;
	
	// スペシャルスキルパワーの定数
	private const float SPECA_POWER_MAX = 12.0f;
	/// <summary>
	/// Power regained per second in LateUpdate; from 0 to the 12 maximum takes 120 seconds of
	/// unpaused play.
	/// </summary>
	private const float SPECA_POWER_PERSEC = 0.1f;
	
	// マーカーのオフセット
	private static readonly Vector3 MARKER_OFFSET = new Vector3(0, 400, 0);
	
	// カメラのターゲットのオフセット
	private static readonly Vector3 CAMERA_TARGET_OFFSET = Vector3.up * 1.1f;

	#region 戦況

	/// <summary>
	/// 戦闘開始から終了までの時間（制限時間）
	/// </summary>
	public int timeLimit = 99;

	/// <summary>
	/// フィールドサイズ
	/// </summary>
	public Vector2 fieldSize = Vector2.one * 20.0f;

	/// <summary>
	/// 戦闘前から決定している全員のアクター。
	/// </summary>
	internal BattleActor[] allActors;

	/// <summary>
	/// Indexed by teamID (0 player side, 1 COM side) and filled in Start from active actors whose
	/// name contains "Homebase".
	/// </summary>
	private OutpostBehaviour[] homebases = new OutpostBehaviour[2];

	/// <summary>
	/// 残り時間
	/// </summary>
	internal int timeRemain { get; private set; }

	/// <summary>
	/// メインのカメラ
	/// </summary>
	internal SmoothFollowCamera mainCamera;

	/// <summary>
	/// Stays 0 until WaitForReady finishes, and LateUpdate treats 0 as "battle not started".
	/// </summary>
	private float startTime;

	/// <summary>
	/// Null when no BattleConfig is in the scene; each use checks for that.
	/// </summary>
	private BattleConfig battleConfig;

	/// <summary>
	/// Maps an enemy object's name to its event-trigger target; CheckBattleTrigger requires the
	/// victim's name to be a key here.
	/// </summary>
	private Dictionary<string, EventTrigger.Target> triggerTargets = new Dictionary<string, EventTrigger.Target>();

	#endregion

	#region 戦闘演出

	/// <summary>
	/// Found by polling in WaitForReady, since it lives in the additively loaded BattleHud scene.
	/// </summary>
	private BattleHUD hud;
	/// <summary>
	/// Played strictly in order; the head stays queued while it runs and is destroyed once its
	/// enumerator ends.
	/// </summary>
	private Queue<CutinSequence> cutinQueue = new Queue<CutinSequence>();
	/// <summary>
	/// Enumerator of the queue head, advanced one step per LateUpdate.
	/// </summary>
	private IEnumerator currentCutin;

	#endregion
	
	#region スペシャルスキルパワー
	
	/// <summary>
	/// Per team, indexed by teamID, kept between 0 and SPECA_POWER_MAX.
	/// </summary>
	private float[] specaPower = new float[2];
	
	public float GetSpecaPower(int teamID)
	{
		return specaPower[teamID];
	}
	
	/// <summary>
	/// A negative amount subtracts; the gauge is refreshed only for the local team, which is team 0
	/// on the server or in single play and team 1 on a client.
	/// </summary>
	public void AddSpecaPower(int teamID, float amount)
	{
		specaPower[teamID] = Mathf.Clamp(specaPower[teamID] + amount, 0, SPECA_POWER_MAX);
		
		// 自分のスペシャルスキルの場合はUIを更新する
		if (netman) {
			// && binds tighter than ||, so this reads (server and not team 0) or (client and not
			// team 1).
			if (Network.isServer && teamID != 0 || Network.isClient && teamID != 1)
				return;
		}
		else {
			if (teamID != 0)
				return;
		}

		// Capped at 11 and floored: power 12.0 gives 11, power 3.7 gives 3.
		int normalizedPower = Mathf.FloorToInt(Mathf.Min(SPECA_POWER_MAX - 1, specaPower[teamID]));
		((PowerGauge)FindObjectOfType(typeof(PowerGauge))).Extend(normalizedPower);
	}
	
	#endregion
	
	#region コンストラクタ
	
	void Awake()
	{
		// Objects from the additive load appear only on a later frame, hence the HUD polling in
		// WaitForReady.
		Application.LoadLevelAdditive("BattleHud");

		netman = (NetworkManager)FindObjectOfType(typeof(NetworkManager));
		if (netman) {
			// The view ID comes from the network manager by object name, so every peer's
			// GameManager receives the same RPCs.
			networkView.viewID = netman.RetrieveViewID(name);
		}
		
		battleConfig = (BattleConfig)FindObjectOfType(typeof(BattleConfig));
		if (battleConfig != null) {
			int memberCount = 0;
			// Counts enemy-team slots whose first member is set; with one or two members, the
			// unused outposts are deactivated and fewer parties become trigger targets.
			foreach (var c in battleConfig.GetTeams()[1])
				if (c[0] != null) memberCount++;

			// Example: a count of 2 maps "Party 4" and "Party 5" and disables outposts 3 and 6;
			// any count other than 1 or 2 takes the default and maps all three parties.
			switch (memberCount) {
				case 1:
					triggerTargets.Add("Party 5", EventTrigger.Target.EnemyParty1);
					GameObject.Find("Outpost 1").SetActiveRecursively(false);
					GameObject.Find("Outpost 3").SetActiveRecursively(false);
					GameObject.Find("Outpost 4").SetActiveRecursively(false);
					GameObject.Find("Outpost 6").SetActiveRecursively(false);
					break;
				case 2:
					triggerTargets.Add("Party 4", EventTrigger.Target.EnemyParty1);
					triggerTargets.Add("Party 5", EventTrigger.Target.EnemyParty2);
					GameObject.Find("Outpost 3").SetActiveRecursively(false);
					GameObject.Find("Outpost 6").SetActiveRecursively(false);
					break;
				default:
					triggerTargets.Add("Party 4", EventTrigger.Target.EnemyParty1);
					triggerTargets.Add("Party 5", EventTrigger.Target.EnemyParty2);
					triggerTargets.Add("Party 6", EventTrigger.Target.EnemyParty3);
					break;
			}
			triggerTargets.Add("Homebase 5", EventTrigger.Target.EnemyHomebase);
			triggerTargets.Add("Outpost 4", EventTrigger.Target.EnemyOutpost1);
			triggerTargets.Add("Outpost 6", EventTrigger.Target.EnemyOutpost2);
		}

		indicatorHolder = new GameObject("Indicators");
		
		allActors = GetComponentsInChildren<BattleActor>();
		
		// Sorting by name gives every peer the same order, so an index into allActors (GetActorID)
		// names the same actor in RPCs.
		Array.Sort(
			allActors,
			delegate(BattleActor x, BattleActor y) {
				return x.name.CompareTo(y.name);
			}
		);

		// The server drives parties 1–3 and a client parties 4–6; only single play also creates
		// the COM controller for parties 4–6.
		if (Network.isServer) {
			var pc = ((GameObject)Instantiate(playerController)).GetComponent<PlayerController>();
			pc.transform.parent = transform;
			pc.parties[0] = GameObject.Find("Party 1").GetComponent<PartyBehaviour>();
			pc.parties[1] = GameObject.Find("Party 2").GetComponent<PartyBehaviour>();
			pc.parties[2] = GameObject.Find("Party 3").GetComponent<PartyBehaviour>();
		}
		else if (Network.isClient) {
			var pc = ((GameObject)Instantiate(playerController)).GetComponent<PlayerController>();
			pc.transform.parent = transform;
			pc.parties[0] = GameObject.Find("Party 4").GetComponent<PartyBehaviour>();
			pc.parties[1] = GameObject.Find("Party 5").GetComponent<PartyBehaviour>();
			pc.parties[2] = GameObject.Find("Party 6").GetComponent<PartyBehaviour>();
		}
		else {
			var pc = ((GameObject)Instantiate(playerController)).GetComponent<PlayerController>();
			pc.transform.parent = transform;
			pc.parties[0] = GameObject.Find("Party 1").GetComponent<PartyBehaviour>();
			pc.parties[1] = GameObject.Find("Party 2").GetComponent<PartyBehaviour>();
			pc.parties[2] = GameObject.Find("Party 3").GetComponent<PartyBehaviour>();

			var ec = ((GameObject)Instantiate(enemyController)).GetComponent<EnemyController>();
			ec.transform.parent = transform;
			ec.parties[0] = GameObject.Find("Party 4").GetComponent<PartyBehaviour>();
			ec.parties[1] = GameObject.Find("Party 5").GetComponent<PartyBehaviour>();
			ec.parties[2] = GameObject.Find("Party 6").GetComponent<PartyBehaviour>();
		}
		
		mainCamera = Camera.main.GetComponent<SmoothFollowCamera>();
		// Only LateUpdate or SyncTimeCount lower it afterwards.
		timeRemain = timeLimit;
	}
	
	#endregion

	private IEnumerator Start()
	{
		if (!netman) { // 一人用の場合は非表示のアクターを除外する
			// Only single play drops inactive actors, which shifts the indices GetActorID returns;
			// networked play keeps the full sorted array.
			allActors = allActors.Where(a => a.gameObject.active).ToArray();
		}
		
		foreach (var actor in allActors) {
			if (!actor.gameObject.active) continue;
			if (actor.name.Contains("Homebase")) {
				homebases[actor.teamID] = actor as OutpostBehaviour;

				if (battleConfig != null) {
					if (battleConfig.Mode == BattleConfig.BattleMode.Scenario) {
						// Chapters 0–1 give the homebase 350 HP; chapters 2–4 give 700, and each
						// outpost still found gets a quarter of it, 175; later chapters keep the
						// prefab values.
						if (battleConfig.SelectedChapter < 2) {
							homebases[actor.teamID].status.baseHP = 350;
							homebases[actor.teamID].ResetHP();
						}
						else if (battleConfig.SelectedChapter < 5) { // 難易度Hardの場合
							homebases[actor.teamID].status.baseHP = 700;
							homebases[actor.teamID].ResetHP();

							var outposts = new string[] { "Outpost 1", "Outpost 3", "Outpost 4", "Outpost 6" };
							foreach (var outpostName in outposts) {
								var outpostGO = GameObject.Find(outpostName);
								if (outpostGO == null) continue;

								var outpost = outpostGO.GetComponent<OutpostBehaviour>();
								outpost.status.baseHP = homebases[actor.teamID].status.baseHP * 0.25f;
								outpost.ResetHP();
							}
						}
					}
				}
			}
			else {
				// Every non-homebase actor gets a party HP panel under the "Indicators" holder.
				var php = ((GameObject)Instantiate(partyHP)).GetComponent<PartyHP>();
				php.transform.parent = indicatorHolder.transform;
				php.SetActor(actor);
			}

			// Spawned 400 units above the actor; its first child becomes the actor's damage alert.
			var minimapMarker = (GameObject)Instantiate(minimapMarkerPrefab, actor.position + MARKER_OFFSET, Quaternion.identity);
			actor.damageAlert = minimapMarker.transform.GetChild(0).gameObject;

			var party = actor as PartyBehaviour;
			if (party) {
				// Parties move, so the marker follows the leader; other actors get a double-size
				// marker on themselves instead.
				minimapMarker.transform.parent = party.leader.transform;

				// 足元の影を生成
				if (shadowBlob != null) {
					((GameObject)Instantiate(shadowBlob,
						party.leader.transform.position + Vector3.up * 10.0f,
						shadowBlob.transform.rotation
					)).transform.parent = party.leader.transform;
					((GameObject)Instantiate(shadowBlob,
						party.fellow.transform.position + Vector3.up * 10.0f,
						shadowBlob.transform.rotation
					)).transform.parent = party.fellow.transform;
				}
			}
			else {
				minimapMarker.transform.parent = actor.transform;
				minimapMarker.transform.localScale = Vector3.one * 2.0f;
			}
			minimapMarker.renderer.material.color = BattleActor.GetTeamColor(actor.teamID);
		}

		yield return StartCoroutine(WaitForReady());
	}
	
	private IEnumerator WaitForReady()
	{
		// Controllers stay disabled through the whole opening, so no side can act before startTime
		// is set.
		foreach (var controller in FindObjectsOfType(typeof(GameControllerBase)) as GameControllerBase[]) {
			controller.enabled = false;
		}
		mainCamera.distance = mainCamera.maxDistance;

		do {
			yield return null;
			hud = FindObjectOfType(typeof(BattleHUD)) as BattleHUD;
		} while (hud == null);
		
		hud.Show(false, true);

		if (battleConfig != null) {
			GameObject.Find("Nameplate 1P").GetComponent<SpriteText>().Text = battleConfig.GetTeamName(0);
			GameObject.Find("Nameplate 2P").GetComponent<SpriteText>().Text = battleConfig.GetTeamName(1);
		}

		// The minimap stays hidden until the opening, then fades in to gray.
		GameObject.Find("Minimap Display").renderer.material.color = Color.clear;

		if (netman) {
			// Waits one frame for the other network scripts' Start before signalling ready.
			yield return null; // ほかのネットワーク関連スクリプトのStartを待ってから送る
			netman.ImReadyForStart();
			while (!netman.AllMembersAreReady()) {
				yield return null; // 全員の準備が揃うまで待つ
			}
		}
		
		// Snaps to black, then fades to clear over FADE_TIME.
		FadeManager.Fade(Color.black, 0.0f);
		FadeManager.Fade(Color.clear, FADE_TIME);
		while (FadeManager.isFading) {
			yield return null; // フェードが終わるまで待つ
		}
		
		// 戦闘開始時点でイベントが発生するならイベントの再生
		if (battleConfig != null && battleConfig.Triggers != null) {
			// Only the first trigger matching elapsed time 0 plays; its completion restores the
			// HUD.
			foreach (var t in battleConfig.Triggers) {
				if (t.IsHitAutoTrigger(timeLimit - timeRemain)) {
					FireEvent(t, true); // 演出はこれが最後なので、最後でHUDを表示する
					break;
				}
			}
		}
		
		// Holds the opening until the event's completion callback clears the flag.
		while (isPlayingEvent) {
			yield return null;
		}
		
		hud.Show(true, false);
		iTween.ColorTo(
			GameObject.Find("Minimap Display"),
			iTween.Hash(
				"color", Color.gray,
				"easetype", iTween.EaseType.easeInExpo,
				"time", 0.5f
			)
		);
		
		soundManager.PlayBGM(IntroBGM, false);
		var panel = ((GameObject)Instantiate(notifyPanel)).GetComponent<NotifyPanelBehaviour>();
		panel.Notify(NotifyPanelBehaviour.Type.Open);
		
		yield return new WaitForSeconds(START_TIME);
		
		panel.Vanish();

		foreach (var controller in FindObjectsOfType(typeof(GameControllerBase)) as GameControllerBase[]) {
			controller.enabled = true;
		}
		mainCamera.distance = mainCamera.maxDistance * 0.8f;
		// From here LateUpdate runs, and the countdown measures from this moment.
		startTime = Time.timeSinceLevelLoad;
		
		soundManager.PlayBGM(MainBGM, true);
	}

	// 現在イベント演出中であるかの情報
	public bool isPlayingEvent { get; private set; }
	
	/// <summary>
	/// 指定したトリガーに対応するイベント演出を開始します。
	/// 戻り値はシーンの読み込みが終わった時に動く待機処理です。
	/// </summary>
	/// <param name="trigger">トリガー</param>
	/// <param name="recoverHud">イベント終了時にHUDを表示するかどうか</param>
	public AsyncOperation FireEvent(EventTrigger trigger, bool recoverHud)
	{
		// Game time stops here, so the tweens must ignore timescale; the completion callback given
		// to EventDirector.LoadLevel clears isPlayingEvent, restores the HUD only when recoverHud
		// is set, and resumes time.
		Time.timeScale = 0.0f;
		
		hud.Show(false, false);
		iTween.ColorTo(
			GameObject.Find("Minimap Display"),
			iTween.Hash(
				"color", Color.clear,
				"easetype", iTween.EaseType.easeOutQuad,
				"time", 0.5f,
				"ignoretimescale", true
			)
		);

		isPlayingEvent = true;
		trigger.IsUsed = true;
		
		return EventDirector.LoadLevel(
			trigger.id,
			new BattleActor[][] { team1.GetComponentsInChildren<BattleActor>(), team2.GetComponentsInChildren<BattleActor>() },
			() => {
				isPlayingEvent = false;
				if (recoverHud) {
					hud.Show(true, false);
					iTween.ColorTo(
						GameObject.Find("Minimap Display"),
						iTween.Hash(
							"color", Color.gray,
							"easetype", iTween.EaseType.easeOutQuad,
							"time", 0.5f,
							"ignoretimescale", true
						)
					);
				}
				Time.timeScale = 1.0f;
			}
		);
	}
	
	/// <summary>
	/// 指定した判定関数に適合するイベントトリガーを探します
	/// </summary>
	/// <param name="checker">
	/// EventTrigger時間	現在時刻
	/// CharStatus		攻撃者のステータス
	/// Target			攻撃対象
	/// </param>
	/// <param name="attacker">攻撃者</param>
	/// <param name="victim">攻撃対象</param>
	public void CheckBattleTrigger(BattleTriggerChecker checker, PartyBehaviour attacker, BattleActor victim)
	{
		// Elapsed seconds on the game clock, e.g. limit 99 with 80 remaining gives 19.
		var now = timeLimit - timeRemain;

		if (battleConfig != null && battleConfig.Triggers != null) {
			var target = triggerTargets[victim.name];
			foreach (var t in battleConfig.Triggers) {
				// A trigger matches if the checker accepts either the leader's or the fellow's
				// status; only the first match is queued.
				if (checker(t, now, attacker.leaderStatus, target)
					|| checker(t, now, attacker.fellowStatus, target))
				{
					QueueEvent(t, true);
					break;
				}
			}
		}
	}
	
	public delegate bool BattleTriggerChecker(EventTrigger trigger, float time, CharStatus status, EventTrigger.Target target);

	#region ゲームオーバー
	
	// ゲームが終了しているか
	private void LateUpdate()
	{
		// ゲーム開始前にはUpdateしない
		if (startTime == 0.0f) {
			return;
		}
		
		// 演出があれば再生する
		while (true) {
			if (currentCutin != null) {
				if (currentCutin.MoveNext()) {
					return;
				}
				currentCutin = null;
				Destroy(cutinQueue.Dequeue().gameObject);
			}
			
			if (cutinQueue.Count > 0) {
				currentCutin = cutinQueue.Peek().Action();
			} else {
				break;
			}
		}
		
		// A pause or a running event also freezes the timer, triggers and power regeneration.
		if (Time.timeScale <= 0.0f || isPlayingEvent) {
			return;
		}
		
		// 制限時間の減少
		if (netman) {
			// Example: limit 99 with 20.4 seconds elapsed floors to 20, giving 79; only a decrease
			// is sent, buffered so later peers receive it too.
			var nextTo = startTime == 0.0f ? timeLimit : Mathf.Max(0, timeLimit - Mathf.FloorToInt((Time.timeSinceLevelLoad - startTime) * GAME_TIMER_SCALE));
			if (nextTo < timeRemain) {
				networkView.RPC("SyncTimeCount", RPCMode.AllBuffered, nextTo);
			}
		}
		else {
			var nextTo = startTime == 0.0f ? timeLimit : Mathf.Max(0, timeLimit - Mathf.FloorToInt((Time.timeSinceLevelLoad - startTime) * GAME_TIMER_SCALE));
			// A tick sound plays on each decrease while 1 to 10 seconds remain.
			if(nextTo < timeRemain && nextTo > 0 && nextTo <= 10){
				soundManager.PlaySE(TimeUpSE);
			}
			timeRemain = nextTo;
		}
		
		// イベントトリガーを起動
		if (battleConfig != null && battleConfig.Triggers != null) {
			foreach (var t in battleConfig.Triggers) {
				if (t.IsHitAutoTrigger(timeLimit - timeRemain)) {
					hud.Show(false, false);
					// Only the first matching timed trigger is queued, and the rest of this frame
					// is skipped.
					QueueEvent(t, true);
					return;
				}
			}
		}
		
		// 各自のスペシャルスキル発動用のパワーを回復
		for (int i = 0; i < specaPower.Length; i++) {
			specaPower[i] = Mathf.Min(
				specaPower[i] + Time.deltaTime * SPECA_POWER_PERSEC,
				SPECA_POWER_MAX
			);
		}
		
		#region ゲーム終了判定
		
		// Only the server or single play judges the result; clients learn it by RPC.
		if (Network.isClient)
			return;

		var state = FinishState.NotYet;

		// 終了条件1. どちらかのHPが0以下
		if (GetTeamHPRatio(1) == 0) {
			state |= FinishState.Team1Won;
		}
		else if (GetTeamHPRatio(0) == 0) {
			state |= FinishState.Team2Won;
		}

		if (state != FinishState.NotYet) {
			BroadcastGameOver(state);
			return;
		}
		
		// 終了条件2. 制限時間が0以下
		if (timeRemain <= 0) {
			// Homebases are OutpostBehaviours too, so they count; e.g. 500 against 320 gives
			// Team1WonTimeUp, equal totals a draw.
			float outposts1 = 0f;
			float outposts2 = 0f;
			foreach (var outpost in GetComponentsInChildren<OutpostBehaviour>()) {
				if(outpost.teamID == 0) outposts1 += outpost.currentHP;
				else outposts2 += outpost.currentHP;
			}
			
			if(outposts1 > outposts2) {
				BroadcastGameOver(FinishState.Team1WonTimeUp);
				return;
			}else if(outposts2 > outposts1) {
				BroadcastGameOver(FinishState.Team2WonTimeUp);
				return;
			}else {
				BroadcastGameOver(FinishState.Draw);
				return;
			}
		}
		
		#endregion
	}
	
	// 中央にある制限時間は同期ずらしたいのでこのメソッドを使う
	[RPC]
	private void SyncTimeCount(int time)
	{
		// Same tick rule as single play: a sound on each decrease within the last 10 seconds.
		if(time < timeRemain && time > 0 && time <= 10){
			soundManager.PlaySE(TimeUpSE);
		}
		
		timeRemain = time;
	}
	
	private void BroadcastGameOver(FinishState finishState)
	{
		if (netman) {
			// RPCMode.All runs it locally as well as on other peers.
			networkView.RPC("BroadcastGameOverRP", RPCMode.All, (int)finishState);
		}
		else {
			BroadcastGameOverRP((int)finishState);
		}
	}
	
	[RPC]
	private void BroadcastGameOverRP(int finishState)
	{
		// Reaches GameOver on this object and on any child that defines it.
		BroadcastMessage("GameOver", (FinishState)finishState);
	}
	
	/// <summary>
	/// メッセージを受け取り、ゲームを終了します
	/// </summary>
	private void GameOver(FinishState finishState)
	{
		Time.timeScale = 1.0f;
		// Disabling stops LateUpdate, so no further result is judged.
		enabled = false;
		mainCamera.isBirdViewMode = false;
		mainCamera.distance = mainCamera.maxDistance;

		var panel = ((GameObject)Instantiate(notifyPanel)).GetComponent<NotifyPanelBehaviour>();
		switch (finishState) {
		case FinishState.Team1Won:
			if (!homebases[1].isDead) {
				homebases[1].Die();
			}
			goto case FinishState.Team1WonTimeUp;
			
		case FinishState.Team1WonTimeUp:
			mainCamera.SetTarget(homebases[1].position + Vector3.up);
			// On a client the local player is team 2, so results are shown inverted.
			if (Network.isClient) { // 自分のチームの拠点を墜とされたなら負け
				panel.Notify(NotifyPanelBehaviour.Type.Lose);
				soundManager.PlayBGM(LoseBGM, false);
			}
			else {
				panel.Notify(NotifyPanelBehaviour.Type.Win);
				soundManager.PlayBGM(WinBGM, false);
			}
			break;
			
		case FinishState.Team2Won:
			if (!homebases[0].isDead) {
				homebases[0].Die();
			}
			goto case FinishState.Team2WonTimeUp;
			
		case FinishState.Team2WonTimeUp:
			mainCamera.SetTarget(homebases[0].position + Vector3.up);
			if (Network.isClient) {
				panel.Notify(NotifyPanelBehaviour.Type.Win);
				soundManager.PlayBGM(WinBGM, false);
			}
			else { // 自分の拠点を墜とされたなら負け
				panel.Notify(NotifyPanelBehaviour.Type.Lose);
				soundManager.PlayBGM(LoseBGM, false);
			}
			break;

		case FinishState.Draw:
			panel.Notify(NotifyPanelBehaviour.Type.Draw);
			// A draw plays the losing music.
			soundManager.PlayBGM(LoseBGM, false);
			break;
		}
		
		StartCoroutine(EndGame(finishState, panel));
	}
	
	/// <summary>
	/// Only the first trigger fires, because of the break; an empty array leaves the HUD and panel
	/// as they are.
	/// </summary>
	private void FireEndGameEvent(EventTrigger[] triggers, NotifyPanelBehaviour panel)
	{
		foreach (var t in triggers) {
			iTween.ColorTo(
				GameObject.Find("Minimap Display"),
				iTween.Hash(
					"color", Color.clear,
					"easetype", iTween.EaseType.easeOutQuad,
					"time", 0.5f,
					"ignoretimescale", true
				)
			);
			panel.FadeOut();
			hud.Show(false, false);
			FireEvent(t, false);
			break;
		}
	}
	
	private IEnumerator EndGame(FinishState finishState, NotifyPanelBehaviour panel)
	{
		// Shows the result for END_TIME seconds; in scenario mode a win or loss event then plays
		// and is waited out before the fade.
		yield return new WaitForSeconds(END_TIME);

		if (battleConfig != null && battleConfig.Mode == BattleConfig.BattleMode.Scenario) {
			if (finishState == FinishState.Team1Won || finishState == FinishState.Team1WonTimeUp) { // プレイヤー
				FireEndGameEvent(EventData.AggregateForWin(battleConfig.SelectedScenario, battleConfig.SelectedChapter, battleConfig.GetTeamMembers(0)), panel);
			} else if (finishState == FinishState.Team2Won || finishState == FinishState.Team2WonTimeUp) {
				FireEndGameEvent(EventData.AggregateForLose(battleConfig.SelectedScenario, battleConfig.SelectedChapter, battleConfig.GetTeamMembers(0)), panel);
			}
			while (isPlayingEvent) {
				yield return null;
			}
		}

		// ゲーム終了、フェードアウトしてステージ選択画面へ
		FadeManager.Fade(Color.black, FADE_TIME);
		yield return new WaitForSeconds(FADE_TIME);

		// Networked play returns to deck editing, single play to chapter selection.
		if (netman) {
			netman.LoadLevel("DeckSelect"); // ゲーム終了、次はデッキ編集画面へ
		}
		else {
			Application.LoadLevel("ChapterSelect"); // ゲーム終了、ステージ選択画面へ
		}
	}
	
	#endregion
	
	#region スペシャルスキル発動
	
	public void QueueCutin(CutinSequence sequence)
	{
		cutinQueue.Enqueue(sequence);
	}
	
	/// <summary>
	/// スペシャルスキルを発動します
	/// </summary>
	/// <param name="caster">使用者</param>
	/// <param name="direction">方向</param>
	public void InvokeSpeca(PartyBehaviour caster, Vector3 direction)
	{
		// Nothing happens without a prefab, with power below its cost, or under a SpecaCancel
		// buff.
		if (caster.specaPrefab == null)
			return;

		if (specaPower[caster.teamID] < caster.specaPrefab.GetComponent<SpecaBehaviour>().cost)
			return;
		
		var casterBuff = caster.GetComponent<BuffEffect>();
		if (casterBuff != null && casterBuff.type == BuffEffect.Type.SpecaCancel)
			return;

		if (netman) {
			// Sent as an allActors index; buffered so every peer, including the sender, runs
			// InvokeSpecaImpl.
			networkView.RPC("InvokeSpecaRP", RPCMode.AllBuffered, GetActorID(caster), direction);
		} else {
			InvokeSpecaImpl(caster, direction);
		}
	}
	
	[RPC]
	private void InvokeSpecaRP(int casterID, Vector3 direction)
	{
		InvokeSpecaImpl((PartyBehaviour)GetActorFromID(casterID), direction);
	}
	
	private void InvokeSpecaImpl(PartyBehaviour caster, Vector3 direction)
	{
		var speca = ((GameObject)Instantiate(caster.specaPrefab, Vector3.back * 30.0f, Quaternion.identity)).GetComponent<SpecaBehaviour>();
		// Each peer deducts the cost when executing, flooring power at 0.
		specaPower[caster.teamID] = Mathf.Max(0.0f, specaPower[caster.teamID] - speca.cost);

		// 発動時の演出を再生する
		speca.Initialize(caster, direction, allActors, () => {
			soundManager.PlaySE(SpecaSE);
		});
		// The skill's effect runs as a cutin after any already queued.
		QueueCutin(speca);
	}
	
	public void RetreatCutin(PartyBehaviour party)
	{
		var cutin =	((GameObject)Instantiate(retreatCutin)).GetComponent<RetreatCutinBehaviour>();
		
		// ピチュンの演出を再生する
		cutin.Initialize(party, party.position + CAMERA_TARGET_OFFSET, () => {
			soundManager.PlaySE(PchunSE);
		});
		QueueCutin(cutin);
	}

	/// <summary>
	/// イベントの再生をキューに追加します。
	/// </summary>
	private void QueueEvent(EventTrigger trigger, bool recoverHud)
	{
		// Wrapping the event in an EventQueue object lets it wait its turn behind running cutins.
		var queue = new GameObject().AddComponent<EventQueue>();
		QueueCutin(queue.Initialize(this, trigger, recoverHud));
	}

	#endregion

	#region ゲット系メソッド

	/// <summary>
	/// 指定したアクターのIDを返します
	/// </summary>
	public int GetActorID(BattleActor actor) {
		// A null actor gives -1, and so does one not in allActors.
		if (actor == null) return -1;
		return Array.IndexOf<BattleActor>(allActors, actor);
	}

	/// <summary>
	/// 指定した位置のアクターを返します
	/// </summary>
	public BattleActor GetActorFromID(int actorID) {
		// Out-of-range IDs, including -1, give null.
		if (0 > actorID || actorID >= allActors.Length) return null;
		return allActors[actorID];
	}
	
	/// <summary>
	/// Homebase max HP minus the damage taken by all of that team's outposts, homebase included;
	/// e.g. 700 with 100 and 50 damage gives 550, never below 0.
	/// </summary>
	public float GetTeamHP(int teamID)
	{
		float allDamage = 0.0f;
		
		// フィールド上にいる自チームのアクターのあと何ポイントのダメージで自盤が崩壊するか
		foreach (var actor in allActors) {
			if (actor.teamID == teamID && actor is OutpostBehaviour) {
				allDamage += (actor.status.hp - actor.currentHP);
			}
		}
		
		return Mathf.Max(0.0f, homebases[teamID].status.hp - allDamage);
	}
	
	public float GetTeamHPRatio(int teamID)
	{
		// Result runs from 0 to 1; LateUpdate treats exactly 0 as a loss.
		return GetTeamHP(teamID) / homebases[teamID].status.hp;
	}
	
	public OutpostBehaviour GetHomebase(int teamID)
	{
		return homebases[teamID];
	}
	
	#endregion
	
	#region 通信関係
	
	/// <summary>
	/// Null in single play; its truthiness switches every network branch.
	/// </summary>
	private NetworkManager netman;
	
	#endregion

	#region HPバー

	private GameObject indicatorHolder;

	#endregion
}
