/*
 * Plays the closing conversation with four casts, three coming in from the left and Flandre from
 * the right, then unlocks progress in the save data. Each unlock is guarded by a SaveData check,
 * so its message appears and its unlock call runs only when the item is not already unlocked.
 * Replaying the scene skips both. The message is always waited on before the matching unlock is
 * written.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_08 : EventPlot {
	public EventPlot_0006_08() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_08"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast reimu = CreateCast (CharType.Reimu);
		EventCast marisa = CreateCast (CharType.Marisa);
		EventCast remilia = CreateCast (CharType.Remilia);
		EventCast frandre = CreateCast (CharType.Frandre);

		reimu.SetPosition (EventCast.Alignment.Outside_Left);
		// All three left-side casts start at the same Outside_Left spot. Their targets below
		// differ (Mid_Left, Left, Center), so they separate during the slide.
		marisa.SetPosition (EventCast.Alignment.Outside_Left);
		remilia.SetPosition (EventCast.Alignment.Outside_Left);
		frandre.SetPosition (EventCast.Alignment.Outside_Right);

		reimu.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		marisa.MoveTo (EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);
		remilia.MoveTo (EventCast.Alignment.Center, 1f, iTween.EaseType.easeOutBack);
		frandre.MoveTo (EventCast.Alignment.Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("ふぅ…なんとかなったわね。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.87f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("あー、もー、悔しい！"
		             + "\nお姉さまあああ！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.27f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("どう、フラン。"
		             + "\n気は済んだかしら？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.13f));
		
		MoveToTop (frandre);
		PrintSubtitleWithSpeed ("うん、楽しかったわ！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.67f));
		
		MoveToTop (marisa);
		PrintSubtitleWithSpeed ("長かった一日もようやく終わりみたいだな。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.33f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("フフ…ありがとう、フランの相手をしてもらって感謝するわ。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.87f));
		
		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("なんだかんだ言って、体よく妹のストレス発散に付き合わされてたのかしら？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.33f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("成り行きよ、成り行き。"
			+ "\nそれとも運命だったとでも言うのかしら？", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.07f));
		
		MoveToTop (marisa);
		PrintSubtitleWithSpeed ("わたしは楽しけりゃなんでもいいぜ！", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.13f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("ま、またいつでもいらっしゃい。"
		             + "\n紅魔館の誇りにかけて、総出で歓迎させていただくわ。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.73f));
		
		MoveToTop (reimu);
		PrintSubtitleWithSpeed ("そうね…気が向いたらまたお邪魔させてもらうわ。", SPEED_NORMAL);
		// The line is 23 characters, and 23/15 ≈ 1.53 gives this wait.
		yield return StartCoroutine (WaitSubtitle (1.53f));
		
		// The Frandre check with argument 0 runs before anything is shown, so a save that already
		// has it gets no message.
		if (!SaveData.IsCharUnlocked(CharType.Frandre, 0)){
			SystemMessage ("フランドールが使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Frandre, 0);
		}
		// The scenario check is separate from the character check, so either unlock can happen
		// alone if the other was already set.
		if (!SaveData.IsScenarioUnlocked(0, 7)){
			SystemMessage ("ExtraChapterがアンロックされました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			// UnlockScenario runs after the message wait, in the same order as the character
			// unlock above.
			SaveData.UnlockScenario(0, 7);
		}

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_08"); //DEBUG

		Clean ();
	}

}
