/*
 * Plays a four-cast pre-battle dialogue coroutine and then adds 12 at index 0 through
 * AddSpecaPower. Unlike the 0000 scenes, it calls PrintSubtitle with a plain number instead of a
 * speed, and each WaitSubtitle gets the same number as the print before it. The AddSpecaPower call
 * is not guarded by save data, so it runs on every pass that reaches it.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0001_00 : EventPlot {

    public EventPlot_0001_00()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0001_00");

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
        // All four MoveTo calls start in the same frame, and the 1.0f Wait covers their shared
        // duration.
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(cirno);
        // The print and the wait below both take 2f; every line in this file pairs equal values in
        // this way.
        PrintSubtitle("あんたたち、話が長いわよ！\nいいからとっととかかってきなさい！", 2f);
        yield return StartCoroutine(WaitSubtitle(2f));

        MoveToTop(daiyousei);
        PrintSubtitle("チ、チルノちゃん…やめようよ…。\n勝てっこないって…。", 2.0f);
        yield return StartCoroutine(WaitSubtitle(2f));

        MoveToTop(cirno);
        PrintSubtitle("あたいに任しておけば大丈夫だって、大ちゃん！\nほら、いくわよ！", 2f);
        yield return StartCoroutine(WaitSubtitle(2f));

        MoveToTop(marisa);
        PrintSubtitle("やれやれ、相変わらずだぜ。", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(reimu);
        PrintSubtitle("それじゃ行きましょうか。\nスペルカードは私の「夢想封印」でも魔理沙の「マスタースパーク」でも自由に使ってオッケーよ。", 3f);
        yield return StartCoroutine(WaitSubtitle(3f));

        MoveToTop(reimu);
        PrintSubtitle("まあ、せっかくだから練習もかねて「マスタースパーク」をチルノたちに当ててみるといいわ。", 2f);
        yield return StartCoroutine(WaitSubtitle(2f));

        MoveToTop(marisa);
        PrintSubtitle("よし、行くぜ！", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        // The message text names a rise of 12, matching the 12.0f passed to AddSpecaPower below,
        // so changing one means changing the other.
        SystemMessage("パワーゲージが12上昇した！");
        yield return StartCoroutine(WaitSubtitle(0f));
        AddSpecaPower(0, 12.0f);

        yield return StartCoroutine(Wait(0.5f));
        
        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0001_00");
        Clean ();
    }
}
