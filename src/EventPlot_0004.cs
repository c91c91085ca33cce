/*
 * Six more EventPlot cutscenes with the same coroutine shape: an awaited FadeIn, then two casts
 * placed at opposite outside slots and tweened to Mid_Left and Mid_Right. A wait matching the
 * tween follows, the message window opens, and each line repeats MoveToTop, PrintSubtitleWithSpeed
 * and an awaited WaitSubtitle. Four events end with a SystemMessage that is waited on before its
 * effect runs: either AddBuff on one character or AddSpecaPower. All six finish with a 0.5 pause,
 * an awaited FadeOut, an end log print and Clean.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// イベント
/// 霊夢と魔理沙、味方のパワーゲージ上昇
/// </summary>
public class EventPlot_0004_00 : EventPlot
{
    /// <summary>
    /// The only event in these files that calls AddSpecaPower instead of AddBuff; the dialogue part
    /// is the usual two-cast exchange.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_00");

        yield return StartCoroutine( FadeIn() );

        // 霊夢と魔理沙
        EventCast reimu = CreateCast( CharType.Reimu );
        EventCast marisa = CreateCast( CharType.Marisa );
        reimu.SetPosition( EventCast.Alignment.Outside_Left  );
        marisa.SetPosition( EventCast.Alignment.Outside_Right  );
        // Both tweens start without yielding, so they run in parallel; the Wait(1.0f) that follows
        // matches their 1.0 duration.
        reimu.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        marisa.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        // The window opens after the casts arrive and stays open through the final SystemMessage.
        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "さすがに今までとは違って、一筋縄ではいかなさそうだな。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.8f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "逆に考えれば、調整にはうってつけってことよ。\nやる気出てきたわ。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.13f ) );

		// The message states an increase of 3, the same value passed as the second argument of
		// AddSpecaPower below, so change both together.
		SystemMessage( "味方のパワーゲージが3上昇した！");
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// Runs only after the WaitSubtitle above returns, so the gauge changes after the
		// announcement.
		AddSpecaPower( 0, 3 );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0004_00");
        Clean();
    }
}


/// <summary>
/// レミリアと咲夜
/// </summary>
public class EventPlot_0004_01 : EventPlot
{
    /// <summary>
    /// Dialogue-only event: three alternating lines, with no SystemMessage, buff or gauge change.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_01");

        yield return StartCoroutine( FadeIn() );

        // レミリアと咲夜
        EventCast remilia = CreateCast( CharType.Remilia );
        EventCast sakuya = CreateCast( CharType.Sakuya );
        remilia.SetPosition( EventCast.Alignment.Outside_Left  );
        sakuya.SetPosition( EventCast.Alignment.Outside_Right  );
        remilia.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        sakuya.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( sakuya );
        PrintSubtitleWithSpeed( "お嬢様、ここはわたくしが…。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.93f ) );

        MoveToTop( remilia );
        PrintSubtitleWithSpeed( "フフフ…咲夜、せっかくあの巫女が私を指名してきたのよ？この私自らが相手をしてあげないと可哀想じゃない。", SPEED_NORMAL );
        // The longest line here gets 3.4; the other two get 0.93 and 2.
        yield return StartCoroutine( WaitSubtitle( 3.4f ) );

        MoveToTop( sakuya );
        PrintSubtitleWithSpeed( "これは出すぎた真似をいたしました。\nお嬢様の御意のままに…。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2f ) );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );
        print("end EventPlot_0004_01");
        Clean();
    }
}


/// <summary>
/// 咲夜から美鈴への注意
/// </summary>
public class EventPlot_0004_02 : EventPlot
{
    /// <summary>
    /// The only event here that lowers a stat: the closing AddBuff passes a negative amount.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_02");

        yield return StartCoroutine( FadeIn() );

        // 美鈴と咲夜
        EventCast meirin = CreateCast( CharType.Meirin );
        EventCast sakuya = CreateCast( CharType.Sakuya );
        meirin.SetPosition( EventCast.Alignment.Outside_Left  );
        sakuya.SetPosition( EventCast.Alignment.Outside_Right  );
        meirin.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        sakuya.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( sakuya );
        PrintSubtitleWithSpeed( "美鈴じゃない。\nあなた、こんなところで一体何しているの？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.87f ) );

        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "ひっ。\nさ、咲夜さん、これには海よりも深いわけがありまして…！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.07f ) );

        MoveToTop( sakuya );
        PrintSubtitleWithSpeed( "あなたの仕事はいったいなんなのかしら？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.27f ) );

        MoveToTop( meirin );
        PrintSubtitleWithSpeed( "いえ、あの、その。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.6f ) );

        MoveToTop( sakuya );
        PrintSubtitleWithSpeed( "はぁ…頭が痛いわ…。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.67f ) );

		SystemMessage( "紅美鈴の攻撃力が低下した！");
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// A value of -10 with AttackBonus goes with a message saying the stat fell. Every other
		// AddBuff in these files passes a positive third argument, with a message saying the stat
		// rose.
		AddBuff( CharType.Meirin, BuffEffect.Type.AttackBonus, -10, 30 );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );
        print("end EventPlot_0004_02");
        Clean();
    }
}



/// <summary>
/// レミリア発言
/// 「もうちょっとエレガントに戦える仕組みだと…」
/// </summary>
public class EventPlot_0004_03 : EventPlot
{
    /// <summary>
    /// Dialogue-only event between reimu and remilia, with no message or stat change before the
    /// fade.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_03");

        yield return StartCoroutine( FadeIn() );

        // 霊夢とレミリア
        EventCast reimu = CreateCast( CharType.Reimu );
        EventCast remilia = CreateCast( CharType.Remilia );
        reimu.SetPosition( EventCast.Alignment.Outside_Left  );
        remilia.SetPosition( EventCast.Alignment.Outside_Right  );
        reimu.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        remilia.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "どう？\n吸血鬼のお気に召したかしら？", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.2f ) );

        MoveToTop( remilia );
        PrintSubtitleWithSpeed( "そうねえ…。\nもうちょっとエレガントに戦える仕組みだと、なお良いわね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.33f ) );

        MoveToTop( reimu );
        PrintSubtitleWithSpeed( "あらそう。\nでも、それはあなた次第ってところもあるわね。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.87f ) );

        MoveToTop( remilia );
        PrintSubtitleWithSpeed( "フフ…なるほどね。言うじゃない。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.07f ) );


        // After the last line, this goes straight to the pause and fade, where the buff events put
        // a SystemMessage and its effect.
        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0004_03");
        Clean();
    }
}


/// <summary>
/// 魔理沙からの嫌味
/// 魔理沙×パチュリー
/// </summary>
public class EventPlot_0004_04 : EventPlot
{
    /// <summary>
    /// A marisa and patchouli exchange that ends by raising CharType.Marisa's IntellectBonus.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_04");

        yield return StartCoroutine( FadeIn() );

        EventCast marisa = CreateCast( CharType.Marisa );
        EventCast patchouli = CreateCast( CharType.Patchouli );
        marisa.SetPosition( EventCast.Alignment.Outside_Left  );
        patchouli.SetPosition( EventCast.Alignment.Outside_Right  );
        marisa.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        patchouli.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "よっしゃ、やったぜ！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.67f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "く…油断したわ。", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 0.53f ) );

        MoveToTop( marisa );
        PrintSubtitleWithSpeed( "パチュリーを倒したんで、魔導書三冊頂いてくぜ！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.53f ) );

        MoveToTop( patchouli );
        PrintSubtitleWithSpeed( "ちょ、ちょっと。\nそんな約束してないわよ！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.4f ) );

		SystemMessage( "霧雨魔理沙の知力が上昇した！");
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// The largest IntellectBonus amount in these files: 50, versus 30 for CharType.Reimu in
		// EventPlot_0003_04. Both events pass 125 as the last argument.
		AddBuff( CharType.Marisa, BuffEffect.Type.IntellectBonus, 50, 125 );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );
    
        print("end EventPlot_0004_04");
        Clean();
    }
}



/// <summary>
/// チルノと大妖精
/// </summary>
public class EventPlot_0004_05 : EventPlot
{
    /// <summary>
    /// Two-cast scene whose speakers, cirno and daiyousei, appear only in this event.
    /// </summary>
    protected override IEnumerator PlaySub()
    {
        print("begin EventPlot_0004_05");

        yield return StartCoroutine( FadeIn() );

        EventCast cirno = CreateCast( CharType.Cirno );
        EventCast daiyousei = CreateCast( CharType.Daiyousei );
        cirno.SetPosition( EventCast.Alignment.Outside_Left  );
        daiyousei.SetPosition( EventCast.Alignment.Outside_Right  );
        cirno.MoveTo( EventCast.Alignment.Mid_Left, 1.0f, iTween.EaseType.easeOutBack );
        daiyousei.MoveTo( EventCast.Alignment.Mid_Right, 1.0f, iTween.EaseType.easeOutBack );
        
        yield return StartCoroutine( Wait( 1.0f ) );

        yield return StartCoroutine( AutoOpenWindow( 0.5f ) );

        MoveToTop( cirno );
        PrintSubtitleWithSpeed( "えい！\nあいつら偉そうなこと言ってるけど、やっぱりあたいが最強ね！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.2f ) );

        MoveToTop( daiyousei );
        PrintSubtitleWithSpeed( "チ、チルノちゃん！\nあんまり前に出ると危ないよー！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 1.67f ) );

        MoveToTop( cirno );
        PrintSubtitleWithSpeed( "なに言ってるの大ちゃん！\n最強のあたいなんだから大丈夫だって！", SPEED_NORMAL );
        yield return StartCoroutine( WaitSubtitle( 2.07f ) );

		SystemMessage( "チルノの攻撃力が上昇した！");
        yield return StartCoroutine( WaitSubtitle( 0f ) );
		// An AttackBonus on CharType.Cirno with both numeric arguments set to 50. As in the other
		// buff events, the message above is waited on first.
		AddBuff( CharType.Cirno, BuffEffect.Type.AttackBonus, 50, 50 );

        yield return StartCoroutine( Wait( 0.5f ) );
        yield return StartCoroutine( FadeOut() );

        print("end EventPlot_0004_05");
        Clean();
    }
}
