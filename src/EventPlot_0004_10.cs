/*
 * Plays a longer dialogue scene with five characters who all start offstage. Only Reimu and Marisa
 * walk in at first, and the other three are swapped in and out as the talk goes on. Each entrance
 * or exit is a set of unyielded MoveTo calls followed by a one-second Wait, and only then is the
 * next line printed. Sakuya comes in and is later sent back out as Remilia takes her spot. After
 * Remilia's last line, Remilia leaves, and Sakuya returns with Patchouli beside her. The scene
 * changes no save data and applies no buff before it fades out.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0004_10 : EventPlot
{
    public EventPlot_0004_10()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_10");
        yield return StartCoroutine(FadeIn());



        // Remilia, Sakuya and Patchouli are created now, even though they appear later, so each
        // later scene change needs only a MoveTo.
        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast remilia = CreateCast(CharType.Remilia);
        EventCast sakuya = CreateCast(CharType.Sakuya);
        EventCast patchouli = CreateCast(CharType.Patchouli);


        reimu.SetPosition(EventCast.Alignment.Outside_Left);

        marisa.SetPosition(EventCast.Alignment.Outside_Left);

        remilia.SetPosition(EventCast.Alignment.Outside_Right);

        sakuya.SetPosition(EventCast.Alignment.Outside_Right);

        patchouli.SetPosition(EventCast.Alignment.Outside_Right);


        // Only Reimu and Marisa move in; the other three stay at their Outside positions.
        reimu.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        marisa.MoveTo(EventCast.Alignment.Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("さてさて…吸血鬼はどこかしらね。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.07f));


        MoveToTop(marisa);
        PrintSubtitleWithSpeed("パチュリーも、案内してくれりゃいいのにな。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.4f));


        // Sakuya takes Mid_Right, which Remilia needs later, so Sakuya is moved back out before
        // Remilia enters.
        sakuya.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        yield return StartCoroutine(Wait(1.0f));








        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("まったくあんた達は毎度毎度…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.0f));


        MoveToTop(marisa);
        PrintSubtitleWithSpeed("お邪魔してるぜ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.53f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("パチュリーから話は聞いた？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.87f));


        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("ええ。\n"
                       + "本当ならとっととお引取り願うところだけどね。"
                       + "お嬢様が会われるそうよ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.53f));


        // MoveToTop is called again for Sakuya even though she spoke the line before. Every line
        // here pairs one MoveToTop with one PrintSubtitleWithSpeed.
        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("…さ、いらっしゃったわ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.8f));


        // Sakuya's exit and Remilia's entrance start together and share the one-second Wait below,
        // so the swap reads as one change.
        sakuya.MoveTo(EventCast.Alignment.Outside_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        remilia.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        yield return StartCoroutine(Wait(1.0f));








        MoveToTop(remilia);
        PrintSubtitleWithSpeed("ようこそ我が紅魔館へ。\n歓迎するわ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.2f));


        MoveToTop(marisa);
        PrintSubtitleWithSpeed("いよう。", SPEED_NORMAL);



        // The four-character line above gets 0.27, which is about 4 / 15, and each wait here is
        // scaled to its line in the same way.
        yield return StartCoroutine(WaitSubtitle(0.27f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("もう話は聞いてるんでしょう？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.93f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("そうね。"
                       + "私の退屈を紛らわせてくれるって聞いたわ。\n"
                       + "そういうことなら"
                       + "協力してあげてもよくってよ。", SPEED_NORMAL);



        // The longest lines get the longest waits, such as 3.13 here and 3.2 below.
        yield return StartCoroutine(WaitSubtitle(3.13f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("話が早くて助かるわ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.67f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("もちろん負けるつもりはないわよ。\n"
                       + "本気で相手してあげるから、"
                       + "そっちも命がけでかかってらっしゃい。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(3.2f));


        MoveToTop(marisa);
        PrintSubtitleWithSpeed("遊びは本気でやらなきゃ面白くないからな！", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.33f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("咲夜、パチェ。準備はいいかしら？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.07f));


        // Remilia leaves as Sakuya returns to Mid_Right and Patchouli comes in to Right for the
        // two closing lines.
        remilia.MoveTo(EventCast.Alignment.Outside_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        sakuya.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        patchouli.MoveTo(EventCast.Alignment.Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        yield return StartCoroutine(Wait(1.0f));








        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("かしこまりました、お嬢様。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.87f));


        MoveToTop(patchouli);
        PrintSubtitleWithSpeed("今度は負けないわよ？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.67f));



        // The last subtitle wait is followed by the same half-second pause before the fade that
        // every scene here uses.
        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0004_10");
        Clean();
    }

}
