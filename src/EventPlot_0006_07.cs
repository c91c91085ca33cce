/*
 * Plays a two-line exchange between Reimu and Flandre with no message and no stat change. After
 * the dialogue it only pauses, fades out and calls Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_07 : EventPlot {
	public EventPlot_0006_07() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_07"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast reimu = CreateCast (CharType.Reimu);
		EventCast frandre = CreateCast (CharType.Frandre);

		reimu.SetPosition (EventCast.Alignment.Outside_Left);
		frandre.SetPosition (EventCast.Alignment.Outside_Right);

		reimu.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("く…。", SPEED_NORMAL);
		// Three characters at 1/15 each give the 0.2-second wait.
		yield return StartCoroutine (WaitSubtitle (0.2f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("あははははははははははは！"
			+ "\nなあに？まさかこれで終わりじゃないわよね？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.33f));

		// No SystemMessage or effect follows, so this half-second Wait comes straight after the
		// last line.
		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_07"); //DEBUG

		Clean ();
	}
}
