/*
 * Keeps an HP overlay over one battle actor. Each LateUpdate projects the actor's position, raised
 * to y 2, through the follow camera into a screen-centred 1024 by 768 space, and sets the bar to
 * the fraction of HP lost. Nothing happens until SetActor binds an actor. For a party, the overlay
 * also follows the leader's active flag and shows a respawn countdown, bird-view borders and two
 * cooldown gauges that SetGauge reshapes. For any other actor those extras are hidden, and the
 * overlay shows only while HP is above zero.
 */
using UnityEngine;
using System.Linq;

public class PartyHP : MonoBehaviour {
	public UnityEngine.Renderer[] icon = new UnityEngine.Renderer[2];
	public UnityEngine.Renderer[] border = new UnityEngine.Renderer[2];
	public NumberDisplay number;
	public GameObject meleeGaugeObj;
	public MeshFilter meleeGauge;
	public GameObject actionGaugeObj;
	public MeshFilter actionGauge;
	
	BattleActor actor;
	UIProgressBar bar;
	PartyBehaviour party;
	SmoothFollowCamera followCamera;
	Renderer[] renderers;
	
	SkillMelee melee;
	SkillScatteringBullet scatter;

	static readonly Color GAUGE_COLOR = new Color(0.5f, 0.2f, 0.2f, 1);
	
	/// <summary>
	/// A party gets face icons from element 1 of each faceIcon array, and a gauge only for each
	/// skill component it carries. Any other actor has the number, borders and both gauges switched
	/// off.
	/// </summary>
	public void SetActor(BattleActor actor) {
		this.actor = actor;
		party = actor as PartyBehaviour;
		if (party != null) {
			number.renderer.material.color = new Color(0.5f, 0.2f, 0, 1);
			if (party.leaderStatus.faceIcon != null) {
				icon[0].material.mainTexture = party.leaderStatus.faceIcon[1];
			}
			if (party.fellowStatus.faceIcon != null) {
				icon[1].material.mainTexture = party.fellowStatus.faceIcon[1];
			}

			melee = party.GetComponent<SkillMelee>();
			if (melee == null) {
				meleeGaugeObj.SetActiveRecursively(false);
			}
			scatter = party.GetComponent<SkillScatteringBullet>();
			if (scatter == null) {
				actionGaugeObj.SetActiveRecursively(false);
			}
		}
		else {
			number.renderer.enabled = false;
			border[0].gameObject.SetActiveRecursively(false);
			border[1].gameObject.SetActiveRecursively(false);
			meleeGaugeObj.SetActiveRecursively(false);
			actionGaugeObj.SetActiveRecursively(false);
		}
	}
	
	/// <summary>
	/// Moves the top edge (vertices 2 and 3) from y -0.45 to 0.45, with UVs from 0.05 to 0.95. For
	/// example, rate 0.5 puts the edge at y 0 and the UV at 0.5.
	/// </summary>
	void SetGauge(MeshFilter gauge, float rate) {
		Mesh mesh = gauge.mesh;

		Vector3[] vertices = mesh.vertices;
		vertices[2].y = vertices[3].y = -0.45f + rate * 0.9f;

		Vector2[] uv = mesh.uv;
		uv[2].y = uv[3].y = 0.05f + rate * 0.9f;
		
		mesh.vertices = vertices;
		mesh.uv = uv;
		gauge.mesh = mesh;

		if (rate >= 1) {
			// The offset swings between 0 and 0.2 once the gauge is full, so green and blue pulse
			// while red stays at 0.5.
			float blink = 0.1f + Mathf.Sin(Time.time * 10) * 0.1f;
			gauge.renderer.material.color = new Color(0.5f, GAUGE_COLOR.g + blink, GAUGE_COLOR.b + blink, 1);
		}
		else {
			gauge.renderer.material.color = GAUGE_COLOR;
		}
	}

	void Start() {
		bar = GetComponent<UIProgressBar>();
		followCamera = Camera.main.GetComponent<SmoothFollowCamera>();
		// Only renderers enabled at this moment are cached, so parts hidden earlier are left out
		// of the toggling in LateUpdate.
		renderers = GetComponentsInChildren<MeshRenderer>().Where(r => r.enabled).ToArray();
	}
	
	void LateUpdate() {
		if (actor == null) {
			return;
		}
		
		if (party != null) {
			bool active = party.leader.active;

			foreach (var r in renderers) {
				if (r) {
					r.enabled = active;
				}
			}

			if (active && party.isDead) {
				number.renderer.enabled = true;
				number.Value = party.timeToRepop;
			}
			else {
				number.renderer.enabled = false;
			}

			if (followCamera.isBirdViewMode && party.leader.active) {
				icon[0].renderer.material.color = party.isDead ? Color.black : Color.white;
				icon[1].renderer.material.color = party.isDead ? Color.black : Color.white;

				border[0].gameObject.SetActiveRecursively(true);
				border[1].gameObject.SetActiveRecursively(true);
			}
			else {
				border[0].gameObject.SetActiveRecursively(false);
				border[1].gameObject.SetActiveRecursively(false);
			}

			if (melee) {
				SetGauge(meleeGauge, melee.rate);
			}
			if (scatter) {
				SetGauge(actionGauge, scatter.rate);
			}
		}
		else {
			foreach (var r in renderers) {
				if (r) {
					r.enabled = actor.currentHPRatio > 0;
				}
			}
		}

		// Full HP gives 0 and no HP gives 1.
		bar.Value = 1 - actor.currentHPRatio;

		var p = actor.position;
		p.y = 2;
		Vector3 cameraPos = followCamera.camera.WorldToViewportPoint(p);
		// Viewport 0..1 is shifted to be centred and scaled. For example, viewport x 0.75 becomes
		// 256.
		cameraPos.x = (-0.5f + cameraPos.x) * 1024f;
		cameraPos.y = (-0.5f + cameraPos.y) * 768f;
		// For example, world z 2.34 gives 500 + 23 = 523, which is then kept within 3..800.
		cameraPos.z = Mathf.Clamp(500 + Mathf.Floor(p.z * 10), 3, 800);
		transform.position = cameraPos;

		if (followCamera.isBirdViewMode) {
			transform.position += Vector3.up * 10;
			transform.localScale = Vector3.one * 0.5f;
		}
		else {
			// Shrinks as the camera pulls back. Distance 5 gives 1, distance 20 gives 0.5.
			transform.localScale = Vector3.one * Mathf.Clamp(10 / followCamera.distance, 0.5f, 1f);
		}

		// The inverse of the overlay's scale keeps the number the same size. For example, scale
		// 0.5 gives 2.
		Vector3 numberScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.x, 1);
		number.transform.localScale = numberScale;
	}
}
