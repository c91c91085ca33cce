/*
 * Runs a three-line exchange between Patchouli and Flandre, then gives Patchouli a range bonus
 * after a system message. The usual fade-out and Clean follow.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_05 : EventPlot {
	public EventPlot_0006_05() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_05"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast patchouli = CreateCast (CharType.Patchouli);
		EventCast frandre = CreateCast (CharType.Frandre);

		patchouli.SetPosition (EventCast.Alignment.Outside_Left);
		frandre.SetPosition (EventCast.Alignment.Outside_Right);

		patchouli.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (patchouli);
		PrintSubtitleWithSpeed ("フラン、あまりレミィを困らせないであげて…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.47f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("あはははは、大丈夫！"
			+ "\nなんだかんだ言って、お姉さまは強いしね！", SPEED_NORMAL);
		// The two pieces plus the newline total 10 + 1 + 20 = 31 characters, and 31/15 ≈ 2.07 is
		// the wait passed.
		yield return StartCoroutine (WaitSubtitle (2.07f));

		MoveToTop (patchouli);
		PrintSubtitleWithSpeed ("やれやれ…。"
			+ "\nやっぱり口で言ってもダメね。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.4f));

		SystemMessage ("パチュリーの射程が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		// This is the only RangeBonus among these scenes. Like the others, it waits for its
		// message before it is applied.
		AddBuff(CharType.Patchouli, BuffEffect.Type.RangeBonus, 5f, 30f);


		// The half-second Wait after the last effect gives a pause before FadeOut starts.
		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_05"); //DEBUG

		Clean ();
	}
}
