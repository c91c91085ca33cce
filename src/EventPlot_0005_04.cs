/*
 * Plays a four-line scene between Remilia and Frandre and then raises two of Remilia's stats,
 * attack and defense. Frandre opens the dialogue, even though Remilia entered first on the left.
 * Each buff is its own message, zero-length wait and AddBuff call, in that order. The scene then
 * waits half a second, fades out and calls Clean.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0005_04 : EventPlot
{
    public EventPlot_0005_04()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0005_04");
        yield return StartCoroutine(FadeIn());



        EventCast remilia = CreateCast(CharType.Remilia);
        EventCast frandre = CreateCast(CharType.Frandre);


        remilia.SetPosition(EventCast.Alignment.Outside_Left);

        frandre.SetPosition(EventCast.Alignment.Outside_Right);


        remilia.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        frandre.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);








        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(frandre);
        PrintSubtitleWithSpeed("あら、どうなさったの？お姉さま。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.07f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("霊夢にああ言った手前、"
                       + "あなたは私がなんとかしないといけないでしょう？", SPEED_NORMAL);



        // The 34-character line above gets 2.27, which is 34 / 15.
        yield return StartCoroutine(WaitSubtitle(2.27f));


        MoveToTop(frandre);
        PrintSubtitleWithSpeed("お姉さまにそれが出来て？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.8f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("あなた自身で確かめて御覧なさい。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(1.07f));




        SystemMessage("レミリアの攻撃力が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        // Attack and defense are raised by two separate AddBuff calls that pass the same values,
        // 20 and 125.
        this.AddBuff(CharType.Remilia, BuffEffect.Type.AttackBonus, 20f, 125f);



        // The defense message is shown only after the attack buff has been applied, so the two
        // announcements come one at a time.
        SystemMessage("レミリアの防御力が上昇した！");

        yield return StartCoroutine(WaitSubtitle(0)); //0秒待機させる


        this.AddBuff(CharType.Remilia, BuffEffect.Type.DefenseBonus, 20f, 125f);



        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0005_04");
        Clean();
    }

}
