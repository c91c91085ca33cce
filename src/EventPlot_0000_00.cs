/*
 * Plays a scripted two-character dialogue as one coroutine. It fades in, slides both casts in from
 * opposite sides, alternates subtitle lines between them, then fades out and calls Clean. Each
 * step is awaited with yield return StartCoroutine, so a step starts only when the previous one
 * has finished.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Opening of the first battle: Reimu tells Marisa how the pillar battle is won and how a party moves.
/// </summary>
public class EventPlot_0000_00 : EventPlot {

    public EventPlot_0000_00()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0000_00");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        marisa.SetPosition(EventCast.Alignment.Outside_Right);

        // Both casts tween for 1.0 s. The Wait(1.0f) after them matches that time, so the window
        // opens only once both have arrived.
        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        marisa.MoveTo(EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        // MoveToTop brings the speaker forward before each line. Every line uses the same speed,
        // 0.8f / 12.0f (about 0.067). The WaitSubtitle time grows with the line's length, from
        // 0.67 for the shortest line to 3.2 for the longest.
        MoveToTop(marisa);
        PrintSubtitleWithSpeed("よう霊夢。\n新しいバトルってのはこれか？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.33f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("そうよ。これは陣取りゲーム。\n相手の陣地にある柱を壊したほうの勝ちよ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.33f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("で、どうやって動くんだ？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.8f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("まず動かすパーティを選んで、\n行きたい場所を指示すれば、そこまで移動するわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.53f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("ただし制限時間があるから気をつけて。\n時間切れのときは、残っている柱の耐久力が多いほうの勝ちよ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.2f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("なるほどな。\nそれじゃ、さっそく行ってみるか！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.53f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("ええ、行きましょう。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.67f));

        // A half-second pause after the last line, before the fade-out begins.
        yield return StartCoroutine(Wait(0.5f));

        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0000_00");
        Clean ();
    }
}
