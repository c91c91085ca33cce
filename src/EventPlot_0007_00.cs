/*
 * Plays Remilia's two-line concession with her alone on screen. It then goes through eight
 * characters in a fixed order, Reimu to Frandre, calling UnlockChar with second argument 1 for
 * each one not yet unlocked. Each block checks IsCharUnlocked first, so the player sees one
 * message per newly unlocked character, and each message is waited on before its unlock is
 * written.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0007_00 : EventPlot {
	public EventPlot_0007_00() {}
	
	protected override IEnumerator PlaySub() {
		print ("begin EventPlot_0007_00"); //DEBUG
		
		// カメラフェードイン
		yield return StartCoroutine (FadeIn ());
		
		// キャスト作成
		EventCast remilia = CreateCast (CharType.Remilia);
		
		// Remilia enters from the right and ends at Center.
		remilia.SetPosition (EventCast.Alignment.Outside_Right);
		
		remilia.MoveTo (EventCast.Alignment.Center, 1f, iTween.EaseType.easeOutBack);


		// 台詞部 ========================================
		yield return StartCoroutine (Wait (1f));
		yield return StartCoroutine (AutoOpenWindow (0.5f));
		

		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("さすがね。"
		             + "\n今回はアナタたちの勝ちよ。", SPEED_NORMAL);
		// 5 characters + 1 newline + 13 characters = 19, and 19/15 ≈ 1.27. The next line also
		// totals 19 characters, so it uses the same wait.
		yield return StartCoroutine (WaitSubtitle (1.27f));
		
		MoveToTop (remilia);
		PrintSubtitleWithSpeed ("またいつでも来るといいわ。"
		             + "\nフフフ…。", SPEED_NORMAL);
		yield return StartCoroutine (WaitSubtitle (1.27f));


		// An already unlocked character skips both its message and its UnlockChar call. A replay
		// after all eight are set goes straight to the final Wait.
		if (!SaveData.IsCharUnlocked(CharType.Reimu, 1)){
			SystemMessage ("博麗霊夢★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Reimu, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Marisa, 1)){
			SystemMessage ("霧雨魔理沙★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Marisa, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Cirno, 1)){
			SystemMessage ("チルノ★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Cirno, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Meirin, 1)){
			SystemMessage ("紅美鈴★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Meirin, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Patchouli, 1)){
			SystemMessage ("パチュリー★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Patchouli, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Sakuya, 1)){
			SystemMessage ("十六夜咲夜★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Sakuya, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Remilia, 1)){
			SystemMessage ("レミリア★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Remilia, 1);
		}
		if (!SaveData.IsCharUnlocked(CharType.Frandre, 1)){
			SystemMessage ("フランドール★が使用可能になりました。");
			yield return StartCoroutine (WaitSubtitle (0f));
			SaveData.UnlockChar(CharType.Frandre, 1);
		}
		
		yield return StartCoroutine (Wait (0.5f));
		
		// カメラフェードアウト
		yield return StartCoroutine (FadeOut ());
		print ("end EventPlot_0007_00"); //DEBUG
		
		Clean ();
	}
}
