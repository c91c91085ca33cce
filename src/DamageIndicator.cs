/*
 * Floating damage number for one hit. Initialize sets the value and colour and tweens the number
 * upward, LateUpdate keeps it over the hit's world position, and when the tween is gone it
 * deactivates itself so BattleActor.LateUpdate can destroy it.
 */
using UnityEngine;

public class DamageIndicator : MonoBehaviour {
	public NumberDisplay number;

	private Vector3 world;

	private static readonly Color negColor = new Color(0.5f, 0.0f, 0.0f, 1.0f);
	private static readonly Color posColor = new Color(0.0f, 0.5f, 0.0f, 1.0f);

	/// <summary>
	/// BattleActor reads this to place the next number relative to the newest one.
	/// </summary>
	public float y { get { return this.number.transform.localPosition.y; } }

	public void Initialize(float damage, Vector3 world, float offset) {
		this.world = world;

		// The amount is truncated, so 3.5 shows as 3 and -0.2 shows as 0.
		number.initialValue = (int)damage;
		this.number.transform.localPosition = Vector3.down * offset;
		// Positive values are damage in dark red, and zero or negative values are healing in dark
		// green.
		this.number.renderer.material.color = ((damage > 0) ? negColor : posColor);
		// The number starts at local y -offset and rises 20 units to 20 - offset over 0.5 s.
		iTween.MoveTo(this.number.gameObject, iTween.Hash("y", 20f - offset, "islocal", true, "easetype", iTween.EaseType.easeOutExpo, "time", 0.5f));
	}

	private void LateUpdate() {
		if (this.number.GetComponent<iTween>() != null) {
			var screenPos = Camera.main.WorldToViewportPoint(this.world);
			// Viewport coordinates are mapped onto a 1024 by 768 space centred on the origin:
			// viewport (0.75, 0.5) becomes (256, 0).
			screenPos.x = (-0.5f + screenPos.x) * 1024.0f;
			screenPos.y = (-0.5f + screenPos.y) * 768.0f;
			screenPos.z = 2.0f;

			this.transform.position = screenPos;
		} else {
			// Once the tween component is gone, the whole object is deactivated, and
			// BattleActor.LateUpdate treats that as finished.
			this.gameObject.SetActiveRecursively(false);
		}
	}

}
