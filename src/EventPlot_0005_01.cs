/*
 * Plays a three-line exchange between Sakuya and Frandre, then announces and applies a
 * DefenseBonus buff to Sakuya. The two casts enter from opposite sides at the same time, and the
 * dialogue alternates between them. The buff message is shown before AddBuff is called. The scene
 * closes with a half-second wait, FadeOut and Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_01 : EventPlot
{
    public EventPlot_0005_01()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_01");
        yield return StartCoroutine(FadeIn());



        EventCast sakuya = CreateCast(CharType.Sakuya);
        EventCast frandre = CreateCast(CharType.Frandre);


        sakuya.SetPosition(EventCast.Alignment.Outside_Left);

        frandre.SetPosition(EventCast.Alignment.Outside_Right);


        sakuya.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        frandre.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("妹様、余りご無茶をなさらないでくださいませ。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.47f));


        MoveToTop(frandre);
        PrintSubtitleWithSpeed("あら、咲夜。\n"
                       + "あなたも私と遊んでくれるの？"
                       + "うふふふ…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.8f));


        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("妹様…。", SPEED_NORMAL);



        // The four-character line gets 0.27, which is about 4 / 15.
        yield return StartCoroutine(WaitSubtitle(0.27f));




        SystemMessage("十六夜咲夜の防御力が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        // The buff is applied after the announcement's wait. The message names only defense, so a
        // change of BuffEffect.Type needs the text changed too.
        this.AddBuff(CharType.Sakuya, BuffEffect.Type.DefenseBonus, 50f, 50.0f);



        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_01");
        Clean();
    }

}
