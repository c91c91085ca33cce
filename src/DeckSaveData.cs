/*
 * Stores one saved deck as six character indices and a save time, and isDirty marks changes that
 * still need writing. Save and a real Clean set the flag, and DoneSave clears it. Load turns the
 * indices back into statuses, using the empty status for an empty deck and for each slot whose
 * index SaveData does not report as unlocked.
 */
using UnityEngine;
using System;

[Serializable]
public class DeckSaveData {
	public bool isEmpty;
	public int[] member = new int[6];		// CharDataのインデックス
	public DateTime dateTime;			// 時刻

	/// <summary>
	/// Kept out of serialization, so a deck read back from storage starts with no pending write.
	/// </summary>
	[NonSerialized]
	bool isDirty;

	//----------------------------------------------
	// プロパティ
	//----------------------------------------------

	public bool IsEmpty {
		get { return isEmpty; }
	}

	// 保存が必要かどうかを調べる
	public bool IsDirty {
		get { return isDirty; }
	}
	
	//----------------------------------------------
	// Public Functions
	//----------------------------------------------

	public DeckSaveData()
	{
		cleanImpl();
	}

	// 保存完了フラグ
	public void DoneSave()
	{
		isDirty = false;
	}

	// 空に初期化
	public void Clean()
	{
		// An already empty deck is left untouched and not marked dirty, so clearing twice causes
		// no extra write.
		if (isEmpty == false){
			cleanImpl();
			isDirty = true;
		}
	}

	public void Save(DeckMember[] memberSlot)
	{
		// memberSlot needs at least six entries; empty slots are stored as -1.
		for(int i = 0; i < 6; i++){
			CharStatus status = memberSlot[i].Status;
			if (status.IsEmpty() == false){
				member[i] = CharDataList.IndexOf(status.charID);
			} else {
				member[i] = -1;	// 空データ
			}
		}

		dateTime = DateTime.Now;

		isEmpty = false;
		isDirty = true;	// 汚れた
	}

	public CharStatus[] Load()
	{
		CharStatus[] statuses = new CharStatus[6];
		for(int i = 0; i < 6; i++){
			statuses[i] = CharDBHolder.emptyStatus;
		}

		if (isEmpty){
			return statuses;
		}

		for(int i = 0; i < 6; i++){
			int index = member[i];
			if (SaveData.IsCharUnlocked(index)){
				statuses[i] = CharDBHolder.GetStatus(CharDataList.data[index]);
			} else {
				// アンロックしていない
				statuses[i] = CharDBHolder.emptyStatus;
			}
		}

		return statuses;
	}

	// 保存日時を文字列で取得
	public string GetDate()
	{
		return isEmpty ? "Empty" : dateTime.ToString("yyyy/MM/dd HH:mm:ss");
	}

	//----------------------------------------------
	// Private Functions
	//----------------------------------------------

	// 中身を空に初期化する(何もしていない時と同じ状態)
	private void cleanImpl()
	{
		isEmpty = true;

		for(int i = 0; i < 6; i++){
			member[i] = -1;	// 空データ
		}
	}
}
