/*
 * Plays Flandre's two-line opening with Reimu and Remilia on the left. Flandre speaks both lines,
 * and the scene ends with no message, buff or unlock.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_10 : EventPlot {
	public EventPlot_0006_10() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_10"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast reimu = CreateCast (CharType.Reimu);
		EventCast remilia = CreateCast (CharType.Remilia);
		EventCast frandre = CreateCast (CharType.Frandre);

		reimu.SetPosition (EventCast.Alignment.Outside_Left);
		remilia.SetPosition (EventCast.Alignment.Outside_Left);
		frandre.SetPosition (EventCast.Alignment.Outside_Right);

		reimu.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		// Remilia takes the outer Left slot and Reimu takes Mid_Left. Both start at Outside_Left
		// and separate during the 1-second slide.
		remilia.MoveTo (EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));


		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("覚悟はいいかしら、お姉さまと紅白巫女さんに黒白魔法使いさん？", SPEED_NORMAL);
		// The line is 30 characters, and at 1/15 each that gives exactly 2 seconds.
		yield return StartCoroutine (WaitSubtitle (2f));

		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("見せてあげるわ。"
		             + "\n禁忌「フォーオブアカインド」！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.6f));

		// With no effect step, the half-second Wait follows the last line directly, before
		// FadeOut.
		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_10"); //DEBUG

		Clean ();
	}
}
