/*
 * Shows a one-character monologue with Reimu centered. It then applies three buffs to her in turn,
 * attack, defense and speed, and each is preceded by its own system message and wait.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_02 : EventPlot {
	public EventPlot_0006_02() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_02"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast reimu = CreateCast (CharType.Reimu);

		reimu.SetPosition (EventCast.Alignment.Outside_Left);

		// With only one cast, Reimu moves to Center rather than to a Mid slot.
		reimu.MoveTo (EventCast.Alignment.Center, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("ま、そこまで言われちゃったら、博麗の巫女の名にかけてなんとかしないとね。"
		             + "\n妖怪退治は得意分野よ！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (3.2f));

		SystemMessage ("博麗霊夢の攻撃力が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		// The order is message, zero-second wait, then buff, and the same three steps repeat for
		// all three stats.
		AddBuff(CharType.Reimu, BuffEffect.Type.AttackBonus, 30, 50f);
		SystemMessage ("博麗霊夢の防御力が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		AddBuff(CharType.Reimu, BuffEffect.Type.DefenseBonus, 30, 50f);
		SystemMessage ("博麗霊夢の速度が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		AddBuff(CharType.Reimu, BuffEffect.Type.SpeedBonus, 3f, 50f);

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_02"); //DEBUG

		Clean ();
	}
}
