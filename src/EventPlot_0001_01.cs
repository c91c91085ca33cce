/*
 * Plays a short after-battle dialogue coroutine with the same four casts and layout as the
 * pre-battle scene, then fades out and calls Clean. It is the only scene here with no closing Wait
 * before FadeOut, so FadeOut starts as soon as the last subtitle wait ends.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0001_01 : EventPlot {

    public EventPlot_0001_01()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0001_01");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast cirno = CreateCast(CharType.Cirno);
        EventCast daiyousei = CreateCast(CharType.Daiyousei);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        marisa.SetPosition(EventCast.Alignment.Outside_Left);
        cirno.SetPosition(EventCast.Alignment.Outside_Right);
        daiyousei.SetPosition(EventCast.Alignment.Outside_Right);

        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        marisa.MoveTo(EventCast.Alignment.Left, 1.0f, iTween.EaseType.easeOutBack);
        cirno.MoveTo(EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack);
        daiyousei.MoveTo(EventCast.Alignment.Right, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(cirno);
        // This is the shortest pairing in the file: 0.5f for both the print and the wait, against
        // 1f for the other lines.
        PrintSubtitle("わー。", 0.5f);
        yield return StartCoroutine(WaitSubtitle(0.5f));

        MoveToTop(daiyousei);
        PrintSubtitle("だ、だから言ったのに…。", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(marisa);
        PrintSubtitle("さすが私だぜ！完璧だな！", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(reimu);
        PrintSubtitle("お見事。\nそんな感じでどんどん行くわよ。", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0001_01");
        // Clean is the last call and runs only after FadeOut completes.
        Clean ();
    }
}
