/*
 * Plays one scripted dialogue scene as a coroutine. After fading in, it creates six cast members
 * and places them on or off screen, then steps through subtitle lines, bringing each speaker to
 * the front before their line. Each line waits through WaitSubtitle for its own duration. Cast
 * moves are started together and followed by a Wait at least as long as the moves. The scene ends
 * by fading out and calling Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0007_10 : EventPlot {
	//----------------------------------------------

	#region Public Functions

	public EventPlot_0007_10() { }

	#endregion

	//----------------------------------------------

	#region Unity Functions

	protected override IEnumerator PlaySub() {
		print("begin EventPlot_0007_10");
		yield return StartCoroutine(FadeIn());

		// ********************************
		// キャスト生成
		// ********************************

		// 紅魔館
		var remilia		= CreateCast(CharType.Remilia);
		var frandre		= CreateCast(CharType.Frandre);
		var sakuya		= CreateCast(CharType.Sakuya);
		var patchouli	= CreateCast(CharType.Patchouli);
		var koakuma		= CreateCast(CharType.Koakuma);
		var meirin		= CreateCast(CharType.Meirin);

		// ********************************
		// キャスト配置
		// ********************************

		remilia.SetPosition(EventCast.Alignment.Center);
		frandre.SetPosition(EventCast.Alignment.Outside_Left);
		sakuya.SetPosition(EventCast.Alignment.Outside_Left);
		patchouli.SetPosition(EventCast.Alignment.Outside_Right);
		koakuma.SetPosition(EventCast.Alignment.Outside_Right);
		meirin.SetPosition(EventCast.Alignment.Outside_Left);

		yield return StartCoroutine(Wait(1f));

		// ********************************
		// 会話
		// ********************************

		yield return StartCoroutine(Wait(1f));
		yield return StartCoroutine(AutoOpenWindow(0.5f));
		MoveToTop(remilia);
		PrintSubtitleWithSpeed("フフフ…ようこそ、紅魔館へ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.930f));

		MoveToTop(remilia);
		PrintSubtitleWithSpeed("今日は、紅魔館の全力をもってお相手して差し上げるわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.730f));

		MoveToTop(remilia);
		PrintSubtitleWithSpeed("さあ、みんな準備はいいかしら？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1f));

		// Four cast members slide in together over one second, which matches the Wait that
		// follows.
		frandre.MoveTo(EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		sakuya.MoveTo(EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);
		patchouli.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);
		koakuma.MoveTo(EventCast.Alignment.Right, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));

		MoveToTop(frandre);
		PrintSubtitleWithSpeed("今日も暴れられるの？やったー！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1f));

		MoveToTop(sakuya);
		PrintSubtitleWithSpeed("い、妹様、なるべくお手柔らかに…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.130f));

		MoveToTop(patchouli);
		PrintSubtitleWithSpeed("今日は調子がいいから、覚悟しなさいよ？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.270f));

		MoveToTop(koakuma);
		PrintSubtitleWithSpeed("がんばります！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.470f));

		MoveToTop(remilia);
		PrintSubtitleWithSpeed("それじゃあいきましょうか。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.870f));

		// 紅魔館終了
		remilia.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		sakuya.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		patchouli.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		koakuma.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(2f));

		// いざ戦場へ
		meirin.MoveTo(EventCast.Alignment.Center, 0.5f, iTween.EaseType.easeOutBack);
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("ま、待ってください、お嬢様〜！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1f));

		meirin.MoveTo(EventCast.Alignment.Outside_Right, 0.5f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(0.5f));

		// ********************************
		// 会話終了
		// ********************************

		yield return StartCoroutine(FadeOut());
		print("end EventPlot_0007_10");
		Clean();
	}

	#endregion
}
