/*
 * Test harness for a spell card placed in the scene. Awake collects the battle actors, takes the
 * first party as caster and hands it to the area renderer. Each frame clears overlays and exits
 * auto-attack states, then takes one of three paths: find and initialize the card once, start its
 * cut-in on "Spell Card", or, while no cut-in is running, highlight the targets under the mouse.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
public class SpecaTester : MonoBehaviour
{
	public AudioClip	specaSE;

	SpecaBehaviour		speca;
	IEnumerator			cutin;
	
	BattleActor[] 		actors;
	PartyBehaviour		caster;
	SpecaAreaRenderer	areaRenderer;
	
	bool				available;
	
	static readonly Plane GROUND_PLANE = new Plane(Vector3.up, Vector3.zero);

	void Awake()
	{
		// Actors are gathered once, so ones created later are not included.
		actors = FindObjectsOfType(typeof(BattleActor)) as BattleActor[];
		
		foreach (BattleActor actor in actors) {
			if (caster == null && actor is PartyBehaviour) {
				caster = actor as PartyBehaviour;
			}
		}

		areaRenderer = FindObjectOfType(typeof(SpecaAreaRenderer)) as SpecaAreaRenderer;
		
		areaRenderer.caster = caster;
	}
	
	void Update ()
	{
		foreach (BattleActor actor in actors) {
			actor.SetOverlayColor(Color.clear);
			
			var states = actor.GetComponentsInChildren<CharStateAutoAttack>();

			foreach (var state in states) {
				state.ExitState();
			}
		}
	
		if (cutin != null) {
			// The cut-in is stepped by hand once per frame; when it ends, the card object is
			// hidden again.
			if (!cutin.MoveNext()) {
				cutin = null;
				if (speca != null)
					speca.gameObject.SetActiveRecursively(false);
			}
		}

		float distance;
		Vector3 point = Vector3.zero;
		var ray = Camera.main.ScreenPointToRay(Input.mousePosition);

		// If the mouse ray misses the ground plane, the point stays at the origin.
		if (GROUND_PLANE.Raycast(ray, out distance)) {
			point = ray.GetPoint(distance);
		}
		
		if (speca == null) {
			speca = FindObjectOfType(typeof(SpecaBehaviour)) as SpecaBehaviour;
			
			if (speca != null) {
				print("speca found : " + speca.specaName);
				
				speca.Halt();
				
				// The aim direction is the ground point relative to the caster, taken in the frame
				// the card is found.
				speca.Initialize(caster, point - caster.position, actors, null);
				
				speca.gameObject.SetActiveRecursively(false);
				
				areaRenderer.areaType = speca.area;
			}
		} else if (Input.GetButtonDown("Spell Card")) {
			speca.gameObject.SetActiveRecursively(true);
			audio.PlayOneShot(specaSE);
			cutin = speca.Action();
			cutin.MoveNext();
		} else if (cutin == null) {
			areaRenderer.cursorPos = point;
			areaRenderer.available = available;
			
			var targets = SpecaBehaviour.FilterSpecaTargets(speca.area, speca.filter,
				                                            caster, actors, point - caster.position);
			
			Color effectColor = speca.filter == SpecaBehaviour.FilterType.AllyOutpost || speca.filter == SpecaBehaviour.FilterType.AllyParty ?
				Color.green : Color.red;
			
			// Alpha pulses between 0.2 and 0.5 once per second.
			effectColor.a = 0.2f + Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI)) * 0.3f;
			
			foreach (BattleActor actor in targets) {
				actor.SetOverlayColor(effectColor);
			}
		}
	}
	
	void OnGUI()
	{
		available = GUILayout.Toggle(available, "Available?");
	}
}
