/*
 * Runs one scripted event in an additively loaded "event" scene. LoadLevel stores the requested
 * event numbers, the callback, and either roster slots or battle actors in static fields, so they
 * outlive the scene load until the new scene's director wakes. Awake then registers the instance
 * and derives the camera scale, and Start plays the event by adding an EventPlot component looked
 * up by name. The director also builds cast boards for characters found in those rosters, adds
 * buffs to battle actors, and shows trigger-condition icons. Clean fires the completion callback,
 * marks the event as seen, and clears the shared state for the next load.
 */
using System;
using UnityEngine;


/// <summary>
/// イベント演出に使うもの
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class EventDirector : MonoBehaviour
{
	public Camera							EventCamera;	// The gameviewport
	public GameObject						prefabEventCastPanel;
	public EventProps						props;
	public GameObject						triggerConditionPrefab;
	public Transform[]						triggerConditionLocators;
	public Texture[]						triggerConditionTexs;
	/// <summary>
	/// LoadLevel sets this and Start clears it; while it is set, a second LoadLevel is refused even
	/// before the scene has loaded.
	/// </summary>
	private static bool						bAutoRun = false;
	/// <summary>
	/// Only LoadLevel sets this, so an event scene opened on its own is never destroyed by Clean.
	/// </summary>
	private static bool						bAutoDestroy = false;
	private static int						scenarioNo = 0;
	private static int						chapterNo = 0;
	private static int						eventNo = 0;
	private static Action					completeCB;

	private static BattleActor[][]			actors;
	private static CharStatus[][]			slots;

	private bool							bPlaying = false;

	//-------------------------------------------------------------
	private static EventDirector			Instance
	{
		get;
		set;
	}
	public static float ScreenWidth
	{
		get { return 1024; }
	}
	public static float ScreenHeight
	{
		get { return 768; }
	}
	public static float LetterBoxHeight
	{
		get { return 70; }
	}
	private static float					cameraScale = 1.0f;
	public static float CameraScale
	{
		get { return cameraScale; }
	}
	//---------------------------------------
	public static AsyncOperation LoadLevel(EventID id, CharStatus[][] slots_, Action cb)
	{
		slots = slots_;
		actors = null;
		// The two overloads below leave slots and actors untouched; Clean resets both to null
		// after each event.
		return LoadLevel(id.scenario, id.chapter, id.index, cb);
	}
	public static AsyncOperation LoadLevel(EventID id, BattleActor[][] actors_, Action cb)
	{
		slots = null;
		actors = actors_;
		return LoadLevel(id.scenario, id.chapter, id.index, cb);
	}
	public static AsyncOperation LoadLevel(EventID id, Action cb)
	{
		return LoadLevel(id.scenario, id.chapter, id.index, cb);
	}
	public static AsyncOperation LoadLevel(int s, int c, int e, Action cb)
	{
		if (Instance != null || bAutoRun)
		{
			Debug.LogError("EventDirector is already running.");
			return null;
		}

		bAutoRun = true;
		bAutoDestroy = true;
		scenarioNo = s;
		chapterNo = c;
		eventNo = e;
		completeCB = cb;
		return Application.LoadLevelAdditiveAsync("event");
	}
	//-------------------------------------------------------------
	private void Awake()
	{	// 記録しとく
		if (Instance != null)
		{
			Debug.LogWarning("EventDirector is already running.");
		}
		Instance = this;
		SetCameraState();
	}
	private void Start()
	{
		if (bAutoRun)
		{	// ディレクターが呼ばれた場合は、自動実行
			bAutoRun = false;
			StartEvent(scenarioNo, chapterNo, eventNo);
		}
		else
		{	// イベント演出シーンを単独再生する場合は、デバッグ用として再生
			StartEvent(0, 0, 0);
		}
	}
	private void SetCameraState()
	{
		var cam = EventCamera;
		if (cam != null)
		{
			// Orthographic size is half the view height in world units, so this gives world units
			// per reference pixel: a size of 384 gives 1.0, and a size of 5 gives about 0.013.
			cameraScale = 2.0f * cam.orthographicSize / ScreenHeight;
		}
	}
	//------------------------------------------
	// 演出再生
	//------------------------------------------
	public void StartEvent(int scenario, int chapter, int no)
	{
		// Scenario 1, chapter 2, event 3 gives "EventPlot_0102_03", and the component is added by
		// that type name.
		var name = string.Format("EventPlot_{0:D2}{1:D2}_{2:D2}", scenario, chapter, no);
		bPlaying = true;
		var eventPlot = gameObject.AddComponent(name) as EventPlot;
		if (eventPlot != null)
		{
			SetupConditionsPanel(scenario, chapter, no);
			eventPlot.Props = props;
			eventPlot.Play();
		}
		else
		{
			Debug.LogError(string.Format("'{0}' is not found.", name));
			// Control still goes back to the caller, which would otherwise wait for ever.
			Clean();
		}
	}
	public void Clean()
	{
		// This runs before Instance is cleared, so a LoadLevel made from inside the callback is
		// still refused.
		if (completeCB != null) completeCB();

		if (bAutoDestroy)
		{
			Destroy(gameObject);
			// The object goes only at the end of the frame; a queued event may load the next one now.
			Instance = null;
		}
		EventData.OpenFlag(scenarioNo, chapterNo, eventNo);
		bPlaying = false;
		bAutoDestroy = false;
		// Clearing the callback means delegates added with AddCompleteDelegate fire for one event
		// only.
		completeCB = null;
		slots = null;
		actors = null;
	}
	private void OnDestroy()
	{
		Instance = null;
	}
	public static bool IsExist()
	{
		return (Instance != null);
	}
	public static bool IsPlaying()
	{
		return IsExist() && Instance.bPlaying;
	}
	//------------------------------------------
	public static void AddCompleteDelegate(Action act)
	{
		if (Instance == null) return;
		completeCB += act;
	}
	//------------------------------------------
	public static void RemoveCompleteDelegate(Action act)
	{
		if (Instance == null) return;
		completeCB -= act;
	}

	private void SetupConditionsPanel(int scenario, int chapter, int no)
	{
		var conditions = EventData.GetEventConditions(scenario, chapter, no);
		if (conditions != null)
		{
			var num = conditions.Length;
			// Conditions beyond the number of locators are dropped: four conditions with three
			// locators show three icons.
			num = Math.Min(num, triggerConditionLocators.Length);
			props.triggerConditions = new GameObject[num];
			for (int i = 0; i < num; i++)
			{
				var go = Instantiate(triggerConditionPrefab) as GameObject;
				go.transform.parent = triggerConditionLocators[i];
				go.transform.localPosition = Vector3.zero;
				var rend = go.GetComponent<Renderer>();
				// The condition's enum value indexes the texture array directly, so
				// triggerConditionTexs must be ordered to match it.
				rend.material.mainTexture = triggerConditionTexs[(int)conditions[i]];
				props.triggerConditions[i] = go;
			}
		}
		else
		{
			props.triggerConditions = new GameObject[0];
		}
	}

	public EventCast CreateCast(CharType t)
	{
		return CreateCast(FindCharStatus(t));
	}
	private CharStatus FindCharStatus(CharType t)
	{
		CharStatus ret = null;
		delFindCharStatus d = null;
		var model = t.ToModel();
		// Roster slots take precedence over battle actors; when neither is set, the database
		// lookup below is used.
		if (slots != null)
		{
			d = (int i) => {
				return Array.Find(slots[i], (CharStatus p) =>
					{
						return p != null && p.charID.model == model;
					});
			};
		}
		else if (actors != null)
		{
			d = (int i) => {
				foreach (var p in actors[i])
				{
					var pb = p as PartyBehaviour;
					if (pb == null) continue;
					if (pb.leaderStatus.charID.model == model) return pb.leaderStatus;
					if (pb.fellowStatus.charID.model == model) return pb.fellowStatus;
				}
				return null;
			};
		}

		if (d != null)
		{
			// Team 1 is searched before team 0, so a model present on both sides resolves to the
			// team 1 entry.
			ret = d(1) ?? d(0);
		}
		// When no roster holds the model, CharDBHolder is asked for its status, with 0 as the
		// second argument.
		return ret ?? CharDBHolder.GetStatus(model, 0);
	}

	public EventCast CreateCast(CharStatus status)
	{
		// Returns null instead of a board when the prefab is missing or has no EventCast, so
		// callers must check the result.
		if (prefabEventCastPanel == null) return null;

		var go = Instantiate(prefabEventCastPanel) as GameObject;
		go.name = string.Format("Event Cast: {0}", status.name);

		var cast = go.GetComponent<EventCast>();
		if (cast == null)
		{
			Destroy(go);
			return null;
		}

		cast.Init(status.paperdoll);
		return cast;
	}

	//バフをつける
	public void AddBuff(CharType t, BuffEffect.Type type, float amount, float duration)
	{//キャラタイプ指定の場合
		// Buffs need live battle actors, so an event loaded with roster slots only logs a message
		// and skips the buff.
		if (actors == null)
		{
			print("There is no actors!");
			return;
		}
		AddBuff(FindParty(t), type, amount, duration);
	}

	public void AddBuff(BuffTarget target, BuffEffect.Type type, float amount, float duration)
	{//リソースターゲットの場合
		if (actors == null)
		{
			print("There is no actors!");
			return;
		}

		BattleActor ba = null;
		switch (target)
		{
			case BuffTarget.EnemyParty1:
				// Team 1 holds the enemy side and team 0 the friendly side, matching the target
				// names.
				ba = FindParty(1, 0);
				break;
			case BuffTarget.EnemyParty2:
				ba = FindParty(1, 1);
				break;
			case BuffTarget.EnemyParty3:
				ba = FindParty(1, 2);
				break;
			case BuffTarget.Outpost1:
				ba = FindOutpost(1, 0);
				break;
			case BuffTarget.Outpost2:
				ba = FindOutpost(1, 1);
				break;
			case BuffTarget.Homebase:
				ba = FindHomebase(1);
				break;
			case BuffTarget.FriendOutpost1:
				ba = FindOutpost(0, 0);
				break;
			case BuffTarget.FriendOutpost2:
				ba = FindOutpost(0, 1);
				break;
			case BuffTarget.FriendHomebase:
				ba = FindHomebase(0);
				break;
			case BuffTarget.FriendAll:
				// FriendAll and EnemyAll buff every actor on that side, parties and outposts
				// alike, and return without reaching the single-target call.
				foreach (var p in actors[0])
				{
					AddBuff(p, type, amount, duration);
				}
				return;
			case BuffTarget.EnemyAll:
				foreach (var p in actors[1])
				{
					AddBuff(p, type, amount, duration);
				}
				return;
			default:
				return;
		}

		AddBuff(ba, type, amount, duration);
	}
	private void AddBuff(BattleActor ba, BuffEffect.Type type, float amount, float duration)
	{
		if (ba != null)
		{
			ba.gameObject.AddComponent<BuffEffect>().Initialize(type, amount, duration);
		}
	}

	private BattleActor FindParty(CharType t)
	{
		var model = t.ToModel();
		delFindTeam d = (int team) => {
			return Array.Find(actors[team],
				(BattleActor x) => {
					var pb = x as PartyBehaviour;
					return pb != null && (pb.leaderStatus.charID.model == model || pb.fellowStatus.charID.model == model);
				}
			);
		};
		// Like FindCharStatus, this prefers the team 1 party that holds the model as leader or
		// fellow.
		return d(1) ?? d(0);
	}
	private BattleActor FindParty(int team, int no)
	{
		int cnt = 0;
		foreach (var p in actors[team])
		{
			if (p is PartyBehaviour)
			{
				// The count covers parties only, so EnemyParty2 is the second PartyBehaviour in
				// the array, whatever other actors lie between.
				if (no == cnt) return p;
				cnt += 1;
			}
		}
		return null;
	}
	private BattleActor FindOutpost(int team, int no)
	{
		int cnt = 0;
		foreach (var p in actors[team])
		{
			// Outposts are told apart from the home base only by whether the object name contains
			// "Homebase".
			if (p is OutpostBehaviour && !p.name.Contains("Homebase"))
			{
				if (no == cnt) return p;
				cnt += 1;
			}
		}
		return null;
	}
	private BattleActor FindHomebase(int team)
	{
		return Array.Find(actors[team], (BattleActor x) => { return x is OutpostBehaviour && x.name.Contains("Homebase"); } );
	}

	private delegate CharStatus delFindCharStatus(int i);
	private delegate BattleActor delFindTeam(int i);
}
