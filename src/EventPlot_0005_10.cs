/*
 * Plays a five-line scene with the same three casts and starting layout as 0005_06. Reimu and
 * Remilia enter from the left, and Frandre enters from the right. Reimu opens and closes the
 * exchange. Nothing is unlocked and no buff is applied; after the last line the scene only waits
 * half a second, fades out and calls Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_10 : EventPlot
{
    public EventPlot_0005_10()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_10");
        yield return StartCoroutine(FadeIn());



        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast remilia = CreateCast(CharType.Remilia);
        EventCast frandre = CreateCast(CharType.Frandre);


        reimu.SetPosition(EventCast.Alignment.Outside_Left);

        remilia.SetPosition(EventCast.Alignment.Outside_Left);

        frandre.SetPosition(EventCast.Alignment.Outside_Right);


        reimu.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        // Remilia ends at Left, behind Reimu's Mid_Left, even though both start at Outside_Left.
        remilia.MoveTo(EventCast.Alignment.Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        frandre.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("ちょっと、どうすんのよ、レミリア。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.13f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("私のせいじゃないわよ。\n"
                       + "それに、こうなったらもうダメね。"
                       + "フランの気が済むまで付き合ってやらないと。", SPEED_NORMAL);



        // The longest line gets 3.27, which is about 49 / 15 for its 49 characters, newline
        // included.
        yield return StartCoroutine(WaitSubtitle(3.27f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("冗談じゃないわよ。"
                       + "あんたの妹、おっかなすぎるじゃない。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.8f));


        MoveToTop(frandre);
        // The newline is counted in the wait, as in the other scenes.
        PrintSubtitleWithSpeed("何をヒソヒソ話してるの？\n"
                       + "さあ、早く始めましょうよ、"
                       + "お姉さまも一緒に…。くすくすくす…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.93f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("まったく、とんだヤブヘビだわ…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.07f));



        // The half-second pause comes after the last subtitle wait, so the final line stays on
        // screen a little before the fade starts.
        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_10");
        Clean();
    }

}
