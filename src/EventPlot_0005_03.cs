/*
 * Plays a two-line scene between Marisa and Frandre and then gives Marisa an AttackBonus buff.
 * Both casts enter at once, and a one-second Wait covers their slide before the window opens. The
 * buff is announced first and applied only after that message's wait.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_03 : EventPlot
{
    public EventPlot_0005_03()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_03");
        yield return StartCoroutine(FadeIn());



        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast frandre = CreateCast(CharType.Frandre);


        marisa.SetPosition(EventCast.Alignment.Outside_Left);

        frandre.SetPosition(EventCast.Alignment.Outside_Right);


        marisa.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        frandre.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(marisa);
        PrintSubtitleWithSpeed("ここは私に任せな！", SPEED_NORMAL);



        // The nine-character line gets 0.6, which is 9 / 15.
        yield return StartCoroutine(WaitSubtitle(0.6f));


        MoveToTop(frandre);
        PrintSubtitleWithSpeed("あー、そういうことするんだ。\n"
                       + "うふふふ…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.4f));




        SystemMessage("霧雨魔理沙の攻撃力が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        // Both AttackBonus values are 50 here. Remilia's attack buff uses 20 and 125, and Meirin's
        // uses 30 and 125.
        this.AddBuff(CharType.Marisa, BuffEffect.Type.AttackBonus, 50f, 50f);



        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_03");
        Clean();
    }

}
