/*
 * Plays a short two-character exchange and then adds power through AddSpecaPower. Reimu and
 * Remilia slide in together and speak three lines. Then a system message announces a rise of 3
 * before the call that applies it. The scene ends with the usual short wait, fade-out and Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_00 : EventPlot
{
    public EventPlot_0005_00()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_00");
        yield return StartCoroutine(FadeIn());



        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast remilia = CreateCast(CharType.Remilia);


        reimu.SetPosition(EventCast.Alignment.Outside_Left);

        remilia.SetPosition(EventCast.Alignment.Outside_Right);


        reimu.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        remilia.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("まったく…ほんと、どうすんのよ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.07f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("そりゃ、いくら地下室にいるからって、"
                       + "屋敷の中であんな大騒ぎしてたら、"
                       + "気が付かないほうがおかしいわよ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(3.33f));


        MoveToTop(reimu);
        // This 21-character line gets 1.47, which is 21 / 15.
        PrintSubtitleWithSpeed("仕方ない、最終調整と思ってがんばりますか…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.47f));



        // The message text states the amount 3, which matches the +3.0f passed below, so the two
        // must be changed together.
        SystemMessage("味方のパワーゲージが3上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        // The power is added only after the message's wait returns, so the player sees the
        // announcement first.
        AddSpecaPower(0, +3.0f);



        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_00");
        Clean();
    }

}
