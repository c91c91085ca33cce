/*
 * Plays an opening dialogue coroutine in which the casts enter one at a time while lines are
 * already showing, rather than all moving in before the window opens. Both casts are placed off
 * screen, the window opens first, and a narration line runs with no speaker raised. Each entrance
 * or exit is started just before or after a line. The scene ends with a pause, FadeOut and Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0000_10 : EventPlot {

    public EventPlot_0000_10()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0000_10");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast yukari = CreateCast(CharType.Yukari);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        yukari.SetPosition(EventCast.Alignment.Outside_Right);

        // The window opens while both casts are still at their Outside positions, so the narration
        // line below appears over an empty stage.
        yield return StartCoroutine(AutoOpenWindow(0.5f));

        PrintSubtitleWithSpeed("ある日の博麗神社…", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.6f));

        // This MoveTo is not waited on, so Reimu's one-second slide and her subtitle run at the
        // same time.
        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        MoveToTop(reimu);
        PrintSubtitleWithSpeed("あ、来たきた。遅いわよ、紫。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.93f));

        yukari.MoveTo(EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack);
        MoveToTop(yukari);
        PrintSubtitleWithSpeed("これでも急いだほうよ。\nいきなり呼び出したりして、どういう風の吹き回しかしら？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.6f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("どうもこうもないわ。\n最近の妖怪連中、緊張感なさすぎだと思わない？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.2f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("やる気が感じられないのよ、やる気が！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.2f));

        MoveToTop(yukari);
        PrintSubtitleWithSpeed("まあねえ…それじゃ、ちょっと趣向を変えたバトル…っていうのはどう？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(2.2f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("へえ、何か新しいルールがあるのかしら？", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.27f));

        // Yukari moves from Mid_Right to Center, and the 1.0f Wait lets the move finish before her
        // next line is printed.
        yukari.MoveTo(EventCast.Alignment.Center, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        MoveToTop(yukari);
        PrintSubtitleWithSpeed("………。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(0.27f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("なるほど…。\nなかなか面白そうね…！", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.2f));

        MoveToTop(yukari);
        PrintSubtitleWithSpeed("気に入ってもらえて何よりよ。\nそれじゃ私は一旦戻るわね。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.87f));

        // Her exit takes 2.0f, twice the entry time. The Wait below uses the same 2.0f, so Reimu's
        // last line starts after Yukari has left.
        yukari.MoveTo(EventCast.Alignment.Outside_Right, 2.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(2.0f));

        MoveToTop(reimu);
        PrintSubtitleWithSpeed("楽しくなりそうね…。\nそれじゃ早速魔理沙を呼んで…と。", 0.8f / 12.0f);
        yield return StartCoroutine(WaitSubtitle(1.8f));

        yield return StartCoroutine(Wait(0.5f));
        
        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0000_10");
        Clean ();
    }
}
