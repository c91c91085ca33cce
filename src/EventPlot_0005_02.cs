/*
 * Plays a five-line scene between Rumia and Cirno and then gives each of them a SpeedBonus buff.
 * Cirno speaks two lines in a row, and each gets its own MoveToTop, print and wait. The two buffs
 * are handled one after the other. Each is a message, then a zero-length WaitSubtitle, then
 * AddBuff, so every announcement comes before the buff it describes.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_02 : EventPlot
{
    public EventPlot_0005_02()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_02");
        yield return StartCoroutine(FadeIn());



        EventCast rumia = CreateCast(CharType.Rumia);
        EventCast cirno = CreateCast(CharType.Cirno);


        rumia.SetPosition(EventCast.Alignment.Outside_Left);

        cirno.SetPosition(EventCast.Alignment.Outside_Right);


        rumia.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        cirno.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(rumia);
        PrintSubtitleWithSpeed("なんだかとっても怖いんだけど。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.0f));


        MoveToTop(cirno);
        PrintSubtitleWithSpeed("な、なに言ってるのよ！\n"
                       + "あたいにかかれば吸血鬼姉妹なんて…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.0f));


        MoveToTop(rumia);
        PrintSubtitleWithSpeed("ほら、後ろ！", SPEED_NORMAL);



        // The six-character line above gets 0.4, which is 6 / 15.
        yield return StartCoroutine(WaitSubtitle(0.4f));


        MoveToTop(cirno);
        PrintSubtitleWithSpeed("わ、わーー！", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.4f));


        // Cirno spoke the line before, but MoveToTop is still called, so each line keeps its own
        // speaker setup.
        MoveToTop(cirno);
        PrintSubtitleWithSpeed("お、おどかさないでよ！", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.73f));




        SystemMessage("ルーミアの速度が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        // SpeedBonus is passed 2.0 and 50 here. The attack and defense buffs in the other scenes
        // pass first values of 20, 30 or 50, and the same pair is used for both characters in this
        // scene.
        this.AddBuff(CharType.Rumia, BuffEffect.Type.SpeedBonus, 2.0f, 50f);



        SystemMessage("チルノの速度が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        this.AddBuff(CharType.Cirno, BuffEffect.Type.SpeedBonus, 2.0f, 50f);




        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_02");
        Clean();
    }

}
