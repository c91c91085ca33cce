/*
 * Plays the closing dialogue of the first battle as a coroutine and then grants three unlocks in
 * save data: two characters and the next scenario. Each unlock has its own check, message, wait
 * and write, so the three run independently in a fixed order. All of them happen after the
 * dialogue pause and before FadeOut, over the still-visible scene.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0001_02 : EventPlot {

    public EventPlot_0001_02()
    {
    }

    protected override System.Collections.IEnumerator PlaySub()
    {
        print("begin EventPlot_0001_02");

        yield return StartCoroutine(FadeIn());

        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast cirno = CreateCast(CharType.Cirno);
        EventCast daiyousei = CreateCast(CharType.Daiyousei);

        reimu.SetPosition(EventCast.Alignment.Outside_Left);
        marisa.SetPosition(EventCast.Alignment.Outside_Left);
        cirno.SetPosition(EventCast.Alignment.Outside_Right);
        daiyousei.SetPosition(EventCast.Alignment.Outside_Right);

        reimu.MoveTo(EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack);
        marisa.MoveTo(EventCast.Alignment.Left, 1.0f, iTween.EaseType.easeOutBack);
        cirno.MoveTo(EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack);
        daiyousei.MoveTo(EventCast.Alignment.Right, 1.0f, iTween.EaseType.easeOutBack);
        yield return StartCoroutine(Wait(1.0f));

        yield return StartCoroutine(AutoOpenWindow(0.5f));

        MoveToTop(marisa);
        PrintSubtitle("よし、私たちの勝ちだぜ！", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(cirno);
        PrintSubtitle("最強のあたいが負けるなんて…。", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(daiyousei);
        PrintSubtitle("チルノちゃん…勝ったことあったっけ…？", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(marisa);
        PrintSubtitle("さて、これからどうする？", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(reimu);
        // This line and Reimu's later invitation use 2f for both print and wait, double the 1f
        // used by the shorter lines.
        PrintSubtitle("そうね…。\nせっかくだから、吸血鬼のところにでも行こうかしら。あそこの連中にも付き合ってもらいましょう。", 2f);
        yield return StartCoroutine(WaitSubtitle(2f));

        MoveToTop(marisa);
        PrintSubtitle("なるほど、まずは手近なところからだな。\n早速行こうぜ！", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(reimu);
        PrintSubtitle("あなた達も一緒に来る？\n面白いことがあるかもしれないわよ。", 2f);
        yield return StartCoroutine(WaitSubtitle(2f));

        MoveToTop(cirno);
        PrintSubtitle("面白いこと！？\nいくいく！\n大ちゃんもいこう！", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        MoveToTop(daiyousei);
        PrintSubtitle("（だめだ…逆らう余地がない…）", 1f);
        yield return StartCoroutine(WaitSubtitle(1f));

        // This pause separates the last spoken line from the unlock messages that follow.
        yield return StartCoroutine(Wait(0.5f));

        // チルノ&大妖精の新規アンロック。
        if (!SaveData.IsCharUnlocked(CharType.Cirno, 0))
        {
            SystemMessage("チルノが使用可能になりました。");
            yield return StartCoroutine(WaitSubtitle(0.0f));
            // The unlock is written after the message wait, so if the coroutine stops while the
            // message is up, nothing is saved for Cirno.
            SaveData.UnlockChar(CharType.Cirno, 0);
        }
        // This check is separate from Cirno's. A save with Cirno unlocked and Daiyousei locked
        // shows only this message and writes only this unlock.
        if (!SaveData.IsCharUnlocked(CharType.Daiyousei, 0))
        {
            SystemMessage("大妖精が使用可能になりました。");
            yield return StartCoroutine(WaitSubtitle(0.0f));
            SaveData.UnlockChar(CharType.Daiyousei, 0);
        }
        // Scenario index (0, 2) goes with the Chapter1-3 message, one step past the (0, 1) and
        // Chapter1-2 pair unlocked at the end of the earlier chapter scene.
        if (!SaveData.IsScenarioUnlocked(0, 2))
        {
            SystemMessage("Chapter1-3がアンロックされました。");
            yield return StartCoroutine(WaitSubtitle(0.0f));
            SaveData.UnlockScenario(0, 2);
        }

        yield return StartCoroutine(FadeOut());

        print("end EventPlot_0001_02");
        Clean ();
    }
}
