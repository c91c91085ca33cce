using UnityEngine;

/// <summary>
/// Identifies where a dragged deck card came from: the scrollable card list or a party member slot.
/// </summary>
public enum DeckDragDropDataType
{
    Unknown,
    ScrollList,
    MemberSlot
}

/// <summary>
/// Callback run when a card moves between deck slots; the bool result tells the caller whether the
/// move was accepted.
/// </summary>
public delegate bool DeckDragDropDelegate(int FromSlot, int ToSlot ,CharStatus Status);
/// <summary>
/// Gets the index of the entry whose state changed and returns whether the change was handled.
/// </summary>
public delegate bool ChangeStateDelegate(int index);
public delegate bool ChangeValueDelegate(int index);

/// <summary>
/// バフの効果対象
/// </summary>
public enum BuffTarget
{
	/// <summary>
	/// 敵パーティー1
	/// </summary>
	EnemyParty1,
	/// <summary>
	/// 敵パーティー2
	/// </summary>
	EnemyParty2,
	/// <summary>
	/// 敵パーティー3
	/// </summary>
	EnemyParty3,
	/// <summary>
	/// 敵拠点1
	/// </summary>
	Outpost1,
	/// <summary>
	/// 敵拠点2
	/// </summary>
	Outpost2,
	/// <summary>
	/// 敵本拠点
	/// </summary>
	Homebase,
	/// <summary>
	/// 敵全体
	/// </summary>
	EnemyAll,
	/// <summary>
	/// 味方拠点1
	/// </summary>
	FriendOutpost1,
	/// <summary>
	/// 味方拠点2
	/// </summary>
	FriendOutpost2,
	/// <summary>
	/// 味方本拠点
	/// </summary>
	FriendHomebase,
	/// <summary>
	/// 味方全体
	/// </summary>
	FriendAll
}
/// <summary>
/// スキルの種類
/// </summary>
public enum SkillType
{
	/// <summary>
	/// スキルなし
	/// </summary>
	SkillNone,
	/// <summary>
	/// カリスマ
	/// </summary>
	SkillCharisma,
	/// <summary>
	/// 隠密
	/// </summary>
	SkillStealth,
	/// <summary>
	/// 溜め
	/// </summary>
	SkillRejuvenation,
	/// <summary>
	/// 治療
	/// </summary>
	SkillHealing,
	/// <summary>
	/// 防御
	/// </summary>
	SkillIronWall,
	/// <summary>
	/// 斬撃
	/// </summary>
	SkillMelee,
	/// <summary>
	/// 弾幕
	/// </summary>
	SkillScatteringBullet,
	/// <summary>
	/// 大弾
	/// </summary>
	SkillBigBullet,
}

/// <summary>
/// キャラの種類
/// </summary>
public enum CharType
{
	/// <summary>
	/// 脳足りん少女
	/// </summary>
	Reimu,			
	/// <summary>
	/// 白黒魔女
	/// </summary>
	Marisa,			
	/// <summary>
	/// Members after this one carry no summary comment; all these values share one enum, so
	/// inserting or reordering members changes the numeric value of every later one.
	/// </summary>
	Rumia,			
	/// <summary>
	/// 大妖精
	/// </summary>
	Daiyousei,		
	Cirno,			
	Meirin,			
	Koakuma,		
	Patchouli, 
	Sakuya,			
	Remilia, 
	Frandre, 
	Letty, 
	Tyen, 
	Alice, 
	Lilywhite, 
	Runasa, 
	Meruran, 
	Ririka,
	Youmu,
	Yuyuko,
	Ran,
	Yukari,
	Suika,
	ZakoBlue,
	ZakoGreen,
	ZakoRed,
}
