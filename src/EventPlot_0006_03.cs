/*
 * Plays a brief exchange between Reimu and Flandre, then raises the power gauge by 5 after
 * announcing it. The structure from fade-in through Clean matches the other scenes.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_03 : EventPlot {
	public EventPlot_0006_03() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_03"); //DEBUG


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
		PrintSubtitleWithSpeed ("おとなしくしてなさい！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.73f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("あはははは！"
		               + "\nさすがに強いわね！", SPEED_NORMAL);
		// The joined text is 6 characters, a newline and 9 more, 16 in all. At 1/15 each that is
		// about 1.07, the wait used.
		yield return StartCoroutine (WaitSubtitle (1.07f));

		SystemMessage ("パワーゲージが5上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		// The 5 in the message text matches the second argument here, so the two must be kept in
		// step.
		AddSpecaPower(0, 5f);

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_03"); //DEBUG

		Clean ();
	}
}
