/*
 * Plays a five-line scene with Reimu and Remilia on the left and Frandre on the right. Afterwards
 * it unlocks scenario index 6 in the save data, but only if that scenario is still locked. All
 * three casts slide in together and share one one-second Wait. The unlock shows its message, waits
 * on WaitSubtitle with no argument, and only then writes the save. On a replay where the scenario
 * is already unlocked, the scene goes straight from the last line to the fade-out.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_06 : EventPlot
{
    public EventPlot_0005_06()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_06");
        yield return StartCoroutine(FadeIn());



        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast remilia = CreateCast(CharType.Remilia);
        EventCast frandre = CreateCast(CharType.Frandre);


        reimu.SetPosition(EventCast.Alignment.Outside_Left);

        // Reimu and Remilia both start at Outside_Left but end at different spots, Mid_Left and
        // Left, so they do not overlap once they are in.
        remilia.SetPosition(EventCast.Alignment.Outside_Left);

        frandre.SetPosition(EventCast.Alignment.Outside_Right);


        reimu.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        remilia.MoveTo(EventCast.Alignment.Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        frandre.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(frandre);
        PrintSubtitleWithSpeed("あー、楽しい！\n"
                       + "やっぱりみんなと遊ぶのは楽しいわね、うふふふ…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.13f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("さ、もう気がすんだでしょ？\n"
                       + "そろそろ帰らせてもらうわよ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.87f));


        MoveToTop(frandre);
        PrintSubtitleWithSpeed("何言ってるの？\n"
                       + "まだまだ全然遊び足りないわ。"
                       + "今度はパワー全開で行かせてもらうわね。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.73f));


        MoveToTop(reimu);
        // The eight-character line gets 0.6, which is about 8 / 15.
        PrintSubtitleWithSpeed("ちょ、ちょっと…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.6f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("だから言ったでしょう？\n"
                       + "気が済むまで付き合うしかない、って。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2f));




        // Index 6 is announced as Chapter1-7, the same one-lower pairing that index 5 and
        // Chapter1-6 use in the 0004_06 scene.
        if (SaveData.IsScenarioUnlocked(0, 6) == false)
        {

            SystemMessage("Chapter1-7がアンロックされました。");

            // WaitSubtitle is called with no argument here, while the buff announcements in the
            // other scenes pass 0.
            yield return StartCoroutine(WaitSubtitle());

            SaveData.UnlockScenario(0, 6);
        }




        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_06");
        Clean();
    }

}
