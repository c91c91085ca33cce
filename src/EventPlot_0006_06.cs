/*
 * Plays a five-line exchange in which Meirin answers Flandre. It ends with one attack bonus for
 * Meirin, announced before it is applied. Setup and teardown match the other scenes: fade in,
 * slide both casts in, open the window, speak, fade out, Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_06 : EventPlot {
	public EventPlot_0006_06() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_06"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast meirin = CreateCast (CharType.Meirin);
		EventCast frandre = CreateCast (CharType.Frandre);

		meirin.SetPosition (EventCast.Alignment.Outside_Left);
		frandre.SetPosition (EventCast.Alignment.Outside_Right);

		meirin.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (meirin);
		PrintSubtitleWithSpeed ("わ、わ、わ。"
			+ "\n当たっちゃった…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.07f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("あら、美鈴、なかなかやるじゃない。"
			+ "\nうふふふふふふふふ。", SPEED_NORMAL);
		// The joined text is 17 characters + 1 newline + 10 characters = 28, and 28/15 ≈ 1.87
		// gives this wait.
		yield return StartCoroutine (WaitSubtitle (1.87f));

		MoveToTop (meirin);
		PrintSubtitleWithSpeed ("こ、これでも私は誇り高き紅魔館の門番です！"
			+ "\n紅魔館を守るためなら命がけで戦います！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.73f));

		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("ふーん、そう。"
			+ "\nま、いいわ。その代わり、もっとわたしを楽しませてね？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.27f));

		MoveToTop (meirin);
		PrintSubtitleWithSpeed ("この紅美鈴の真の力！"
			+ "\n今こそお見せします！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.4f));

		SystemMessage ("紅美鈴の攻撃力が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		// Meirin gets a single attack bonus here. Its arguments differ from every other AddBuff
		// call in these scenes.
		AddBuff(CharType.Meirin, BuffEffect.Type.AttackBonus, 100f, 20f);

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_06"); //DEBUG

		Clean ();
	}
}
