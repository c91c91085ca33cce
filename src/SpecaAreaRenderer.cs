/*
 * Draws a spell-card area preview after the camera renders, using immediate-mode GL on the local
 * XZ plane. The area is anchored either to a caster, lifted to 0.5 and facing the cursor or facing
 * sideways by team, or to a locator object using its transform and scale. OnPostRender builds that
 * transform and colour, then calls one of three shape routines: rectangle, circle sector or ring
 * sector. The fill pulses red while the game runs and the card is available, dims otherwise, turns
 * green for ally filters and is white for locators.
 */
using UnityEngine;

public class SpecaAreaRenderer : MonoBehaviour {
	public Material lineMaterial;

	const float COLOR_MAX = 0.3f;
	const float COLOR_MIN = 0.1f;
	const float RENDER_HEIGHT = 0.5f;
	const float DIVISION = 10f;
	/// <summary>
	/// Each fan step is fixed at 10 degrees to match DIVISION.
	/// </summary>
	const float ANGLE10 = (Mathf.PI / 180) * 10;

	internal PartyBehaviour caster;
	internal SpecaBehaviour.AreaType areaType;
	internal bool available;
	internal GameObject locator;

	internal Vector3 cursorPos = Vector3.zero;
	internal SpecaBehaviour.FilterType filterType = SpecaBehaviour.FilterType.All;

	Color lineColor = Color.white;
	Color fillColor = Color.white;

	//正方形。原点を中心とし、向いている方向にwidthの長さ, heightの大きさで。
	void DrawRectangle(float width, float height) {
		// Width spans x and height spans z, centred on the origin. The quad is fed A, B, D, C so
		// that it walks the perimeter.
		float w = width / 2, h = height / 2;
		Vector3 A = new Vector3(-w, 0, -h);	//Y = 0平面
		Vector3 B = new Vector3( w, 0, -h);
		Vector3 C = new Vector3(-w, 0,  h);
		Vector3 D = new Vector3( w, 0,  h);

		GL.Begin(GL.QUADS);
		GL.Color(fillColor);
		GL.Vertex(A);
		GL.Vertex(B);
		GL.Vertex(D);
		GL.Vertex(C);
		GL.End();
		GL.Begin(GL.LINES);
		GL.Color(lineColor);
		GL.Vertex(A);	GL.Vertex(B);
		GL.Vertex(C);	GL.Vertex(D);
		GL.Vertex(A);	GL.Vertex(C);
		GL.Vertex(B);	GL.Vertex(D);
		GL.End();
	}

	//円。原点を中心とし、向いている方向を中心にangle角度分で。
	void DrawCircle(float radius, float angle) {
		// The span is centred on 180 degrees because sin 180 = 0 and -cos 180 = 1, which is
		// forward (+z). For example, angle 90 covers 135..225 degrees.
		float startAngle = (180 - (angle / 2)) * Mathf.Deg2Rad;
		float endAngle = (180 + (angle / 2)) * Mathf.Deg2Rad;
		Vector3 A = new Vector3(-Mathf.Sin(startAngle) * radius, 0, -Mathf.Cos(startAngle) * radius);
		Vector3 B = new Vector3(-Mathf.Sin(endAngle) * radius, 0, -Mathf.Cos(endAngle) * radius);

		// A full circle has its two edge points in the same place, so the radial edges are
		// skipped.
		if (angle < 360) {
			GL.Begin(GL.LINES);
			GL.Color(lineColor);
			GL.Vertex(Vector3.zero);	GL.Vertex(A);
			GL.Vertex(Vector3.zero);	GL.Vertex(B);
			GL.End();
		}
		// For example, angle 45 draws four 10 degree slices up to 40 degrees. The check below then
		// closes the last 5 degrees to B.
		int divAngle = Mathf.FloorToInt(angle / DIVISION);
		for (var i = 1; i <= divAngle; i++) {
			float a = startAngle + (ANGLE10 * i);
			Vector3 C = new Vector3(-Mathf.Sin(a) * radius, 0, -Mathf.Cos(a) * radius);
			GL.Begin(GL.LINES);		//overdrawどの道避けられないので、１つずつ。
			GL.Color(lineColor);
			GL.Vertex(A);	GL.Vertex(C);
			GL.End();
			GL.Begin(GL.TRIANGLES);
			GL.Color(fillColor);
			GL.Vertex(Vector3.zero);	GL.Vertex(A);	GL.Vertex(C);
			GL.End();
			A = C;
		}
		if ((int)angle % 10 != 0) {
			GL.Begin(GL.LINES);
			GL.Color(lineColor);
			GL.Vertex(A);	GL.Vertex(B);
			GL.End();
			GL.Begin(GL.TRIANGLES);
			GL.Color(fillColor);
			GL.Vertex(Vector3.zero);	GL.Vertex(A);	GL.Vertex(B);
			GL.End();
		}
	}

	//円環。原点を中心とし、向いている方向を中心にangle角度分で。
	void DrawTorus(float outer, float inner, float angle) {
		// Works the same way as DrawCircle, but each slice is a quad between the outer and inner
		// arcs, with both arcs outlined.
		float startAngle = (180 - (angle / 2)) * Mathf.Deg2Rad;
		float endAngle = (180 + (angle / 2)) * Mathf.Deg2Rad;
		float s1 = -Mathf.Sin(startAngle), c1 = -Mathf.Cos(startAngle);
		float s2 = -Mathf.Sin(endAngle), c2 = -Mathf.Cos(endAngle);
		Vector3 A = new Vector3(s1 * outer, 0, c1 * outer);
		Vector3 B = new Vector3(s2 * outer, 0, c2 * outer);
		Vector3 a = new Vector3(s1 * inner, 0, c1 * inner);
		Vector3 b = new Vector3(s2 * inner, 0, c2 * inner);

		if (angle < 360) {
			GL.Begin(GL.LINES);
			GL.Color(lineColor);
			GL.Vertex(A);	GL.Vertex(a);
			GL.Vertex(B);	GL.Vertex(b);
			GL.End();
		}
		int divAngle = Mathf.FloorToInt(angle / DIVISION);
		for (var i = 1; i <= divAngle; i++) {
			float ag = startAngle + (ANGLE10 * i);
			float sg = -Mathf.Sin(ag), cg = -Mathf.Cos(ag);
			Vector3 C = new Vector3(sg * outer, 0, cg * outer);
			Vector3 c = new Vector3(sg * inner, 0, cg * inner);
			GL.Begin(GL.LINES);		//overdrawどうしようもないので、１つずつ。
			GL.Color(lineColor);
			GL.Vertex(A);	GL.Vertex(C);
			GL.Vertex(a);	GL.Vertex(c);
			GL.End();
			GL.Begin(GL.QUADS);
			GL.Color(fillColor);
			GL.Vertex(A);	GL.Vertex(C);
			GL.Vertex(c);	GL.Vertex(a);
			GL.End();
			A = C;
			a = c;
		}
		if ((int)angle % 10 != 0) {
			GL.Begin(GL.LINES);
			GL.Color(lineColor);
			GL.Vertex(A);	GL.Vertex(B);
			GL.Vertex(a);	GL.Vertex(b);
			GL.End();
			GL.Begin(GL.QUADS);
			GL.Color(fillColor);
			GL.Vertex(A);	GL.Vertex(B);
			GL.Vertex(b);	GL.Vertex(a);
			GL.End();
		}
	}

	void OnPostRender() {
		// Without an anchor or an area there is nothing to place. The None and All forms have no
		// shape to draw.
		if ((caster == null && locator == null) || areaType == null) {
			return;
		}
		if (areaType.form == SpecaBehaviour.AreaType.Form.None || areaType.form == SpecaBehaviour.AreaType.Form.All) {
			return;
		}

		if (Time.timeScale > 0 && available) {
			lineColor = new Color(0.5f, 0.5f, 0.5f, 1);
			// |sin(t·π)| repeats every second, so red runs from 0.1 to 0.3. For example, at t =
			// 0.5 it is 0.3.
			fillColor = new Color(COLOR_MIN + (Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * Mathf.PI)) * (COLOR_MAX - COLOR_MIN)), 0, 0, 1);
		}
		else {
			lineColor = new Color(0.2f, 0.2f, 0.2f, 1);
			fillColor = new Color(COLOR_MIN, 0, 0, 1);
		}

		switch (filterType) {
		case SpecaBehaviour.FilterType.Self:
		case SpecaBehaviour.FilterType.AllyParty:
		case SpecaBehaviour.FilterType.AllyOutpost:
			// Red is moved into green at 0.6 times its value. For example, 0.3 red becomes 0.18
			// green.
			fillColor.g = fillColor.r * 0.6f;
			fillColor.r = 0f;
			break;
		}

		Matrix4x4 m;
		if (caster != null) {
			Vector3 pos = caster.position;
			pos.y = RENDER_HEIGHT;
			// Directional areas face the cursor. Otherwise team 0 faces +x and other teams face
			// -x.
			Quaternion rot = Quaternion.LookRotation(areaType.directional ? cursorPos - caster.position : (caster.teamID == 0 ? Vector3.right : Vector3.left));

			Vector3 localPosition = pos;
			// A ring uses offset as its inner radius in DrawTorus, so it is not pushed forward.
			if (areaType.form != SpecaBehaviour.AreaType.Form.Torus) {
				localPosition += rot * Vector3.forward * areaType.offset;
			}
			m = Matrix4x4.TRS(localPosition, rot, Vector3.one);
		}
		else {
			fillColor = Color.white;
			Transform trans = locator.transform;
			Vector3 localPosition = trans.position;
			Quaternion rot = trans.rotation;
			Vector3 localScale = trans.lossyScale;
			
			if (areaType.form != SpecaBehaviour.AreaType.Form.Torus) {
				// The offset is added before the scaled matrix is applied, so it is scaled by hand
				// to line up with the scaled shape.
				localPosition += rot * Vector3.forward * localScale.x * areaType.offset;
			}
			m = Matrix4x4.TRS(localPosition, rot, localScale);
		}

		GL.PushMatrix();
		// The shape routines draw around the origin, and this matrix places them in the world.
		// PopMatrix restores the previous matrix.
		GL.MultMatrix(m);
		lineMaterial.SetPass(0);
		switch (areaType.form) {
		case SpecaBehaviour.AreaType.Form.Square:
			DrawRectangle(areaType.width_radius, areaType.height_angle);
			break;
		case SpecaBehaviour.AreaType.Form.Circle:
			DrawCircle(areaType.width_radius, areaType.height_angle);
			break;
		case SpecaBehaviour.AreaType.Form.Torus:
			DrawTorus(areaType.width_radius, areaType.offset, areaType.height_angle);
			break;
		}
		GL.PopMatrix();
	}
}
