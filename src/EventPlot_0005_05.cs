/*
 * Plays a three-line scene between Meirin and Sakuya and then gives Meirin an AttackBonus buff.
 * Sakuya starts at Outside_Right and Meirin at Outside_Left, the reverse of the order they are
 * created in. Each slides to the middle spot on her own side. Meirin speaks first and last, and
 * the buff message is shown before AddBuff is called.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_05 : EventPlot
{
    public EventPlot_0005_05()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_05");
        yield return StartCoroutine(FadeIn());



        EventCast sakuya = CreateCast(CharType.Sakuya);
        EventCast meirin = CreateCast(CharType.Meirin);


        sakuya.SetPosition(EventCast.Alignment.Outside_Right);

        meirin.SetPosition(EventCast.Alignment.Outside_Left);


        sakuya.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        meirin.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(meirin);
        PrintSubtitleWithSpeed("咲夜さん…いったいどうすればいいのでしょう…？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.53f));


        MoveToTop(sakuya);
        PrintSubtitleWithSpeed("はぁ…こうなったら、"
                       + "なんとかお二人を止めるしか無いでしょう。", SPEED_NORMAL);



        // The 30-character line above gets 2, which is 30 / 15.
        yield return StartCoroutine(WaitSubtitle(2f));


        MoveToTop(meirin);
        PrintSubtitleWithSpeed("さっきまでのんびり門番してたはずなのに、"
                       + "なぜこんなことに…。\n"
                       + "でも…やるしかないか…！", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.87f));




        SystemMessage("紅美鈴の攻撃力が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        // Meirin's buff uses 30 and 125, while Remilia's attack buff in the 0005_04 scene uses 20
        // and 125.
        this.AddBuff(CharType.Meirin, BuffEffect.Type.AttackBonus, 30f, 125f);




        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_05");
        Clean();
    }

}
