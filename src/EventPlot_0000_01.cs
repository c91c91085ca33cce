/*
 * Plays a scripted three-cast dialogue scene as a coroutine. It fades in, slides the casts on
 * screen, opens the window, shows a run of subtitle lines, then fades out and calls Clean. Each
 * step that must finish before the next is yielded through StartCoroutine. Cast moves and subtitle
 * prints are plain calls that start and return at once. Before every line MoveToTop is called with
 * that line's speaker, and each print is followed by its own WaitSubtitle duration.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0000_01 : EventPlot {

    public EventPlot_0000_01()
    {
    }

    /// <summary>
    /// Steps run strictly in source order, and Clean is the last statement, so it is only reached
    /// if the coroutine is allowed to run to its end.
    /// </summary>
    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0000_01");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast rumia = CreateCast(CharType.Rumia);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        marisa.SetPosition(EventCast.Alignment.Outside_Left);
        rumia.SetPosition(EventCast.Alignment.Outside_Right);

        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        marisa.MoveTo(EventCast.Alignment.Left, 1.0f, iTween.EaseType.easeOutBack);
        rumia.MoveTo(EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack);
        // The three MoveTo calls are not yielded, so they all start in the same frame. This
        // one-second Wait matches their 1.0f duration, so the window opens only after the casts
        // are in place.
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(rumia);
        // 0.8f / 12.0f evaluates to about 0.0667, and every line in this scene passes that same
        // value as the speed argument; only the WaitSubtitle durations change from line to line.
        PrintSubtitleWithSpeed("うわっ！\nいきなりなにをするのだー！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.2f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("おっと。\nいきなりルーミアが出てきたから、思わず撃っちまったぜ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.13f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("わたしたちの足元に魔方陣が出てるでしょう？\nコレが、わたしたちのパーティの攻撃射程距離よ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.0f));

        // MoveToTop is called again for Reimu though she spoke the previous line too, so every
        // print keeps its speaker call directly above it.
        MoveToTop(reimu);
        PrintSubtitleWithSpeed("この中に入った敵は、全部自動的に攻撃するわ。\nと言っても、ずっと弾幕撃ちっぱなしってのはできないから、一定間隔空くけどね。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(4.07f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("いちいち狙ったりしなくていいのはラクでいいな。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.53f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("横着ね…。\nあ、そうそう。一度射程内に入った敵に対して弾を発射したら必ずヒットするわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.87f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("たとえ射程外にすばやく移動してもね。\nこれはわたしたちに関しても同じよ。一度弾を撃たれたら、逃げることはできないわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.87f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("ふーん。\nで、弾が当たるとどうなるんだ？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.33f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("当然、ダメージを受けるわね。\nダメージを受けると、頭の上にあるヒットポイント（HP）ゲージが減っていくわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.47f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("これがゼロになると…。\nまあ、ご想像の通りの結果になるわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.93f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("なるほどな。\nとにかく、やられる前にやっちまえばいいわけだ！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.0f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("ずいぶん結論が飛躍するのね…。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.0f));

        MoveToTop(rumia);
        PrintSubtitleWithSpeed("いきなり人を攻撃しておいて、なにをごちゃごちゃ話しているのだ！もう許さないのだ！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.67f));

        // The extra half-second pause after the last line delays FadeOut, leaving the final line
        // on screen a little longer.
        yield return StartCoroutine(Wait(0.5f));

        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0000_01");
        Clean ();
    }
}
