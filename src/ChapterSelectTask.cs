/*
 * Runs the chapter selection screen. It fills the scroll wheel with a panel for each unlocked
 * chapter of the selected scenario, then updates the description and achievement display whenever
 * the wheel settles on a chapter. Choosing a chapter fills the shared BattleConfig with teams,
 * stage and names, then fades out and loads either the event scene or the deck selection scene.
 * The back button fades to the title menu instead.
 */
using UnityEngine;
using System.Collections;

public class ChapterSelectTask : MonoBehaviour {
	// Inspector表示
	public bool			isAbleAnimaton;

	// 選択ボタン
	public UIButton		goButton;
	public UIButton		backButton;
	public ChapterScrollList	scrollList;
	public DeckDisplayText			scenarioName;
	public TypeText			descriotion;
	public ChapterAchivement chapterAchivement;

	public ScenarioData scenarioData;

	// 戦闘設定
	BattleConfig battleConfig;		// 戦闘設定

	/// <summary>
	/// Chapter number, not wheel position, that was last reported by the wheel; the go button
	/// starts this chapter.
	/// </summary>
	public int currentChapter;

	//サウンドマネージャの格納用変数
	SoundManager soundManager;

	bool isBusy;

	// フェードアウト時間
	float fadeTime = 0.5f;

	void Start()
	{
		// サウンドマネージャーのコンポーネントを格納させる
		soundManager = (SoundManager)FindObjectOfType(typeof(SoundManager));

		// DB初期化
		battleConfig = BattleConfig.Instance;
		battleConfig.Mode = BattleConfig.BattleMode.Scenario;
		battleConfig.SelectedScenario = 0;	// 東方スト

		// 今の所 scenario = 0 決め打ち
		int scenario = battleConfig.SelectedScenario;
		int chapterCount = scenarioData.GetChapterCount(scenario);
		for(int i = 0; i < chapterCount; i++){
			// アンロックしているもののみ表示
			if (SaveData.IsScenarioUnlocked(battleConfig.SelectedScenario, i) == false){
				continue;
			}

			ChapterData chapter = scenarioData.GetChapter(scenario, i);
			
			// Inspector上に設定したインスタンスのコピーを生成しているらしい
			GameObject go = (GameObject)Instantiate(chapter.chapterPanel); 
			// Locked chapters are skipped but i is still passed as the chapter number, so wheel
			// positions and chapter numbers can differ.
			scrollList.AddItem(go, i);
		}

		// 要素が切り替わるコールバック
		scrollList.SetChangeValueDelegate(OnChangeChapter);
		// 要素を選択したコールバック
		scrollList.SetChangeStateDelegate(OnSelectChapter);

		// The delegates must be registered before this call, because its instant first step
		// activates an item and reports its chapter through the value delegate.
		scrollList.SetLastIndex();

		// シナリオ名表示
		scenarioName.Text = scenarioData.GetScenarioName(scenario);

		// 決定ボタン
		goButton.AddValueChangedDelegate(OnGoButton);

		// 戻るボタン
		backButton.AddValueChangedDelegate(OnBackButton);

		// 画面を黒くしてアニメーション
		FadeManager.Fade(Color.clear, fadeTime);

		SaveData.Save();
	}

	// チャプターが切り替わる瞬間
	bool OnChangeChapter(int ch)
	{
		// 新しくチャプター(ch)が選択されたことを記録
		currentChapter = ch;

		if (descriotion != null){
			// 説明文の変更
			ChapterData data = scenarioData.GetChapter(battleConfig.SelectedScenario, currentChapter);
			descriotion.Text = data.description;
		}

		// 収集パネルも変更
		if (chapterAchivement != null){
			chapterAchivement.Chapter = currentChapter;
		}

		return true;
	}

	// 戦闘開始ボタン
	void OnGoButton(IUIObject obj)
	{
		// The go button reuses the wheel's selection handler with the chapter the wheel last
		// settled on.
		OnSelectChapter(currentChapter);
	}

	// 戦闘開始ボタン
	bool OnSelectChapter(int index)
	{
		// BattleConfigに「選んだチャプター」を記録
		battleConfig.SelectedChapter = index;

		// 次に読み込むシーンを決める
		string nextScene = "DeckSelect";
		// In scenario 0, chapters 0 and 1 fill only the last two player slots with fixed
		// characters and chapter 2 fills all four; all three go to the pre-battle event, while
		// other chapters go to deck selection.
		if (battleConfig.SelectedScenario == 0 && index <= 2){
			// 東方スト指定の第一/第二/第三ステージはキャラクター決め打ち
			if (index <= 1){
				battleConfig.SetTeamMembers(0
					, null, null
					, new PermanentCharID(CharType.Reimu, 0), new PermanentCharID(CharType.Marisa, 0)
					);
			} else {
				// 特殊ステージ
				battleConfig.SetTeamMembers(0
					, new PermanentCharID(CharType.Cirno, 0), new PermanentCharID(CharType.Daiyousei, 0)
					, new PermanentCharID(CharType.Reimu, 0), new PermanentCharID(CharType.Marisa, 0)
					);
			}
			nextScene = "PreBattleEvent";		// イベントシーンに遷移
			battleConfig.SetupEventTriggers();	// イベントシーンを初期化
		}

		// チャプターデータ参照, 敵チーム設定
		ChapterData chapter = scenarioData.GetChapter(battleConfig.SelectedScenario, battleConfig.SelectedChapter);
		if (chapter != null){
			// The enemy team, stage and team name come from the chapter data and are skipped when
			// the chapter is not found.
			battleConfig.SetTeamMembers(1, chapter.team);
			battleConfig.StageName = chapter.sceneName;
			battleConfig.SetTeamName(1, chapter.teamName, false);	// 日本語で名前を上書き
		}

		// キャラクタ名をセットアップ
		battleConfig.SetTeamName(0, SaveData.GetPlayerName(), true);

		// フラグをクリアしておく
		EventData.ClearFlags();

		// 効果音再生
		if(soundManager)soundManager.DecideSE();

		// シーンチェンジコルーチン発動
		StartCoroutine(GoNextScene(nextScene, fadeTime));
		return true;
	}

	// 戻るボタン
	void OnBackButton(IUIObject obj)
	{
		// 効果音再生
		if(soundManager)soundManager.DecideSE();

		// シーンチェンジコルーチン発動
		StartCoroutine(GoNextScene("TitleMenu", fadeTime));
	}
	
	// シーンチェンジコルーチン
	IEnumerator GoNextScene(string scene, float fadeoutTime)
	{
		// Only the first request starts a transition, and later presses during the fade do
		// nothing; the flag is cleared after LoadLevel.
		if (isBusy == false)  {
			isBusy = true;

			// 画面を黒くする
			FadeManager.Fade(Color.black, fadeoutTime);

			// 黒くし終わるのを待ってからシーンチェンジ
			yield return new WaitForSeconds(fadeoutTime);
			Application.LoadLevel(scene);

			isBusy = false;
		}
	}
}
