/*
 * Six scripted cutscenes derive from EventPlot, and each overrides the PlaySub coroutine to run
 * one fixed sequence. It fades in, creates EventCast actors, places them at the off-screen edge
 * slots and tweens them into place, then opens the message window. Every spoken line then repeats
 * the same three steps: MoveToTop, PrintSubtitleWithSpeed and an awaited WaitSubtitle. Steps that
 * must finish before the next are yielded through StartCoroutine, but MoveTo calls are not, so
 * several casts slide at once and a following Wait covers the tween. Three events end with a
 * SystemMessage and then an AddBuff, and one writes a scenario unlock to SaveData only on its
 * first play.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// パーティ交換イベント
/// 霧雨魔理沙と小悪魔の会話
/// </summary>
public class EventPlot_0003_01 : EventPlot
{
    /// <summary>
    /// Runs as a coroutine driven by the EventPlot base. Each yield return StartCoroutine below
    /// suspends here until that step's coroutine completes, so the order of statements is the order
    /// things happen on screen.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        // Together with the end print just before Clean, these log lines bracket the whole event
        // in the console.
        print("begin EventPlot_0003_01");

        // The fade is awaited in full before any cast is created or moved.
        yield return StartCoroutine( FadeIn() );
        EventCast marisa = CreateCast( CharType.Marisa );
        EventCast koakuma = CreateCast( CharType.Koakuma );
        // Both casts start at opposite outside slots, and the MoveTo calls below carry them inward
        // to the two middle slots.
        marisa.SetPosition( EventCast.Alignment.Outside_Left  );
        koakuma.SetPosition( EventCast.Alignment.Outside_Right  );
        // MoveTo is not yielded, so both tweens start in the same frame and run together; neither
        // call blocks the script.
        marisa.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        koakuma.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );

        // This wait uses the same 1.0 as the MoveTo duration, so the window opens only after both
        // entrances end. If you change one value without the other, text can appear while the
        // casts are still moving.
        yield return StartCoroutine( Wait( 1.0f ) );

        // The window is opened once here and used by every subtitle and the system message below;
        // nothing in this method closes it before FadeOut.
        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        // パーティを組んで、おしゃべりするシーン
        // 「しっかし、お前のとこの上司も物好きだよなあ」
        MoveToTop( marisa );
        // Each line is given its own WaitSubtitle value, and longer text gets a larger one here:
        // 1.47 for this line versus 2.67 for the two-sentence reply below.
        PrintSubtitleWithSpeed( "しっかし、お前のとこの上司も物好きだよなあ。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.47f ) );
        // 「否定は出来ませんね…」
        // 「ですけど、私はあくまでパチュリー様についていくだけです」
        MoveToTop( koakuma );
        // The \n splits the subtitle into two rows within a single print call.
        PrintSubtitleWithSpeed( "否定は出来ませんね…。\nですけど、私はあくまでパチュリー様についていくだけです。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.67f ) );

		// The message is shown and then waited on before AddBuff runs, so the announcement always
		// comes before the stat change it describes.
		SystemMessage( "霧雨魔理沙の攻撃力が上昇した！");
        // This is yielded like the spoken lines, so the AddBuff below does not run until the
        // message wait returns.
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// Gives CharType.Marisa an AttackBonus, matching the message text; the two numbers are
		// passed straight to the base AddBuff.
		AddBuff( CharType.Marisa, BuffEffect.Type.AttackBonus, 10, 125 );

        // A 0.5 pause separates the last message from the fade; every event in this file ends with
        // the same pause.
        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0003_01");
        // Called after the awaited FadeOut, as the final step; every event here ends this way.
        Clean();
    }
}


/// <summary>
/// パーティ交換イベント
/// パチュリーの会話
/// </summary>
public class EventPlot_0003_02 : EventPlot
{
    /// <summary>
    /// Single-cast variant: one cast enters from the right edge to Center, speaks one line, and the
    /// event ends with no stat change.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0003_02");

        yield return StartCoroutine( FadeIn() );
        EventCast patchouli = CreateCast( CharType.Patchouli );
        patchouli.SetPosition( EventCast.Alignment.Outside_Right  );
        // Only one tween runs here, but the Wait(1.0f) below still matches its 1.0 duration.
        patchouli.MoveTo( EventCast.Alignment.Center, 1.0f, iTween.EaseType.easeOutBack );

        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "なるほど…。\nそんな感じでやればいいのね。", SPEED_NORMAL );
        // Uses 1.4 for this two-row line. No SystemMessage or AddBuff follows, so the event goes
        // straight to the closing pause.
        yield return StartCoroutine( WaitSubtitle( 1.4f ) );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0003_02");
        Clean();
    }
}

/// <summary>
/// パーティ交換イベント
/// 霊夢と美鈴の会話
/// </summary>
public class EventPlot_0003_03 : EventPlot
{
    /// <summary>
    /// Uses the same two-cast layout as EventPlot_0003_01, with three alternating lines before the
    /// stat change.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0003_03");

        yield return StartCoroutine( FadeIn() );
        EventCast reimu = CreateCast( CharType.Reimu );
        EventCast meirin = CreateCast( CharType.Meirin );
        reimu.SetPosition( EventCast.Alignment.Outside_Left  );
        meirin.SetPosition( EventCast.Alignment.Outside_Right  );
        reimu.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        meirin.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        // The right-hand cast speaks first. MoveToTop is called again every time the speaker
        // changes.
        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "すいません…。\n私はなんでこんな事してるんでしょうか…？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.87f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "いまさら何言ってるの。\n乗りかかった船よ。最後まで付き合いなさい。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.2f ) );

        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "そんなぁ…。とほほ…。", SPEED_NORMAL );
        // The shortest line of this event gets the smallest wait here, 0.73.
        yield return StartCoroutine( WaitSubtitle( 0.73f ) );

		SystemMessage( "紅美鈴の攻撃力が上昇した！");
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// Same AddBuff shape as in EventPlot_0003_01 but with different numbers for
		// CharType.Meirin (30, 50 versus 10, 125).
		AddBuff( CharType.Meirin, BuffEffect.Type.AttackBonus, 30, 50 );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0003_03");
        Clean();
    }
}


/// <summary>
/// パーティ交換イベント
/// 霊夢とパチュリー
/// </summary>
public class EventPlot_0003_04 : EventPlot
{
    /// <summary>
    /// Two casts trade four lines, and the event ends by raising CharType.Reimu's IntellectBonus.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0003_04");

        yield return StartCoroutine( FadeIn() );
        EventCast reimu = CreateCast( CharType.Reimu );
        EventCast patchouli = CreateCast( CharType.Patchouli );
        reimu.SetPosition( EventCast.Alignment.Outside_Left  );
        patchouli.SetPosition( EventCast.Alignment.Outside_Right  );
        reimu.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        patchouli.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "どう？", SPEED_NORMAL );
        // A one-word line is paired with 0.2, the smallest nonzero WaitSubtitle value in this
        // file.
        yield return StartCoroutine( WaitSubtitle( 0.2f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "そうね。\nそろそろコツを飲み込めてきそうだわ。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.53f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "それはよかったわ。\n歯ごたえ無さ過ぎても困るものね。どんどんやり返してきてもらっていいのよ？", SPEED_NORMAL );
        // The longest line of this event spans two rows and gets 3.07.
        yield return StartCoroutine( WaitSubtitle( 3.07f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "ふふ…そうさせてもらうわ。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.87f ) );

		SystemMessage( "博麗霊夢の知力が上昇した！");
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// Uses IntellectBonus rather than AttackBonus, and is applied to CharType.Reimu only after
		// the message above has been waited on.
		AddBuff( CharType.Reimu, BuffEffect.Type.IntellectBonus, 30, 125 );


        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0003_04");
        Clean();
    }
}


/// <summary>
/// パーティ交換イベント
/// 霊夢、魔理沙、パチュリー、小悪魔と美鈴
/// </summary>
public class EventPlot_0003_05 : EventPlot
{
    /// <summary>
    /// The largest scene: five casts, two regroupings in the middle of the dialogue, and a scenario
    /// unlock that happens only on the first play.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0003_05");

        yield return StartCoroutine( FadeIn() );
        EventCast reimu = CreateCast( CharType.Reimu );
        EventCast marisa = CreateCast( CharType.Marisa );
        EventCast patchouli = CreateCast( CharType.Patchouli );
        EventCast koakuma = CreateCast( CharType.Koakuma );
        // meirin is created with the others but is not moved in the opening group, so it stays at
        // its off-screen slot until the regrouping further down.
        EventCast meirin = CreateCast( CharType.Meirin );

        reimu.SetPosition( EventCast.Alignment.Outside_Left  );
        // reimu, marisa and meirin all start at Outside_Left; their different MoveTo targets
        // (Mid_Left, Left) spread them apart.
        marisa.SetPosition( EventCast.Alignment.Outside_Left  );
        patchouli.SetPosition( EventCast.Alignment.Outside_Right  );
        koakuma.SetPosition( EventCast.Alignment.Outside_Right  );
        meirin.SetPosition( EventCast.Alignment.Outside_Left  );

        // Four tweens start together, and the single Wait(1.0f) below covers all of them because
        // they share the 1.0 duration.
        reimu.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        marisa.MoveTo( EventCast.Alignment.Left, 1.0f, iTween.EaseType.easeOutBack );
        patchouli.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        koakuma.MoveTo( EventCast.Alignment.Right, 1.0f, iTween.EaseType.easeOutBack );

        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        // 霊夢とパチュリーが会話
        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "ざっとこんな感じ。\nいかがかしら？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.13f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "なかなか興味深いわね。\nいいわ、それじゃ本番といきましょうか？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.07f ) );

        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "お、いいねえ、パチュリー。\nノリノリじゃないか。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.6f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "ふふ、やられっぱなしは面白くないしね。\n小悪魔、レミィのところへ行くわよ。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.47f ) );

        // 小悪魔と会話
        MoveToTop( koakuma );
        PrintSubtitleWithSpeed( "かしこまりました！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.6f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "それと、美鈴。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.47f ) );


        // First regrouping: reimu and marisa go back to the left edge while meirin slides in to
        // Mid_Left, all at the same time. The Wait(1.0f) then lets them settle before meirin
        // speaks.
        reimu.MoveTo( EventCast.Alignment.Outside_Left, 1.0f, iTween.EaseType.easeOutBack );
        marisa.MoveTo( EventCast.Alignment.Outside_Left, 1.0f, iTween.EaseType.easeOutBack );
        meirin.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );

        yield return StartCoroutine( Wait( 1.0f ) );

        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "は、はい！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.33f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "あなた、とりあえず霊夢側ね。\n人数バランス的に。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.6f ) );

        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "え、あ…はい…。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.53f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "そんな顔しなくても、咲夜には私から言っておいてあげるから安心しなさい。\nさ、行きましょう。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 3f ) );


        // patchouli exits alone, and the dialogue waits 1.0 for the exit to finish before
        // koakuma's line.
        patchouli.MoveTo( EventCast.Alignment.Outside_Right, 1.0f, iTween.EaseType.easeOutBack );

        yield return StartCoroutine( Wait( 1.0f ) );

        MoveToTop( koakuma );
        PrintSubtitleWithSpeed( "ま、待ってください、パチュリー様〜。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.2f ) );

        // koakuma leaves while meirin moves to Center, so meirin is the only cast on screen for
        // the last line.
        koakuma.MoveTo( EventCast.Alignment.Outside_Right, 1.0f, iTween.EaseType.easeOutBack );
        meirin.MoveTo( EventCast.Alignment.Center, 1.0f, iTween.EaseType.easeOutBack );

        yield return StartCoroutine( Wait( 1.0f ) );

        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "今日は厄日です…。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.6f ) );

        // This extra 0.5 pause comes before the unlock check, so it runs whether or not the unlock
        // branch is taken.
        yield return StartCoroutine( Wait( 0.5f ) );

        // The IsScenarioUnlocked guard means the message and UnlockScenario run only when the
        // scenario is not yet unlocked; a replay after the unlock skips straight to FadeOut.
        if( !SaveData.IsScenarioUnlocked( 0, 4 ) )
        {
            SystemMessage( "Chapter1-5がアンロックされました。" );
            yield return StartCoroutine( WaitSubtitle( 0f ) );
            // The unlock is written only after the message wait returns, the same
            // message-then-effect order the buffs use. It takes the same arguments as the check
            // above, so the guard is true on later plays.
            SaveData.UnlockScenario( 0, 4 );
        }

        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0003_05");
        Clean();
    }
}



/// <summary>
/// ルールイベントをやります
/// </summary>
public class EventPlot_0003_10 : EventPlot
{
    /// <summary>
    /// Introductory scene: four casts are created, but only reimu and marisa enter at first.
    /// patchouli and koakuma wait off screen until their entrance partway through.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0003_10");

        yield return StartCoroutine( FadeIn() );

        EventCast reimu = CreateCast( CharType.Reimu );
        EventCast marisa = CreateCast( CharType.Marisa );
        EventCast patchouli = CreateCast( CharType.Patchouli );
        EventCast koakuma = CreateCast( CharType.Koakuma );
        reimu.SetPosition( EventCast.Alignment.Outside_Left  );
        marisa.SetPosition( EventCast.Alignment.Outside_Left  );
        // patchouli and koakuma are placed at the right edge but not moved yet, so the first
        // exchange plays with only the left pair visible.
        patchouli.SetPosition( EventCast.Alignment.Outside_Right  );
        koakuma.SetPosition( EventCast.Alignment.Outside_Right  );
        reimu.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        marisa.MoveTo( EventCast.Alignment.Left, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "相変わらずやたらと広い図書館ね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.07f ) );

        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "まったくだな。\n私にとっては宝の山だけど。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.4f ) );

        // Delayed entrance: the right-hand pair slides in together, and the Wait(1.0f) below holds
        // the dialogue until their 1.0 tweens finish.
        patchouli.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        koakuma.MoveTo( EventCast.Alignment.Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "入ってくるなりご挨拶ね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.8f ) );

        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "いよう、パチュリー。\nどうだい、調子は？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.33f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "最悪。\nいきなり泥棒が正々堂々と乗り込んでくるんですもの…って、ずいぶん大所帯ね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.73f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "実は、これこれこういうわけでね…。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.13f ) );

        {
            // This narration line sits inside a bare block with no MoveToTop, so the cast that was
            // last raised, reimu, stays on top while it shows.
            PrintSubtitleWithSpeed( "少女説明中…", SPEED_NORMAL );
            yield return StartCoroutine( WaitSubtitle( 0.4f ) );
        }

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "なるほど。だいたい話はわかったわ。\nで、私に何をしろと？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.87f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "ようやくこれで3パーティ分の人数が集まったんで、ちょっと相手してみて欲しいのよ。パチュリーなら、2パーティくらい用意できるでしょ？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 4.27f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "ふむ…わかったわ、面白そうね。\nそれに…私達に勝てないなら、レミィの相手になんかならないでしょうし。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 3.33f ) );

        // patchouli speaks two lines in a row. MoveToTop is still called before each one, so every
        // line keeps the same three steps.
        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "という訳よ。\n小悪魔、用意して。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.07f ) );

        MoveToTop( koakuma );
        PrintSubtitleWithSpeed( "え、わ、私もですか？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.67f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "当たり前じゃない。\nあなた、私の助手でしょ？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.47f ) );

        MoveToTop( patchouli );
        // Given 4, the same as the other longest lines in this event (4.27 appears twice).
        PrintSubtitleWithSpeed( "それに、あなたとパーティを組んでいれば、私のスペルカードの威力もアップするはずなの。\nさっきの霊夢の説明が正しければね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 4f ) );

        MoveToTop( koakuma );
        PrintSubtitleWithSpeed( "そうなんですか？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.53f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "ええ。私のスペルカードは、パーティにいるキャラクターの知力を参照するの。あなた、あそこのエセ魔法使いよりも知力高いでしょうしね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 4.27f ) );


        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "ん？何か言ったか？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.6f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "いいえ、何も？\nさ、それじゃ始めましょうか。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.47f ) );

        MoveToTop( koakuma );
        PrintSubtitleWithSpeed( "は、はい！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.33f ) );


        // No SystemMessage or buff here; the event ends with just the usual pause, fade and Clean.
        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0003_10");
        Clean();
    }
}
