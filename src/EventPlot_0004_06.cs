/*
 * Plays a scripted dialogue scene as a coroutine. Five characters are created offstage, and four
 * of them slide in together before a text window opens. Lines then alternate between speakers,
 * with a wait after each one, and Frandre enters after the fourth line. Once the dialogue ends,
 * four characters and one scenario are written to the save data. Each unlock happens only if it
 * has not been made before, and its message is shown first. The scene then fades out and calls
 * Clean as its last step, so any new step must go before that call.
 */
using UnityEngine;
using System.Collections;

public class EventPlot_0004_06 : EventPlot
{
    public EventPlot_0004_06()
    {
    }

    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_06");
        // Every step is yielded through StartCoroutine, so PlaySub does not go on until the
        // fade-in coroutine has finished.
        yield return StartCoroutine(FadeIn());



        // Frandre is created here with the others, but she stays at Outside_Right until her own
        // MoveTo further down.
        EventCast reimu = CreateCast(CharType.Reimu);
        EventCast marisa = CreateCast(CharType.Marisa);
        EventCast remilia = CreateCast(CharType.Remilia);
        EventCast sakuya = CreateCast(CharType.Sakuya);
        EventCast frandre = CreateCast(CharType.Frandre);


        reimu.SetPosition(EventCast.Alignment.Outside_Left);

        marisa.SetPosition(EventCast.Alignment.Outside_Left);

        remilia.SetPosition(EventCast.Alignment.Outside_Right);

        sakuya.SetPosition(EventCast.Alignment.Outside_Right);

        frandre.SetPosition(EventCast.Alignment.Outside_Right);


        // These four MoveTo calls are not yielded, so the slides run together. The Wait(1.0f)
        // below matches their 1.0 duration, which lets them finish before the window opens.
        reimu.MoveTo(EventCast.Alignment.Mid_Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        marisa.MoveTo(EventCast.Alignment.Left, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        remilia.MoveTo(EventCast.Alignment.Mid_Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);

        sakuya.MoveTo(EventCast.Alignment.Right, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        yield return StartCoroutine(Wait(1.0f));








        yield return StartCoroutine(AutoOpenWindow(0.5f));


        MoveToTop(reimu);
        // Every line uses the same print speed, SPEED_NORMAL: 1/15 of a second per character.
        PrintSubtitleWithSpeed("とまあこんな感じね。\nご感想は？", SPEED_NORMAL);



        // The wait values follow line length at about 1/15 second per character, with the newline
        // counted. The 16-character line above gets 1.07, which is 16 / 15, so recompute the value
        // when a line's text changes.
        yield return StartCoroutine(WaitSubtitle(1.07f));


        MoveToTop(remilia);
        PrintSubtitleWithSpeed("1回だけじゃなんともね…。\nでも、ちょっとは面白くなりそうね。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(2.03f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("でしょ？", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.27f));


        MoveToTop(reimu);
        PrintSubtitleWithSpeed("じゃ、だいたいデータは取れたし、"
                       + "そろそろ失礼しようかしら。", SPEED_NORMAL);


        // The 29-character line above gets 1.93, which is 29 / 15.
        yield return StartCoroutine(WaitSubtitle(1.93f));


        // Frandre slides in alone to Center, and her one-second Wait again matches the move's
        // duration.
        frandre.MoveTo(EventCast.Alignment.Center, duration: 1.0f, ease: iTween.EaseType.easeOutBack);


        yield return StartCoroutine(Wait(1.0f));








        MoveToTop(frandre);
        PrintSubtitleWithSpeed("ちょっと待ってよ。\n"
                       + "せっかく来たんだから、"
                       + "私とも遊んでいってよ。", SPEED_NORMAL);


        yield return StartCoroutine(WaitSubtitle(2.13f));


        MoveToTop(marisa);
        PrintSubtitleWithSpeed("ま、こうなるよな…。", SPEED_NORMAL);



        yield return StartCoroutine(WaitSubtitle(0.67f));




        // Each unlock block checks first, so a replay shows no message for something already
        // unlocked. The save is written only after the message's WaitSubtitle returns.
        if (SaveData.IsCharUnlocked(CharType.Remilia, 0) == false)
        {

            SystemMessage("レミリアが使用可能になりました。");

            yield return StartCoroutine(WaitSubtitle());

            SaveData.UnlockChar(CharType.Remilia, 0);
        }

        if (SaveData.IsCharUnlocked(CharType.Sakuya, 0) == false)
        {

            SystemMessage("十六夜咲夜が使用可能になりました。");

            yield return StartCoroutine(WaitSubtitle());

            SaveData.UnlockChar(CharType.Sakuya, 0);
        }

        if (SaveData.IsCharUnlocked(CharType.Patchouli, 0) == false)
        {

            SystemMessage("パチュリーが使用可能になりました。");

            yield return StartCoroutine(WaitSubtitle());

            SaveData.UnlockChar(CharType.Patchouli, 0);
        }

        if (SaveData.IsCharUnlocked(CharType.Koakuma, 0) == false)
        {

            SystemMessage("小悪魔が使用可能になりました。");

            yield return StartCoroutine(WaitSubtitle());

            SaveData.UnlockChar(CharType.Koakuma, 0);
        }





        // Scenario index 5 is announced as Chapter1-6, so the index is one lower than the chapter
        // number shown.
        if (SaveData.IsScenarioUnlocked(0, 5) == false)
        {

            SystemMessage("Chapter1-6がアンロックされました。");

            yield return StartCoroutine(WaitSubtitle());

            SaveData.UnlockScenario(0, 5);
        }




        yield return StartCoroutine(Wait(0.5f));
        yield return StartCoroutine(FadeOut());
        print("end EventPlot_0004_06");
        Clean();
    }

}
