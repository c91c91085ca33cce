/*
 * Overwrites the save file on scene start with a freshly initialised file plus whichever unlock
 * groups the three toggles select. Chapters and achievements are opened for every scenario and
 * chapter that ScenarioData lists, with achievements running up to EventData's count for each
 * chapter. Characters come from charOpenList.
 */
using UnityEngine;


/// <summary>
/// プレイ時に、全解放されたセーブデータを再現する
/// </summary>
public class SaveDataTweaker : MonoBehaviour
{
	public bool ChapterFullOpen;
	public bool CharFullOpen;
	public bool AchivementFullOpen;

	public ScenarioData scenarioData;
	/// <summary>
	/// Constructed with true, though Save reinitialises it before every write.
	/// </summary>
	public SaveFile saveFile = new SaveFile(true);

	public CharType[] charOpenList = new CharType[]
	{
		CharType.Reimu,
		CharType.Marisa,

		CharType.Rumia,
		CharType.Daiyousei,
		CharType.Cirno,
		CharType.Meirin,
		CharType.Koakuma,
		CharType.Patchouli,
		CharType.Sakuya,
		CharType.Remilia,
		CharType.Frandre,
	};

	void Start()
	{
		Save();
	}

	/// <summary>
	/// 現在のゲーム進行度に関係なく、全解放する形でデータをセーブする
	/// </summary>
	public void Save()
	{
		//内部データの初期化
		saveFile.Init();

		// Init runs first, so nothing from an earlier save carries over; with all three toggles
		// off, a freshly initialised file is written.
		if (ChapterFullOpen) OpenFullChapter();
		if (CharFullOpen) OpenFullChar();
		if (AchivementFullOpen) OpenFullAchivement();

		//データのセーブ
		saveFile.Save();
		print("SaveData is saved");
	}

	/// <summary>
	/// 全てのチャプターを開放する
	/// </summary>
	void OpenFullChapter()
	{
		for (int scenario = 0; scenario < scenarioData.GetScenarioCount(); scenario++)
		{
			for (int chapter = 0; chapter < scenarioData.GetChapterCount(scenario); chapter++)
			{
				saveFile.chapterFlags[(short)scenario, chapter] = true; //開放フラグを立てる
			}
		}
	}

	/// <summary>
	/// 全てのキャラ・機体を開放する
	/// </summary>
	void OpenFullChar()
	{
		foreach (var charType in charOpenList)
		{
			// Each character is tried with two variants; a negative index means that
			// combination has no entry and is skipped.
			for (int ex = 0; ex < 2; ex++)
			{
				var index = CharDataList.IndexOf(charType, ex);
				if (index >= 0) saveFile.UnlockChar(index);
			}
		}
	}

	/// <summary>
	/// 全てのアチーブメントを開放する
	/// </summary>
	void OpenFullAchivement()
	{
		for (int scenario = 0; scenario < scenarioData.GetScenarioCount(); scenario++)
		{
			for (int chapter = 0; chapter < scenarioData.GetChapterCount(scenario); chapter++)
			{
				var num = EventData.GetAchivementNum(scenario, chapter);
				for (int achivement = 0; achivement < num; achivement++)
				{
					// Opens event flags 0 through num - 1; a count of 0 leaves that chapter's
					// flags untouched.
					saveFile.OpenEventFlag(scenario, chapter, achivement);
				}
			}
		}
	}
}
