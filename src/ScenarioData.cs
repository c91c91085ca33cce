/*
 * Holds the serialized scenario list, each scenario with its chapters, and answers count, name and
 * chapter lookups by index. Out-of-range lookups return an empty name or the shared emptyChapter
 * instead of throwing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// シナリオデータ
/// </summary>
//=========================================
public class ScenarioData : MonoBehaviour
{
	public Scenario[] scenarios = new Scenario[0];
	public ChapterData emptyChapter				= new ChapterData();

	//=============================================
	// Interface
	//=============================================
	public int GetScenarioCount()
	{
		return scenarios.Length;
	}
	//-------------------------------------
	public string GetScenarioName(int scenario)
	{
		if (0 <= scenario && scenario < GetScenarioCount())
		{
			return scenarios[scenario].name;
		}
		else
		{
			return string.Empty;
		}
	}
	//-------------------------------------
	public int GetChapterCount(int scenario)
	{
		// Unlike the other getters this indexes directly, so scenario must already be in range.
		return scenarios[scenario].chapters.Count;
	}
	//-------------------------------------
	public ChapterData GetChapter(int scenario, int chapter)
	{
		// The scenario check comes first, so GetChapterCount is only reached with a valid index.
		if (0 <= scenario && scenario < GetScenarioCount() &&
			0 <= chapter && chapter < GetChapterCount(scenario))
		{
			return scenarios[scenario].chapters[chapter];
		}
		else
		{
			// Every out-of-range request gets this same object, so a change made to it shows up
			// for all of them.
			return emptyChapter;
		}
	}


	//================================================================
	#region Scenario_Subclass
	//================================================================
	/// <summary>
	/// シナリオ
	/// </summary>
	[Serializable]
	public class Scenario
	{
		public string name						= string.Empty;
		public List<ChapterData> chapters		= new List<ChapterData>();
	}
	#endregion Scenario_Subclass
}
