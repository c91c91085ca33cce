/*
 * Serializable stats and assets for one body of a character. CharDB.GetCharStatus fills in charID
 * and baseChar, and name, ruby and the default model are read through baseChar.
 */
using System;
using UnityEngine;

/// <summary>
/// 指定キャラの素体情報
/// </summary>
[System.Serializable]
public class CharStatus {
	// ベースとなるデータ
	public CharDB.ID charID;
	public BaseCharData baseChar;

	// 名前とルビ
	public string name {
		// Gives empty strings until baseChar is assigned.
		get { return (this.baseChar != null) ? this.baseChar.name : string.Empty; }
	}
	public string ruby {
		get { return (this.baseChar != null) ? this.baseChar.ruby : string.Empty; }
	}

	// 素体情報
	public Texture2D paperdoll; // 着せ替えの人形
	public GameObject model { // キャラオブジェクト
		// Null without baseChar; otherwise exModel overrides the shared model of the base
		// character.
		get { return (this.baseChar == null) ? null : (this.exModel != null) ? this.exModel : this.baseChar.model; }
	}
	public GameObject exModel;
	/// <summary>
	/// BattleChar.SetTeamID indexes bulletType by team id, so index 0 is team 0's shot and index 1
	/// is team 1's.
	/// </summary>
	public Texture2D[] faceIcon; // 必ず7枚持たせる

	// 射撃アニメーション
	public GameObject[] bulletType; // 必ず2種類設定する
	// 決め技
	public GameObject speca;
	public string charSpecaText = string.Empty;
	// スキル
	public SkillType[] skill;

	public string charDescText = string.Empty;
	public Texture2D charDescTexture;

	// 基本ステータス
	public float cost    = 20.0f;
	/// <summary>
	/// Defaults match the examples used by BattleActor.Status: a party of two default bodies costs
	/// 40 and has 1000 HP.
	/// </summary>
	public float hp      = 500.0f;
	public float attack  = 50.0f;
	public float defense = 50.0f;
	public float intellect = 50.0f;
	public float range   = 3.0f;
	public float speed   = 3.0f;
}
