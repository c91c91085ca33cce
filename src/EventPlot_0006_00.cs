/*
 * Plays a two-character dialogue as one coroutine: after the camera fade-in, Reimu and Remilia
 * slide in from opposite sides and trade lines in the subtitle window. The scene then raises the
 * power gauge, fades out and calls Clean. Each step is yielded in turn, so nothing after a yield
 * runs until that wait finishes.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_00 : EventPlot {
	public EventPlot_0006_00() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_00"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast reimu = CreateCast (CharType.Reimu);
		EventCast remilia = CreateCast (CharType.Remilia);

		reimu.SetPosition (EventCast.Alignment.Outside_Left);
		remilia.SetPosition (EventCast.Alignment.Outside_Right);

		// MoveTo is not yielded, so both slides run at the same time. The Wait(1f) below matches
		// their 1-second duration, so the window opens only after that time has passed.
		reimu.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		remilia.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (reimu);
		// SPEED_NORMAL (1/15) is passed as the print speed on every line. The WaitSubtitle
		// value after each line is tuned to that line's length.
		PrintSubtitleWithSpeed ("4人に分身したわよ？\nほんとメチャクチャね。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.43f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("人ごとみたいに言ってる場合じゃないわよ。\nこのままじゃ、お屋敷もメチャクチャになってしまうじゃない。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (3.33f));
		
		MoveToTop (reimu);
		// Seven characters at 1/15 each come to about 0.47, which is the wait passed next.
		PrintSubtitleWithSpeed ("知らないわよ。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.47f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("知らないじゃすまないわよ！\nキチンと責任取って、フランの「遊び」に付き合っていってもらうわよ。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (3.13f));
		
		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("あら、案外優しいのね。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.73f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("あれでも大切な妹なのよ？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.8f));
		
		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("大切な妹、ねえ…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.6f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("貴方なんかにはわからないだろうけど、私なりの愛し方なのよ、これでも。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.27f));
		
		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("吸血鬼って難しいわねえ…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.87f));

		// The message is shown and waited on before AddSpecaPower runs, so the gauge rises only
		// after the notice. The 3 in the text matches the second argument, so changing one means
		// changing the other.
		SystemMessage ("味方のパワーゲージが3上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		AddSpecaPower (0, 3);

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_00"); //DEBUG

		Clean ();
	}
}
