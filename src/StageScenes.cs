/*
 * Builds the battle scenes in code. RegisterBattle maps every stage name to the one Stage builder,
 * adds the HUD and versus screens, and registers named resources the battle loads by path. Stage
 * creates the field camera, a GameManager with its sounds and prefabs, six forts and six parties,
 * tying each party to its fort by index; BattleHud adds the on-screen gauges over it. Speca finds
 * a character's special-attack effect by reflection over SpecaEffects. The part helpers build the
 * emitters, number strips, gauges and forts shared with the tool scenes.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The battle scenes as code: the versus screen, the stages and their HUD, and the battle's prefabs and
/// resources, in the plainest form the battle scripts read. Art and sound are blank named placeholders.
/// </summary>
public static partial class Scenes
{
	public static readonly string[] StageNames = { "Hakurei", "FoggyLake", "Koumakan", "Koumakan Hall", "BattleTest" };

	static void RegisterBattle()
	{
		// All five stage names, BattleTest included, build the same field.
		foreach (var stage in StageNames) Host.RegisterScene(stage, Stage);
		Host.RegisterScene("BattleHud", BattleHud);
		Host.RegisterScene("Matching", Matching);
		// Each resource is registered as a factory callback under its path, not as a ready-made
		// object.
		Host.RegisterResource("Materials/Speca Material", () => new Material("Speca Material"));
		Host.RegisterResource("Materials/Movie Material", () => new Material("Movie Material"));
		Host.RegisterResource("MeleeEffect", () =>
		{
			var effect = SoundEmitter("MeleeEffect", "melee");
			effect.AddComponent<ParticleSystem>();
			effect.AddComponent<AutoDestroyParticle>();
			return effect;
		});
		Host.RegisterResource("ScatteringBullet 1", () => SoundEmitter("ScatteringBullet 1", "scattering bullet"));
		Host.RegisterResource("ScatteringBullet 2", () => SoundEmitter("ScatteringBullet 2", "scattering bullet"));
	}

	//---------------------------------------------------
	// Parts
	//---------------------------------------------------
	static GameObject Emitter(string name, GameObject parent = null)
	{
		var go = Make(name, parent);
		// Emitters start with emit false, so they emit nothing until a script turns emission on.
		go.AddComponent<ParticleEmitter>().emit = false;
		go.AddComponent<MeshRenderer>();
		return go;
	}

	static GameObject SoundEmitter(string name, string sound)
	{
		var go = Emitter(name);
		go.AddComponent<AudioSource>().clip = Clip(sound);
		// playOnAwake is off, so the clip does not play when the object wakes.
		go.GetComponent<AudioSource>().playOnAwake = false;
		return go;
	}

	static GameObject Fx(string name)
	{
		return Host.Prefab(name, go =>
		{
			go.AddComponent<ParticleSystem>();
			go.AddComponent<AutoDestroyParticle>();
		});
	}

	static GameObject Bullet(string name)
	{
		return Host.Prefab(name, go =>
		{
			go.AddComponent<ParticleEmitter>().emit = false;
			go.AddComponent<MeshRenderer>();
		});
	}

	/// <summary>
	/// Digits drawn from a strip of ten 24-pixel glyphs.
	/// </summary>
	static NumberDisplay Number(string name, GameObject parent = null)
	{
		var go = Make(name, parent);
		// The strip texture is 256 by 32; ten 24-pixel glyphs take 240 pixels of its width.
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material("Numbers") { mainTexture = new Texture2D("Numbers", 256, 32) };
		return go.AddComponent<NumberDisplay>();
	}

	static MeshFilter Gauge(string name, GameObject parent)
	{
		var filter = Make(name, parent).AddComponent<MeshFilter>();
		filter.gameObject.AddComponent<MeshRenderer>();
		filter.sharedMesh = new Mesh();
		// A quad 1 wide and 0.9 high, with vertices bottom-left, bottom-right, top-left,
		// top-right. Each uv v equals y + 0.5, so y -0.45 maps to 0.05 and 0.45 to 0.95, using the
		// middle 90% of the texture's height.
		filter.sharedMesh.vertices = new Vector3[] { new Vector3(-0.5f, -0.45f, 0), new Vector3(0.5f, -0.45f, 0), new Vector3(-0.5f, 0.45f, 0), new Vector3(0.5f, 0.45f, 0) };
		filter.sharedMesh.uv = new Vector2[] { new Vector2(0, 0.05f), new Vector2(1, 0.05f), new Vector2(0, 0.95f), new Vector2(1, 0.95f) };
		return filter;
	}

	// The effect of a character's special attack is the SpecaEffects method named after it: the first
	// or second of its methods for the first or second variant, "None" when it has none.
	static readonly string[] enemyEffects = { "Marisa01", "Marisa02", "Cirno01", "Cirno02", "Koakuma", "Patchouli01", "Sakuya01", "Remilia02", "Frandre02" };
	/// <summary>
	/// Effects whose names start with one of these target the ally party. This list is checked
	/// before enemyEffects.
	/// </summary>
	static readonly string[] allyEffects = { "Reimu02", "Daiyousei", "Sakuya02", "Remilia01" };

	static GameObject Speca(CharType type, int ex)
	{
		// Collects the public static SpecaEffects methods whose names start with the type followed
		// by "0" or "_", sorted by name. For Cirno this gives Cirno01 before Cirno02.
		var names = typeof(SpecaEffects).GetMethods(BindingFlags.Public | BindingFlags.Static)
			.Select(m => m.Name).Where(n => n.StartsWith(type + "0") || n.StartsWith(type + "_")).OrderBy(n => n).ToArray();
		// ex picks the entry, clamped to the last one. A type with a single method uses it for
		// both variants, a type with none gets "None", and Cirno's variant 1 gets Cirno02.
		string effect = names.Length == 0 ? "None" : names[Math.Min(ex, names.Length - 1)];
		return Host.Prefab(type + " Speca " + ex, go =>
		{
			var speca = go.AddComponent<SpecaBehaviour>();
			speca.specaName = effect;
			speca.effect = effect;
			speca.cost = 3;
			speca.area.form = SpecaBehaviour.AreaType.Form.Circle;
			speca.area.width_radius = 8;
			speca.area.height_angle = 360;
			speca.area.directional = false;
			// The default is a circle of radius 8 over 360 degrees aimed at the enemy party. A
			// prefix match on allyEffects switches it to the ally party, and an effect in neither
			// list becomes a whole-field effect on the caster. So Reimu02 targets allies, while
			// Reimu01 and None target Self.
			speca.filter = SpecaBehaviour.FilterType.EnemyParty;
			if (allyEffects.Any(e => effect.StartsWith(e))) speca.filter = SpecaBehaviour.FilterType.AllyParty;
			else if (!enemyEffects.Any(e => effect.StartsWith(e)))
			{
				speca.area.form = SpecaBehaviour.AreaType.Form.All;
				speca.filter = SpecaBehaviour.FilterType.Self;
			}
			// One tween setting and one layer texture per layer, LAYER_COUNT of each. The plate
			// texture is named after the chosen effect.
			speca.tweenParams = Enumerable.Range(0, SpecaBehaviour.LAYER_COUNT).Select(i => new SpecaBehaviour.TweenParams()).ToArray();
			speca.layers = Enumerable.Range(1, SpecaBehaviour.LAYER_COUNT).Select(i => Texture(type + " Speca Layer " + i)).ToArray();
			speca.plate = Texture(effect);
		});
	}

	//---------------------------------------------------
	// Matching: the versus screen
	//---------------------------------------------------
	static void Matching()
	{
		MenuCamera();
		var task = Make("MatchingTask").AddComponent<MatchingTask>();
		task.UpperPanel = Make("Upper Panel");
		Button("Versus Title", "VS", task.UpperPanel);
		task.VsPanel = Panel("VS").gameObject;
		task.CirclePanel = Panel("Circle").gameObject;
		task.testSetting = new BattleConfigTestSet();
		task.teams = Enumerable.Range(1, 2).Select(t =>
		{
			var team = new MatchingTask.Team();
			var root = Make("Team " + t);
			team.name = Text("Team " + t + " Name", string.Empty, root).gameObject.AddComponent<DeckDisplayText>();
			// Each team has three party roots under its team object.
			team.parties = Enumerable.Range(1, 3).Select(p => Make("Team " + t + " Party " + p, root)).ToArray();
			team.members = Enumerable.Range(0, 6).Select(m =>
			{
				var member = new MatchingTask.Member();
				// m / 2 puts members 0 and 1 under party 0, members 2 and 3 under party 1, and
				// members 4 and 5 under party 2.
				var party = team.parties[m / 2];
				member.icon = Panel("Team " + t + " Icon " + (m + 1), party).gameObject.AddComponent<DeckDisplayIcon>();
				member.name = Text("Team " + t + " Member " + (m + 1), string.Empty, party).gameObject.AddComponent<DeckDisplayText>();
				return member;
			}).ToArray();
			// One special-icon set per party, created under that party's root.
			team.skills = team.parties.Select(p => SpecialIcons(p)).ToArray();
			return team;
		}).ToArray();
	}

	//---------------------------------------------------
	// Stage: every stage has the same plain field, the homebases at either end and two outposts
	// before each.
	//---------------------------------------------------
	static void Stage()
	{
		// From (0, 15, -15) the camera looks down at the origin from 45 degrees above.
		var camera = FieldCamera(new Vector3(0, 15, -15));
		camera.AddComponent<SmoothFollowCamera>();
		camera.AddComponent<SpecaAreaRenderer>().lineMaterial = new Material("Line Material");

		var sound = Sound(null);
		var root = Make("GameManager");
		var gman = root.AddComponent<GameManager>();
		gman.soundManager = sound;
		gman.IntroBGM = Clip("intro");
		gman.MainBGM = Clip("battle");
		gman.WinBGM = Clip("win");
		gman.LoseBGM = Clip("lose");
		gman.SpecaSE = Clip("spell card");
		gman.PchunSE = Clip("pichun");
		gman.TimeUpSE = Clip("time up");
		gman.playerController = PlayerControllerPrefab();
		gman.enemyController = Host.Prefab("EnemyController", go => go.AddComponent<EnemyController>());
		gman.partyHP = PartyHPPrefab();
		gman.minimapMarkerPrefab = Host.Prefab("Minimap Marker", go =>
		{
			go.AddComponent<MeshRenderer>();
			// The damage alert under each minimap marker starts disabled.
			Panel("Damage Alert", go).enabled = false;
		});
		gman.notifyPanel = Host.Prefab("Notify Panel", go =>
		{
			go.AddComponent<MeshRenderer>();
			// The notice textures come in the order Open, Win, Lose, Draw, each 512 by 128.
			go.AddComponent<NotifyPanelBehaviour>().textures = new[] { "Open", "Win", "Lose", "Draw" }.Select(n => new Texture2D("Notice " + n, 512, 128)).ToArray();
		});
		gman.retreatCutin = Host.Prefab("Retreat Cutin", go =>
		{
			var cutin = go.AddComponent<RetreatCutinBehaviour>();
			cutin.panel = Panel("Retreat Panel", go).gameObject;
			cutin.member1 = Panel("Retreat Member 1", go).gameObject;
			cutin.member1name = Panel("Retreat Member 1 Name", go).gameObject;
			cutin.member2 = Panel("Retreat Member 2", go).gameObject;
			cutin.member2name = Panel("Retreat Member 2 Name", go).gameObject;
		});

		// One damage indicator prefab is shared by every fort and every party.
		var damage = Host.Prefab("Damage Indicator", go => go.AddComponent<DamageIndicator>().number = Number("Damage", go));
		gman.team1 = Make("Team 1", root);
		gman.team2 = Make("Team 2", root);
		// Team 1's forts lie at negative x, with its homebase at -18 and outposts at -10 with z
		// ±8; team 2 mirrors them at positive x. The order matters, because parties take their
		// home fort by the same index.
		var forts = new[]
		{
			Fort("Outpost 1", 0, new Vector3(-10, 0, 8), damage, gman.team1),
			Fort("Homebase 2", 0, new Vector3(-18, 0, 0), damage, gman.team1),
			Fort("Outpost 3", 0, new Vector3(-10, 0, -8), damage, gman.team1),
			Fort("Outpost 4", 1, new Vector3(10, 0, 8), damage, gman.team2),
			Fort("Homebase 5", 1, new Vector3(18, 0, 0), damage, gman.team2),
			Fort("Outpost 6", 1, new Vector3(10, 0, -8), damage, gman.team2),
		};
		var heal = Bullet("Heal Effect");
		var upper = Bullet("Upper Effect");
		for (int i = 0; i < 6; i++)
		{
			// Index i splits into team i / 3 and party i % 3. For i = 4 that gives team 1, party
			// 1, the name Party 5 and the home forts[4], Homebase 5.
			int team = i / 3;
			var party = Make("Party " + (i + 1), team == 0 ? gman.team1 : gman.team2).AddComponent<PartyBehaviour>();
			party.teamID = team;
			party.partyID = i % 3;
			party.home = forts[i];
			// Team 0 turns toward +x and team 1 toward -x, each facing the other side's forts.
			party.startRotation = new Vector3(0, team == 0 ? 90 : -90, 0);
			party.healEffect = heal;
			party.upperEffect = upper;
			party.damageIndicator = damage;
		}
	}

	/// <summary>
	/// The main camera over the field, looking at its centre.
	/// </summary>
	static GameObject FieldCamera(Vector3 position)
	{
		var camera = Make("Main Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.position = position;
		// LookRotation(-position) points the camera from its position back toward the origin.
		camera.transform.rotation = Quaternion.LookRotation(-position);
		return camera;
	}

	static OutpostBehaviour Fort(string name, int team, Vector3 position, GameObject damage, GameObject parent)
	{
		var go = Make(name, parent);
		go.transform.position = position;
		var kanameishi = Make("Kanameishi", go);
		// The kanameishi sits one unit above the fort's origin.
		kanameishi.transform.localPosition = Vector3.up;
		Panel("Stone", kanameishi);
		Panel("Light", go);
		Emitter("Detailed Smoke", go);
		Emitter("Explosion", go);
		var fortChar = go.AddComponent<OutpostChar>();
		// Every fort has hp 500 and range 6.
		fortChar.baseStatus.hp = 500;
		fortChar.baseStatus.range = 6;
		// A party's damage on a fort is divided by the fort's defense, which is never below 1.
		fortChar.baseStatus.defense = 1;
		fortChar.baseStatus.bulletType = new GameObject[] { Bullet("Fort Bullet 1"), Bullet("Fort Bullet 2") };
		var fort = go.AddComponent<OutpostBehaviour>();
		fort.teamID = team;
		fort.kanameishi = kanameishi.transform;
		fort.damageIndicator = damage;
		return fort;
	}

	static GameObject PlayerControllerPrefab()
	{
		return Host.Prefab("PlayerController", go =>
		{
			var pc = go.AddComponent<PlayerController>();
			pc.cursor = Panel("Cursor", go).gameObject;
			// The cursor and the marker bob with PingPongBehaviour, and the range ring carries
			// CursorBehaviour.
			pc.cursor.AddComponent<PingPongBehaviour>();
			pc.marker = Panel("Marker", go).gameObject;
			pc.marker.AddComponent<PingPongBehaviour>();
			pc.range = Make("Range", go);
			Panel("Range Ring", pc.range).gameObject.AddComponent<CursorBehaviour>();
			pc.moveTarget = Panel("Move Target", go).gameObject;
			pc.lockTarget = Make("Lock Target", go);
			Panel("Lock Target Mark", pc.lockTarget);
		});
	}

	static GameObject PartyHPPrefab()
	{
		return Host.Prefab("Party HP", go =>
		{
			go.AddComponent<UIProgressBar>();
			var hp = go.AddComponent<PartyHP>();
			// Two icons and two borders per party HP display.
			hp.icon = new Renderer[] { Panel("Icon 1", go), Panel("Icon 2", go) };
			hp.border = new Renderer[] { Panel("Border 1", go), Panel("Border 2", go) };
			hp.number = Number("Repop Count", go);
			hp.meleeGauge = Gauge("Melee Gauge", go);
			// Each gauge is kept both as its MeshFilter and as its GameObject.
			hp.meleeGaugeObj = hp.meleeGauge.gameObject;
			hp.actionGauge = Gauge("Action Gauge", go);
			hp.actionGaugeObj = hp.actionGauge.gameObject;
		});
	}

	//---------------------------------------------------
	// The HUD over the stage, loaded additively
	//---------------------------------------------------
	static void BattleHud()
	{
		var hud = Make("BattleHUD").AddComponent<BattleHUD>();
		hud.top = Make("HUD Top", hud.gameObject);
		hud.btm = Make("HUD Bottom", hud.gameObject);
		hud.gauge = new GameObject[] { Panel("Team 1 Gauge", hud.top).gameObject, Panel("Team 2 Gauge", hud.top).gameObject };
		hud.timer = Number("Timer", hud.top);
		hud.YinYan = Make("YinYan", hud.top);
		hud.gaugeFragmentsFx = Fx("Gauge Fragments");
		hud.fragmentsSE = Clip("fragments");

		var power = Make("PowerGauge", hud.btm).AddComponent<PowerGauge>();
		// The power gauge has twelve rings and twelve lights, matched by index.
		power.ring = Enumerable.Range(1, 12).Select(i => Panel("Ring " + i, power.gameObject).gameObject).ToArray();
		power.lights = Enumerable.Range(1, 12).Select(i => Panel("Light " + i, power.gameObject).gameObject).ToArray();
		power.powerExtendFx = Fx("Power Extend");

		var speca = Make("SpecaDisplay", hud.btm).AddComponent<SpecaDisplay>();
		// Two speca slots, each base holding its text, button and border at the same index.
		speca.baseObj = Enumerable.Range(1, 2).Select(i => Make("Speca Base " + i, speca.gameObject)).ToArray();
		speca.text = speca.baseObj.Select((b, i) => Text("Speca " + (i + 1), string.Empty, b)).ToArray();
		speca.button = speca.baseObj.Select((b, i) => Panel("Speca Button " + (i + 1), b).gameObject).ToArray();
		speca.border = speca.baseObj.Select((b, i) => Panel("Speca Border " + (i + 1), b).gameObject).ToArray();

		Text("Nameplate 1P", string.Empty, hud.top);
		Text("Nameplate 2P", string.Empty, hud.top);
		Panel("Minimap Display", hud.btm);
	}
}
