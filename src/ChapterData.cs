/*
 * Serializable record of one chapter: its panel object, its text fields, the game scene it uses,
 * and a team lineup that holds six slots by default.
 */
using System;
using UnityEngine;


/// <summary>
/// チャプターの内容（メッセージ、メンバー構成）
/// </summary>
[Serializable]
public class ChapterData
{
	public GameObject chapterPanel;

	public string title = string.Empty;         //メッセージ
	public string description = string.Empty;   //説明
	public string teamName = string.Empty;      //担当チーム名
	public string sceneName = string.Empty;     //使用ゲームシーン名

	public PermanentCharID[] team = new PermanentCharID[6]; //チーム編成
}
