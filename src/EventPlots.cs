/// <summary>
/// Plays short scripted dialogue scenes, one class per scene, each supplying its script through the
/// coroutine PlaySub. Every script follows the same path: fade in, create the cast portraits, park
/// them off-screen, slide them in with 1-second easeOutBack tweens, wait, and open the message
/// window. It then runs the speaker lines and finishes by fading out, logging and calling Clean.
/// Each line is a fixed triple: MoveToTop on the speaker, PrintSubtitleWithSpeed at SPEED_NORMAL,
/// then WaitSubtitle with a hand-set duration. The casts are locals of each run; beyond that,
/// EventPlot_0002_02 writes unlock flags to SaveData and EventPlot_0003_00 adds power through
/// AddSpecaPower.
/// </summary>
public class EventPlot_0001_10 : EventPlot
{
	
	
	/// <summary>
	/// Each yield return StartCoroutine(...) suspends this coroutine until the nested one
	/// completes, so fades, waits and subtitle pauses run strictly in the written order instead of
	/// overlapping.
	/// </summary>
	protected override System.Collections.IEnumerator PlaySub()
	{
		// Paired with the "end" print just before Clean, these markers bracket one run of the
		// scene in the log, which shows whether a run reached its end.
		print ("begin EventPlot_0001_10");

		// The fade finishes before any cast is created or positioned, so nothing below starts
		// until the fade-in is done.
		yield return StartCoroutine(FadeIn());

		// キャラを表示
		EventCast reimu = CreateCast(CharType.Reimu);
		EventCast marisa = CreateCast(CharType.Marisa);
		
		// 画面外の適切な位置に配置
		reimu.SetPosition(EventCast.Alignment.Outside_Left);
		marisa.SetPosition(EventCast.Alignment.Outside_Right);
		
		// 中央の立ち絵の左右に移動させます
		reimu.MoveTo(EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		// Both moves are started without yielding, so the two slides run at the same time; the
		// Wait(1f) below spans their 1-second duration, so the window opens only after they land.
		marisa.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);
		
		// ちょっと待つ。ウィンドウはまだない
		yield return StartCoroutine(Wait(1f));


		// 登場が終わったらウィンドウを開く
		yield return StartCoroutine(AutoOpenWindow(0.5f));
		

		// --- 霊夢登場
		MoveToTop(reimu);

		// メッセージ本文
		PrintSubtitleWithSpeed("それじゃ、スペルカードについて説明するわね。", SPEED_NORMAL);

		
		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(1.47f));

		
		// --- 魔理沙登場
		MoveToTop(marisa);

		// Every line uses the same print speed, SPEED_NORMAL: 1/15 s per character, or 15
		// characters a second. The WaitSubtitle value after each line grows with its
		// length; here a three-character line gets only 0.2 s.
		PrintSubtitleWithSpeed("おう。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.2f));

		// --- 霊夢
		MoveToTop(reimu);

		// Nothing here computes the pause from the text: each WaitSubtitle figure is a literal, so
		// rewording a line means retuning the number after it by hand.
		PrintSubtitleWithSpeed("スペルカードは、スペースキーを押すと使用できるわ。ただし、今回使用できるのは、一人につき1個までなの。厳密に言うと違うんだけど、それはまた後で。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(4.77f));

		
		// --- 魔理沙
		MoveToTop(marisa);

		// The embedded \n puts a line break inside a single subtitle, so one print can carry two
		// rows of text.
		PrintSubtitleWithSpeed("へー。\nんじゃ、さっそく使ってみるか。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(1.27f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("待って。まだいくつか重要なことが残ってるわ。\nまず、スペルカードを使用するには、パワーゲージが必要なの。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(3.47f));


		// --- 魔理沙
		MoveToTop(marisa);

		PrintSubtitleWithSpeed("パワーゲージ？", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(0.47f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("今は見えないけれど、画面の下の方にメーターがあるの。そこに、今現在使用できるパワーが表示されているわ。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(3.4f));


		// --- 霊夢
		MoveToTop(reimu);

		// Reimu speaks twice in a row, yet MoveToTop is still called before this line. Keeping the
		// call in every block makes each block independent of the one before it, so moving or
		// deleting a block does not leave the wrong speaker on top.
		PrintSubtitleWithSpeed("で、パワーゲージは最初はゼロなんだけど、時間が経つにつれだんだん貯まっていくの。最大で12までストックできるわ。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(3.67f));


		// --- 魔理沙
		MoveToTop(marisa);

		PrintSubtitleWithSpeed("スペルカードを使うと、それを消費するんだな。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(1.47f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("そういうこと。\nスペルカードごとに消費するパワーゲージの量が違うから、慎重にね。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(2.67f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("今回は、ちょっとズルして、パワーゲージはマックスにしておくわ。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(2.07f));


		// --- 魔理沙
		MoveToTop(marisa);

		PrintSubtitleWithSpeed("よっしゃ、気前いいな！\nところで、わたしら2人いるけど、スペルカードはどっちが使うんだ？", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(2.9f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("パーティの先頭にいるほう、つまり、いまなら私ね。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(1.6f));


		// --- 魔理沙
		MoveToTop(marisa);

		PrintSubtitleWithSpeed("ずるいな。\nわたしも景気よく撃ちたいぜ！", SPEED_NORMAL);


		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(1.33f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("心配ご無用。\nマウスホイールかキーボードの「Q」を押せば、パーティの隊列が入れ替わるわ。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(2.9f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("これで、自由にスペルカードを使うキャラクターを変更できるわよ。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(2.07f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("あと、魔理沙のマスタースパークみたいな、方向を指定する必要があるスペルカードは、マウスを動かせば撃つ方向を変えられるわ。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(4f));


		// --- 霊夢
		MoveToTop(reimu);

		PrintSubtitleWithSpeed("外さないように、しっかり狙って撃ってね。", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(1.33f));


		// --- 魔理沙
		MoveToTop(marisa);

		PrintSubtitleWithSpeed("まかしとけ！", SPEED_NORMAL);

		// 一定時間待つ
		yield return StartCoroutine(WaitSubtitle(0.4f));


		// Unlike the other scenes, this one goes straight from the last line's pause into FadeOut,
		// without the extra Wait(0.5f) the others insert.
		yield return StartCoroutine(FadeOut());
		
		print ("end EventPlot_0001_10");
		// Clean runs last, once FadeOut has completed and the end marker is logged.
		Clean();
		
	}
	
}
/// <summary>
/// Introduces a second party. Cirno and Daiyousei are created at the start, but they stay
/// off-screen right until the point in the dialogue where they are called in.
/// </summary>
public class EventPlot_0002_00 : EventPlot
{


	protected override System.Collections.IEnumerator PlaySub()
	{
		print ("begin EventPlot_0002_00");

		yield return StartCoroutine(FadeIn());
		
		// キャラを表示
		EventCast reimu = CreateCast(CharType.Reimu);
		EventCast marisa = CreateCast(CharType.Marisa);
		EventCast cirno = CreateCast(CharType.Cirno);
		EventCast daiyousei = CreateCast(CharType.Daiyousei);


		// 錬出
		reimu.SetPosition(EventCast.Alignment.Outside_Left);
		marisa.SetPosition(EventCast.Alignment.Outside_Right);
		// Cirno and Daiyousei share Marisa's off-screen start but are not moved with the first
		// pair, so they remain hidden through the opening lines.
		cirno.SetPosition(EventCast.Alignment.Outside_Right);
		daiyousei.SetPosition(EventCast.Alignment.Outside_Right);


		// 中央の立ち絵の左右に移動させます
		reimu.MoveTo(EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		marisa.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);

		// ちょっと待つ。ウィンドウはまだない
		yield return StartCoroutine(Wait(1f));


		// 登場が終わったらウィンドウを開く
		yield return StartCoroutine(AutoOpenWindow(0.5f));
		



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("ふむ、美鈴のほかに、妖精メイドの増援がいるわね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.6f));





		MoveToTop(marisa);
		PrintSubtitleWithSpeed("ははは、あの程度の連中なら訳ないぜ！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.2f));



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("でしょうね。\nでも、せっかくだからこっちも1パーティ増やしてみましょう。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.37f));





		// Marisa slides from Mid_Right to Left to free the Mid_Right slot for Cirno, while
		// Daiyousei takes Right. All three tweens start together, and the Wait(1f) covers their
		// 1-second run before the next line.
		marisa.MoveTo(EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);
		cirno.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);
		daiyousei.MoveTo(EventCast.Alignment.Right, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));




		MoveToTop(cirno);
		PrintSubtitleWithSpeed("あたいたちの出番ね！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.67f));




		MoveToTop(daiyousei);
		PrintSubtitleWithSpeed("わ、わたしもですか…？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.73f));


		MoveToTop(reimu);
		PrintSubtitleWithSpeed("ええ。二人は別働隊として頑張ってちょうだい。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.47f));


		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("どうやってこいつらに指示するんだ？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.13f));


		



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("カンタンよ。\nキーボードの「Tabキー」を押せば、操作パーティを変更できるわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.5f));
		
		
		
		
		
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("もしくは、数字キーの「1」を押してもチルノたちのパーティに操作が切り替わるのよ。元に戻したければ「2」を押せばいいわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.87f));

		
		
		
		
		



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("数字キーは、それぞれのパーティ番号に対応しているの。番号は、見たとおり画面の上から並んでいるわ。私と魔理沙のパーティが「2」で…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(4.3f));



		MoveToTop(daiyousei);
		PrintSubtitleWithSpeed("わたしとチルノちゃんのパーティが「1」なんですね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.63f));



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("そういうこと。さっきも言ったけど、「Tabキー」を押すと「1」→「2」→「1」→…という風に順番に切り替わるの。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.53f));
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("あと、操作中じゃないパーティも、範囲内に敵がいれば自動で攻撃するし、あらかじめ移動場所を指定しておけば勝手に向かってくれるわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(4.2f));




		MoveToTop(reimu);
		PrintSubtitleWithSpeed("うまく画面を切り替えたりしながら、効率よくパーティに指示を出していってね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.47f));


		MoveToTop(cirno);
		PrintSubtitleWithSpeed("まかしといて！\nよくわからないけど、あたいわかったよ！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.8f));
		
		
		MoveToTop(daiyousei);
		PrintSubtitleWithSpeed("…。", SPEED_NORMAL);
		// The shortest pause in the scene, 0.13 s, follows a line that is only an ellipsis.
		yield return StartCoroutine(WaitSubtitle(0.13f));
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("あと、見てもらえばわかるけど、チルノたちのところにも柱が増えてるでしょう？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.47f));


		MoveToTop(cirno);
		PrintSubtitleWithSpeed("あるわね！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.33f));



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("そっちの柱もだいたい機能は一緒よ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.13f));
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("ただ、こっちの柱よりもちょっと脆いの。そのせいで壊れやすくなってるけど、これを壊しても勝ちにはならないわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.53f));
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("もちろん、こっちの柱と同様、弾幕を当てればダメージはあたえられるわ。だから、あまりおろそかにしないほうがいいかもね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.87f));
		
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("そろそろ行くか。\n門番も待ちくたびれてるだろうしな。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.73f));




		// A half-second hold after the last line before the fade; each later scene here does the
		// same.
		yield return StartCoroutine(Wait(0.5f));



		yield return StartCoroutine(FadeOut());
		
		print ("end EventPlot_0002_00");
		Clean();
		
	}
	
}
/// <summary>
/// A one-cast scene: Meirin alone slides from off-screen right to Center and says a single line
/// before the fade-out.
/// </summary>
public class EventPlot_0002_01 : EventPlot
{


	protected override System.Collections.IEnumerator PlaySub()
	{
		print ("begin EventPlot_0002_01");

		yield return StartCoroutine(FadeIn());
		
		EventCast meirin = CreateCast(CharType.Meirin);

		meirin.SetPosition(EventCast.Alignment.Outside_Right);

		meirin.MoveTo(EventCast.Alignment.Center, 1f, iTween.EaseType.easeOutBack);
		
		yield return StartCoroutine(Wait(1f));



		yield return StartCoroutine(AutoOpenWindow(0.5f));
		
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("うう…。\n咲夜さんになんと言い訳すれば…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.4f));





		yield return StartCoroutine(Wait(0.5f));



		yield return StartCoroutine(FadeOut());
		
		print ("end EventPlot_0002_01");
		Clean();
		
	}
	
}
/// <summary>
/// After-battle scene with five casts. Cirno and Rumia enter mid-conversation, and the scene ends
/// by unlocking two characters and a scenario in SaveData, each only if it is still locked.
/// </summary>
public class EventPlot_0002_02 : EventPlot
{


	protected override System.Collections.IEnumerator PlaySub()
	{
		print ("begin EventPlot_0002_02");


		yield return StartCoroutine(FadeIn());
		

		EventCast reimu = CreateCast(CharType.Reimu);
		EventCast marisa = CreateCast(CharType.Marisa);
		EventCast cirno = CreateCast(CharType.Cirno);
		EventCast meirin = CreateCast(CharType.Meirin);
		EventCast rumia = CreateCast(CharType.Rumia);

		reimu.SetPosition(EventCast.Alignment.Outside_Left);
		marisa.SetPosition(EventCast.Alignment.Outside_Left);
		cirno.SetPosition(EventCast.Alignment.Outside_Left);
		meirin.SetPosition(EventCast.Alignment.Outside_Right);
		// Cirno waits off-screen left and Rumia off-screen right; only Reimu, Marisa and Meirin
		// take part in the opening slide-in below.
		rumia.SetPosition(EventCast.Alignment.Outside_Right);

		reimu.MoveTo(EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		marisa.MoveTo(EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);
		meirin.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));



		yield return StartCoroutine(AutoOpenWindow(0.5f));


		MoveToTop(meirin);
		PrintSubtitleWithSpeed("ま、参りました〜。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.6f));




		MoveToTop(reimu);
		PrintSubtitleWithSpeed("まったく。\n最初から素直に通せばいいのに…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.47f));


		
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("門番の名にかけて、そういうわけにはまいりません！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.6f));




		MoveToTop(marisa);
		PrintSubtitleWithSpeed("殊勝な心がけだな。\nこう、毎度毎度突破されてりゃ世話ないが。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2f));
		
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("ひどい…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.33f));
		
		// Cirno enters at Center for two lines and is later sent back to Outside_Left, the side
		// she started from.
		cirno.MoveTo(EventCast.Alignment.Center, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));






		MoveToTop(cirno);
		PrintSubtitleWithSpeed("最強のあたいにかかれば、お茶の子さいさいよ！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.47f));


		MoveToTop(reimu);
		PrintSubtitleWithSpeed("はいはい、わかったからちょっと引っ込んでてね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.53f));



		// Moving to an Outside alignment is how a cast leaves the stage here; the cast object is
		// not destroyed and could be moved back in.
		cirno.MoveTo(EventCast.Alignment.Outside_Left, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("それじゃまず、パチュリーのとこにでも顔を出しましょうか。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.87f));



		MoveToTop(marisa);
		PrintSubtitleWithSpeed("おう、そうしようぜ！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.67f));




		MoveToTop(reimu);
		PrintSubtitleWithSpeed("でもその前に…ルーミア、いるんでしょ？出てらっしゃい。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.8f));



		// Rumia's entrance has its own 1-second tween and a matching Wait, so she is in place
		// before her line prints.
		rumia.MoveTo(EventCast.Alignment.Right, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));
		

		MoveToTop(rumia);
		PrintSubtitleWithSpeed("く…なぜわかったのだ…？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.8f));
		
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("そりゃあ、まっ昼間から黒い玉がふわふわ浮かんでりゃあなあ…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2f));




		MoveToTop(reimu);
		PrintSubtitleWithSpeed("はいはい、それじゃ美鈴もルーミアも一緒にいくわよ。図書館へ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2f));
		
		
		
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("え、え〜？\nなんで私まで…？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.93f));




		MoveToTop(rumia);
		PrintSubtitleWithSpeed("そうだ！\nわたしはお前たちに復讐をだな…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.4f));
		
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("そういうのはいいから。\nはい、とっとと歩く！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.47f));



		MoveToTop(meirin);
		PrintSubtitleWithSpeed("ちょ、ちょっと話を聞いてくだ…", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1f));





		// Three casts exit right together while Marisa moves to Center to speak alone; the
		// Wait(1f) spans the shared 1-second tween.
		reimu.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		meirin.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		rumia.MoveTo(EventCast.Alignment.Outside_Right, 1f, iTween.EaseType.easeOutBack);
		marisa.MoveTo(EventCast.Alignment.Center, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));



		MoveToTop(marisa);
		PrintSubtitleWithSpeed("あいつ…私とは違った強引さがあるよな…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.33f));





		yield return StartCoroutine(Wait(0.5f));

		// Each unlock is guarded by its own check, so a replay skips the message for anything
		// already unlocked. The three blocks are independent, and any subset of them may show.
		if (!SaveData.IsCharUnlocked(CharType.Rumia, 0))
		{
			SystemMessage("ルーミアが使用可能になりました。");
			// WaitSubtitle(0f) adds no fixed extra pause, so how long the notice stays up is left
			// to WaitSubtitle itself. The unlock below is written only after this returns.
			yield return StartCoroutine(WaitSubtitle(0f));
			// The flag is saved after the message wait, so if the coroutine is stopped during that
			// wait, the character stays locked and the message appears again next time.
			SaveData.UnlockChar(CharType.Rumia, 0);
		}
		if (!SaveData.IsCharUnlocked(CharType.Meirin, 0))
		{
			SystemMessage("紅美鈴が使用可能になりました。");
			yield return StartCoroutine(WaitSubtitle(0f));
			SaveData.UnlockChar(CharType.Meirin, 0);
		}
		// The message says Chapter1-4 while the arguments are 0 and 3, so the displayed numbering
		// is one higher than each argument; keep the text and the arguments in step if either
		// changes.
		if (!SaveData.IsScenarioUnlocked(0, 3))
		{
			SystemMessage("Chapter1-4がアンロックされました。");
			yield return StartCoroutine(WaitSubtitle(0f));
			SaveData.UnlockScenario(0, 3);
		}


		yield return StartCoroutine(FadeOut());
		
		print ("end EventPlot_0002_02");
		Clean();
		
	}
	
}
/// <summary>
/// Arrival at the gate. Reimu and Marisa slide in, Meirin enters from the right after Marisa calls
/// out, and the scene ends on her challenge with no SaveData changes.
/// </summary>
public class EventPlot_0002_10 : EventPlot
{


	protected override System.Collections.IEnumerator PlaySub()
	{
		print ("begin EventPlot_0002_10");

		yield return StartCoroutine(FadeIn());
		
		// キャラを表示
		EventCast reimu = CreateCast(CharType.Reimu);
		EventCast marisa = CreateCast(CharType.Marisa);
		EventCast meirin = CreateCast(CharType.Meirin);


		// 錬出
		reimu.SetPosition(EventCast.Alignment.Outside_Left);
		marisa.SetPosition(EventCast.Alignment.Outside_Left);
		// Meirin is created off-screen right here but is left out of the opening slide-in; she
		// enters only after Marisa's second line.
		meirin.SetPosition(EventCast.Alignment.Outside_Right);


		// 中央の立ち絵の左右に移動させます
		reimu.MoveTo(EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		marisa.MoveTo(EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);

		// ちょっと待つ。ウィンドウはまだない
		yield return StartCoroutine(Wait(1f));


		// 登場が終わったらウィンドウを開く
		yield return StartCoroutine(AutoOpenWindow(0.5f));
		



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("さあ、紅魔館についたわね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.87f));





		MoveToTop(marisa);
		PrintSubtitleWithSpeed("おーい、門番。\nレミリアはいるかー？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.2f));



		// Meirin's entrance gets its own 1-second tween and a matching Wait, so she has landed
		// before she speaks.
		meirin.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);
		yield return StartCoroutine(Wait(1f));





		MoveToTop(meirin);
		PrintSubtitleWithSpeed("おや、これはお揃いで。\nお嬢様はおられますが…あいにくまだお休み中ですよ。まだ、陽が高いですからね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.33f));




		MoveToTop(reimu);
		PrintSubtitleWithSpeed("あらそう。\nじゃ、勝手に上がって待たせてもらうわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.67f));


		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("私もちょっと本を…じゃなくて、パチュリーに用事があるから、通してもらうぜ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.47f));



		MoveToTop(meirin);
		PrintSubtitleWithSpeed("ちょ、ちょっと待ってください。\nそんなことされたら私が咲夜さんに怒られます！\nどうかお引取りを…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.27f));
		
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("って言われて帰ると思うか？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.87f));
		
		
		
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("ですよねー…（涙）。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.67f));
		
		// A second consecutive Meirin line; the repeated MoveToTop keeps the one-call-per-block
		// pattern.
		MoveToTop(meirin);
		PrintSubtitleWithSpeed("しかし、タダでは通せません！\nどうしてもこの門をくぐりたければ、私の屍を乗り越えて行ってもらいましょう！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.47f));



		MoveToTop(marisa);
		PrintSubtitleWithSpeed("いいねぇ。\n私はわかりやすくて好きだぜ、そういうの。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.73f));




		yield return StartCoroutine(Wait(0.5f));



		yield return StartCoroutine(FadeOut());
		
		print ("end EventPlot_0002_10");
		Clean();
		
	}
	
} 
/// <summary>
/// Rules explanation for three-pair battles, with four casts on stage from the start. It ends with
/// a power bonus applied through AddSpecaPower after an on-screen notice.
/// </summary>
public class EventPlot_0003_00 : EventPlot
{


	protected override System.Collections.IEnumerator PlaySub()
	{
		print ("begin EventPlot_0003_00");


		yield return StartCoroutine(FadeIn());
		


		// キャラを表示
		EventCast reimu = CreateCast(CharType.Reimu);
		EventCast marisa = CreateCast(CharType.Marisa);
		EventCast patchouli = CreateCast(CharType.Patchouli);
		EventCast koakuma = CreateCast(CharType.Koakuma);


		// 錬出
		reimu.SetPosition(EventCast.Alignment.Outside_Left);
		marisa.SetPosition(EventCast.Alignment.Outside_Left);
		patchouli.SetPosition(EventCast.Alignment.Outside_Right);
		koakuma.SetPosition(EventCast.Alignment.Outside_Right);


		// 中央の立ち絵の左右に移動させます
		reimu.MoveTo(EventCast.Alignment.Mid_Left, 1f, iTween.EaseType.easeOutBack);
		marisa.MoveTo(EventCast.Alignment.Left, 1f, iTween.EaseType.easeOutBack);
		patchouli.MoveTo(EventCast.Alignment.Mid_Right, 1f, iTween.EaseType.easeOutBack);
		// All four casts slide in at once, two per side, each entering from the Outside position
		// on its own side.
		koakuma.MoveTo(EventCast.Alignment.Right, 1f, iTween.EaseType.easeOutBack);

		// ちょっと待つ。ウィンドウはまだない
		yield return StartCoroutine(Wait(1f));


		// 登場が終わったらウィンドウを開く
		yield return StartCoroutine(AutoOpenWindow(0.5f));
		



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("さて、いままでは参加してるのが2人だったり4人だったりしてきたわけだけど、ようやく6人同士の戦いになったわね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.57f));

		
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("6人だと何かあるのか？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.7f));
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("そういうわけじゃないんだけど、一応このルール、本当は二人1組が3つの6人同士でやるのが普通なのよ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.17f));
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("誰が決めたんだぜ？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.6f));
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("さあ？そういうのは紫に聞いて。\nま、つまりはいままでは練習用に人数少なめでやってたってわけ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.07f));
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("なるほど。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.33f));



		MoveToTop(patchouli);
		PrintSubtitleWithSpeed("それに伴って、柱の数も3つになってるわね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.37f));



		MoveToTop(reimu);
		PrintSubtitleWithSpeed("そう。\n仮に真ん中の柱を「本陣」とすると、上下のは「前線基地」ってところかしら。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.67f));
		
		
		
		MoveToTop(koakuma);
		PrintSubtitleWithSpeed("なんかかっこいいですね！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(0.8f));
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("基本的なルールは同じよ。どの柱を攻撃しても、上に表示されている画面上のゲージが減っていくわ。先にゼロになったほうが負け。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(4f));
		
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("ただし、「前線基地」は、画面上のゲージの25％くらいのダメージを受けると壊れてしまうわ。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.87f));


		MoveToTop(patchouli);
		PrintSubtitleWithSpeed("つまり、「前線基地」ばかり攻撃してても、画面上のゲージに対して最大50％のダメージしか与えられないってことね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.6f));
		
		
		
		MoveToTop(reimu);
		PrintSubtitleWithSpeed("まあ時間切れになったときは残りゲージが多いほうが勝ちになるから、それ狙いでもいいけど…。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.93f));
		
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("スッキリカタをつけるには、危険を冒して「本陣」を殴らなきゃダメ、ってことだな。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.6f));


		MoveToTop(reimu);
		PrintSubtitleWithSpeed("そういうこと。\nどっちを選ぶのもご自由に。それこそ、メンバーで戦略も変わるでしょうしね。", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(2.93f));
		
		
		
		
		MoveToTop(reimu);
		// The argument list wraps onto the next line; it is the same two-argument call used for
		// every other line.
		PrintSubtitleWithSpeed("あ、あと、パーティの切り替えは「1」が上、「2」が真ん中、「3」が下のパーティね。「Tab」キーも使用できるわ。",
							   SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(3.53f));
		
		
		
		MoveToTop(marisa);
		PrintSubtitleWithSpeed("よし！それじゃ始めようぜ！\nパチュリー、覚悟しとけよ！", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.8f));
		
		
		
		MoveToTop(patchouli);
		PrintSubtitleWithSpeed("そんなこと言って足元掬われたら、格好悪くてよ？", SPEED_NORMAL);
		yield return StartCoroutine(WaitSubtitle(1.53f));





		// The amount shown in the notice, 3, matches the 3f passed to AddSpecaPower below, so both
		// must change together.
		SystemMessage("味方のパワーゲージが3上昇した！");
		yield return StartCoroutine(WaitSubtitle(0f));
		// The power is added only after the notice's WaitSubtitle returns, so the gain follows the
		// message rather than preceding it.
		AddSpecaPower(0, 3f);






		yield return StartCoroutine(Wait(0.5f));



		yield return StartCoroutine(FadeOut());



		print ("end EventPlot_0003_00");
		// As in every scene, Clean comes after the fade-out and the end log.
		Clean();
		
	}
	
}
