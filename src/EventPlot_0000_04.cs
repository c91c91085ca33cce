/*
 * Plays the closing dialogue of a chapter as a coroutine and unlocks scenario (0, 1) in save data
 * while it is still locked. Three casts slide in, and one of them slides back off screen
 * mid-scene. One line is printed with no MoveToTop call before it. The unlock check runs after the
 * last line and before FadeOut, so its message appears over the still-visible scene.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0000_04 : EventPlot {

    public EventPlot_0000_04()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0000_04");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast rumia = CreateCast(CharType.Rumia);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        marisa.SetPosition(EventCast.Alignment.Outside_Left);
        rumia.SetPosition(EventCast.Alignment.Outside_Right);

        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        marisa.MoveTo(EventCast.Alignment.Left, 1.0f, iTween.EaseType.easeOutBack);
        rumia.MoveTo(EventCast.Alignment.Right, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("おめでとう。これでわたしたちの勝ちね。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.27f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("楽勝だな！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.33f));

        MoveToTop(rumia);
        PrintSubtitleWithSpeed("くそー、覚えてるのだー！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.8f));
        // Rumia's exit is not yielded. The following 1.0f Wait matches its duration, so the next
        // line starts after she is off screen.
        rumia.MoveTo(EventCast.Alignment.Outside_Right, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("よし、もう完全にこのルールをマスターしたな。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.47f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("何言ってるのよ。まだまだこれからよ？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.2f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("え、マジか？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.4f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("そうよ。\n肝心のスペルカードとか、あとは…。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.47f));

        // No MoveToTop precedes this line and no cast exists for its speaker, so Reimu, raised for
        // the previous line, stays on top.
        PrintSubtitleWithSpeed("ちょっとあんたたち！見てたわよ！\nサイキョーのあたいが懲らしめてあげるわ！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.47f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("…ちょうどいいわね。\nそれじゃ、続きは次のチャプターで説明するわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.2f));

        yield return StartCoroutine(Wait(0.5f));
        
        // When the scene is replayed after the unlock, this guard skips both the message and the
        // save write. UnlockScenario runs after the message wait, so if the coroutine stops during
        // the message, the scenario stays locked. The indices (0, 1) and the Chapter1-2 text must
        // be changed together.
        if (!SaveData.IsScenarioUnlocked(0, 1))
        {
            SystemMessage("Chapter1-2がアンロックされました。");
            yield return StartCoroutine(WaitSubtitle(0.0f));
            SaveData.UnlockScenario(0, 1);
        }

        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0000_04");
        Clean ();
    }
}
