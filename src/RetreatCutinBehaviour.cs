/*
 * Retreat cut-in run as a CutinSequence. Initialize places the panel and the leader and fellow
 * portraits and name plates, mirrored by team side, and hides all child renderers. Action then
 * stops game time, shows everything and runs iTween tweens that ignore the time scale. It waits
 * for real-time checkpoints at 0.4, 1.4, 1.6 and 2.2 seconds and then sets the time scale to 1.
 * Initialize must run first, because Action uses the saved scale, camera position and side sign.
 */
using System;
using System.Collections;
using UnityEngine;

public class RetreatCutinBehaviour : CutinSequence
{
	/// <summary>
	/// Each portrait is raised by half its texture height minus this value, using integer halving:
	/// a 512-pixel-tall texture moves by 256 - 384 = -128.
	/// </summary>
	private const float SCREEN_BASE_LINE = 384.0f;
	/// <summary>
	/// The leader portrait tweens to this x times the side sign, and its name plate is shifted by
	/// the same amount.
	/// </summary>
	private const float MEMBER1_BASE = -320;
	private const float MEMBER2_BASE = -24;

	public GameObject panel;

	public GameObject member1;
	public GameObject member1name;

	public GameObject member2;
	public GameObject member2name;
	
	static readonly Color CLEAR_WHITE = new Color(1, 1, 1, 0);

	Vector3 plateScale;
	Vector3 cameraPosition;
	/// <summary>
	/// This is Mathf.Sign(-teamID): team -1 gives +1 and team 1 gives -1. Mathf.Sign returns 1 for
	/// 0, so team 0 also gives +1.
	/// </summary>
	float position_sign;

	Action playSE;
	
	public void Initialize(PartyBehaviour party, Vector3 cameraPosition, Action playSE)
	{
		this.cameraPosition = cameraPosition;
		this.playSE = playSE;

		position_sign = Mathf.Sign(-party.teamID); // チームIDとして本来は-1を指定するので符号反転

		// The authored panel scale is saved here as the bounce-in target before the panel is
		// enlarged fourfold.
		plateScale = panel.transform.localScale;

		panel.renderer.material.color = CLEAR_WHITE;
		panel.transform.localPosition = new Vector3(-170 * position_sign, 0, 0);
		panel.transform.localScale = plateScale * 4;

		Texture2D paperdoll = party.leaderStatus.paperdoll;
		member1.renderer.material.mainTexture = paperdoll;
		member1.transform.localScale = new Vector3(paperdoll.width, paperdoll.height, 1);
		// Positions are shifted with +=, so they add to the current placement and a second call
		// would shift them again. The leader starts 800 units out on the side opposite its goal.
		member1.transform.position += Vector3.up * (paperdoll.height / 2 - SCREEN_BASE_LINE) + Vector3.right * -800 * position_sign;

		Texture2D namePlate = party.leaderStatus.baseChar.namePlate;
		member1name.renderer.material.mainTexture = namePlate;
		member1name.transform.localScale = new Vector3(namePlate.width, namePlate.height, 1);
		member1name.transform.position += Vector3.right * MEMBER1_BASE * position_sign;

		paperdoll = party.fellowStatus.paperdoll;
		member2.renderer.material.mainTexture = paperdoll;
		member2.transform.localScale = new Vector3(paperdoll.width, paperdoll.height, 1);
		member2.transform.position += Vector3.up * (paperdoll.height / 2 - SCREEN_BASE_LINE) + Vector3.right * -600 * position_sign;

		namePlate = party.fellowStatus.baseChar.namePlate;
		member2name.renderer.material.mainTexture = namePlate;
		member2name.transform.localScale = new Vector3(namePlate.width, namePlate.height, 1);
		member2name.transform.position += Vector3.right * MEMBER2_BASE * position_sign;

		// Everything stays invisible until Action re-enables these renderers.
		foreach (var r in GetComponentsInChildren<Renderer>()) {
			r.enabled = false;
		}
	}

	public override IEnumerator Action()
	{
		if (playSE != null)
			playSE();

		// Game time stays stopped for the whole cut-in, so every tween passes ignoretimescale and
		// every wait reads realtimeSinceStartup.
		Time.timeScale = 0.0f;

		float start = Time.realtimeSinceStartup;
		
		foreach (var r in GetComponentsInChildren<Renderer>()) {
			r.enabled = true;
		}

		// The follow camera is retargeted only when it is not in bird view.
		if (!(FindObjectOfType(typeof(GameManager)) as GameManager).mainCamera.isBirdViewMode) {
			(FindObjectOfType(typeof(GameManager)) as GameManager).mainCamera.SetTarget(cameraPosition);
		}
		
		iTween.ScaleTo(panel, iTween.Hash("scale", plateScale, "easetype", iTween.EaseType.easeOutBounce, "time", 0.7f, "ignoretimescale", true));
		iTween.ColorTo(panel, iTween.Hash("color",  Color.gray, "easetype", iTween.EaseType.easeInExpo, "time", 0.5f, "ignoretimescale", true));
		
		iTween.MoveTo(member1, iTween.Hash("x", MEMBER1_BASE * position_sign, "easetype", iTween.EaseType.easeOutExpo, "time", 1, "ignoretimescale", true));
		iTween.MoveTo(member2, iTween.Hash("x", MEMBER2_BASE * position_sign, "easetype", iTween.EaseType.easeOutExpo, "time", 1, "ignoretimescale", true));
		
		// Checkpoints are absolute times from start, so a slow frame delays a step but does not
		// push later ones back.
		while (Time.realtimeSinceStartup - start < 0.4f) {
			yield return null;
		}

		iTween.ColorTo(member1, iTween.Hash("color",  Color.black, "easetype", iTween.EaseType.easeOutQuart, "time", 0.5f, "ignoretimescale", true));
		iTween.ColorTo(member2, iTween.Hash("color",  Color.black, "easetype", iTween.EaseType.easeOutQuart, "time", 0.5f, "ignoretimescale", true));
		
		while (Time.realtimeSinceStartup - start < 1.4f) {
			yield return null;
		}
		
		// Both portraits leave toward the same x, -600 times the sign, while fading to clear.
		iTween.MoveTo(member1, iTween.Hash("x", -600 * position_sign, "easetype", iTween.EaseType.easeInBack, "time", 0.6f, "ignoretimescale", true));
		iTween.MoveTo(member2, iTween.Hash("x", -600 * position_sign, "easetype", iTween.EaseType.easeInBack, "time", 0.6f, "ignoretimescale", true));

		iTween.ColorTo(member1, iTween.Hash("color",  Color.clear, "easetype", iTween.EaseType.easeInQuart, "time", 0.6f, "ignoretimescale", true));
		iTween.ColorTo(member2, iTween.Hash("color",  Color.clear, "easetype", iTween.EaseType.easeInQuart, "time", 0.6f, "ignoretimescale", true));

		while (Time.realtimeSinceStartup - start < 1.6f) {
			yield return null;
		}
		
		iTween.ScaleTo(panel, iTween.Hash("scale", plateScale * 4, "easetype", iTween.EaseType.easeInQuart, "time", 0.3f, "ignoretimescale", true));
		iTween.ColorTo(panel, iTween.Hash("color",  CLEAR_WHITE, "easetype", iTween.EaseType.easeInQuart, "time", 0.3f, "ignoretimescale", true));

		while (Time.realtimeSinceStartup - start < 2.2f) {
			yield return null;
		}

		// The time scale is set to 1, not to whatever value it had before the cut-in.
		Time.timeScale = 1.0f;
	}
}
