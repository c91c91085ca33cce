/*
 * Runs a short Remilia–Sakuya exchange, then gives each one buff: a speed bonus to Remilia and a
 * defense bonus to Sakuya. Each buff is announced by a system message before it is applied. Cast
 * setup, window opening, fade-out and the final Clean follow the same order as the other scenes.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0006_01 : EventPlot {
	public EventPlot_0006_01() {}

	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0006_01"); //DEBUG


		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());

		// キャスト作成
		EventCast remilia = CreateCast (CharType.Remilia);
		EventCast sakuya = CreateCast (CharType.Sakuya);

		remilia.SetPosition (EventCast.Alignment.Outside_Left);
		sakuya.SetPosition (EventCast.Alignment.Outside_Right);

		remilia.MoveTo (EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		sakuya.MoveTo (EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));

		MoveToTop (sakuya);
		PrintSubtitleWithSpeed ("お嬢様…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (0.33f));
		
		MoveToTop (remilia);
		// The two pieces are joined with no newline. The text is 33 + 34 = 67 characters, and
		// 67/15 ≈ 4.47 gives the wait below.
		PrintSubtitleWithSpeed ("紅魔館の主として、あの子の姉として、私が相手をしてあげないとね…。"
			+ "やむを得ないとはいえ、あの子には長い間地下暮らしを強いてきた訳だし。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (4.47f));
		
		MoveToTop (sakuya);
		PrintSubtitleWithSpeed ("お嬢様、ご無理はなさらないでください。\nいざという時には、わたくしが…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (2.4f));

		SystemMessage ("レミリアの速度が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		// Each buff waits for its own message first, so the two notices appear in turn and each
		// effect lands right after its text.
		AddBuff (CharType.Remilia, BuffEffect.Type.SpeedBonus, 3f, 50f);
		SystemMessage ("十六夜咲夜の防御力が上昇した！");
		yield return StartCoroutine (WaitSubtitle (0f));
		AddBuff (CharType.Sakuya, BuffEffect.Type.DefenseBonus, 50f, 50f);

		yield return StartCoroutine (Wait (0.5f));

		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0006_01"); //DEBUG

		Clean ();
	}
}
