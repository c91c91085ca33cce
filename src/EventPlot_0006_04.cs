/*
 * Stages Cirno's face-off with Flandre: Cirno speaks three lines against Flandre's two near-silent
 * replies. Cirno then gains an attack bonus and a speed bonus, each announced before it is
 * applied. The buff arguments differ from the Reimu scenes, so the numbers are set per scene
 * rather than shared.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_04 : EventPlot {
	public EventPlot_0006_04() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_04"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast cirno = CreateCast (CharType.Cirno);
		EventCast frandre = CreateCast (CharType.Frandre);

		cirno.SetPosition (EventCast.Alignment.Outside_Left);
		frandre.SetPosition (EventCast.Alignment.Outside_Right);

		cirno.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (cirno);
		PrintSubtitleWithSpeed ("なななな何よアンタ。"
		               + "\nああああたいと戦おうっていうの！？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.87f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("…。", SPEED_NORMAL);
		// Flandre's reply is two characters, so its wait is 2 × 1/15 ≈ 0.13 seconds, the shortest
		// pause before the next speaker.
		yield return StartCoroutine (WaitSubtitle (0.13f));

		MoveToTop (cirno);
		PrintSubtitleWithSpeed ("な、なんとか言いなさいよ！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.87f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("…（ニヤリ）。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.47f));
		
		MoveToTop (cirno);
		PrintSubtitleWithSpeed ("あ、アンタなんかがあたいにかなうわけ無いでしょ！"
			+ "\nあたいは最強なんだから！", SPEED_NORMAL);
		// The joined text is 24 characters + 1 newline + 12 characters = 37. Then 37/15 ≈ 2.47
		// gives this wait.
		yield return StartCoroutine (WaitSubtitle (2.47f));

		SystemMessage ("チルノの攻撃力が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		// The speed bonus below is applied only after this buff and the next message's wait have
		// both finished.
		AddBuff(CharType.Cirno, BuffEffect.Type.AttackBonus, 50f, 30f);
		SystemMessage ("チルノの速度が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		AddBuff(CharType.Cirno, BuffEffect.Type.SpeedBonus, 5f, 30f);

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_04"); //DEBUG

		Clean ();
	}
}
