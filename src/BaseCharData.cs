/*
 * Serializable per-character record holding a model prefab, name and ruby strings, a name-plate
 * texture and a status list that starts with one default CharStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 指定キャラの基本データ
/// </summary>
[System.Serializable]
public class BaseCharData {
	// キャラ情報
	public GameObject model;
	public string name = string.Empty;
	public string ruby = string.Empty;

	// 名前プレート画像
	public Texture2D namePlate;

	// キャラの素体情報
	public List<CharStatus> charStatus = new List<CharStatus>(new CharStatus[] {
		new CharStatus()
	});
}
