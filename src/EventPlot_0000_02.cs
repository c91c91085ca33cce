/*
 * Plays a follow-up dialogue coroutine with the same three casts and entry layout as the first
 * scene. It fades in, slides the casts in, opens the window, alternates speakers line by line,
 * then pauses, fades out and calls Clean. Cast moves and subtitle prints return at once, and only
 * the yielded StartCoroutine steps hold the script until they finish. No save data or game values
 * are changed here.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0000_02 : EventPlot {

    public EventPlot_0000_02()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0000_02");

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
        // Waits out the 1.0f tween started on all three casts, so the window opens after they
        // arrive.
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(rumia);
        // Every print here uses the same speed argument, 0.8f / 12.0f, about 0.0667. Only the
        // WaitSubtitle arguments vary per line, from 0.33f up to 4.67f.
        PrintSubtitleWithSpeed("ぐわー。\nやられたのだ…。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.87f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("やったぜ！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.33f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("とまあ、これがご想像通りの結果ね。\nでも、浮かれてばかりもいられないわよ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.47f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("どういうことだ？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.53f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("さっきも言ったけど、これは陣取りゲーム。\nあの柱を壊さない限り、いくら敵を倒しても意味が無いのよ？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.27f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("そういやそんな事言ってたな。\nじゃあ倒し損なのか？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.67f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("そうでもないけどね。\n倒した敵は、一定時間経つと復活するんだけど、それまでの間はなにもできないわ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.27f));

        // MoveToTop runs before each of Reimu's three consecutive lines, even though she is
        // already on top after the first of them.
        MoveToTop(reimu);
        PrintSubtitleWithSpeed("つまり、それだけ柱を壊しやすいってことよ。\nもちろん、場合によるけどね。基本的には敵を倒しながら、柱を狙っていくことになるんじゃないかしら。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(4.67f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("逆に言えば、わたしたちだっていくら倒されても柱さえ守れればOKだし、生き残ってても柱を守れなければ意味はないのよ。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(3.73f));

        MoveToTop(marisa);
        PrintSubtitleWithSpeed("ふうむ…いろいろ考えることがあるんだなあ…。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.47f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("ま、やってればそのうち慣れるわよ。きっとね。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.47f));

        yield return StartCoroutine(Wait(0.5f));
        
        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0000_02");
        // Clean runs only after FadeOut has completed.
        Clean ();
    }
}
