/*
 * Plays a two-cast dialogue coroutine. Reimu and Marisa enter from opposite sides, the window
 * opens, and they trade lines, with MoveToTop naming the speaker before each print. The scene then
 * pauses, fades out and calls Clean. Only the yielded steps block; moves and prints start and
 * return immediately.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0000_03 : EventPlot {

    public EventPlot_0000_03()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0000_03");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        marisa.SetPosition(EventCast.Alignment.Outside_Right);

        // Unlike the three-cast scenes, the two casts come from opposite edges and stop at
        // Mid_Left and Mid_Right. The 1.0f Wait below covers both tweens.
        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        marisa.MoveTo(EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("あれが相手の柱よ。\nどんどん攻撃して壊しましょう", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.6f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("まかしとけ！\n壊すのは得意分野だからな。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.33f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("イヤな得意分野ね…。\nそうそう。柱自体も攻撃能力を持ってるから気をつけてね？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.53f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("そういう大事なことは先に言ってくれ！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.2f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("あと、逆に自分の陣地にある柱の近くにいると、徐々にHPが回復していくわ。傷ついたらいったん退くのも手よ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.4f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("もちろん相手の柱も同じ機能を持っているわ。\nなので、HPの少ない相手はなるべく逃さず討ち取るといいわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.33f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("よし、わかったぜ！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.6f));

        // The half-second pause after the final 0.6f wait delays FadeOut, so the last line stays
        // up a little longer.
        yield return StartCoroutine(Wait(0.5f));
        
        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0000_03");
        Clean ();
    }
}
