using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 軍人キャラのパラメータ永続化データ
/// </summary>
public sealed class CharDB : MonoBehaviour {
	[System.Serializable]
	public class ID { // Serializable for EXT debug
		//========================================
		// ID
		//========================================
		public int model;
		public int status;

		//========================================
		public ID() {
			this.model  = this.status = 0;
		}
		public ID(int model, int status) {
			this.model  = model;
			this.status = status;
		}

		public bool IsSame(ID other) {
			return (this.model == other.model) && (this.status == other.status);
		}
		public bool IsSameModel(ID other) {
			return (other != null) && (other.model == this.model);
		}
		public static bool IsSameModel(ID lhs, ID rhs) {
			return (lhs != null) && (rhs != null) && (lhs.model == rhs.model);
		}
	}

	//----------------------------------------
	// DB本体
	//----------------------------------------
	public List<BaseCharData> data;

	//========================================
	// Unityイベント監視対象
	//========================================
	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake() {
		// Keeps the list the scene gives it; only an empty database starts with one default entry,
		// so model index 0 is always valid.
		if (this.data == null || this.data.Count == 0) this.data = new List<BaseCharData>(new BaseCharData[] { new BaseCharData() });
	}

	//========================================
	// DB操作
	//========================================
	//--------------------
	// 全体情報
	//--------------------
	/// <summary>
	/// 登録キャラの数を返す
	/// </summary>
	/// <returns>登録キャラの数</returns>
	public int GetModelCount() {
		return this.data.Count;
	}
	/// <summary>
	/// model.statusに応じた素体の数を返す
	/// </summary>
	/// <returns>model.statusに応じた素体の数</returns>
	/// <param name="model">キャラIndex</param>
	public int GetStatusCount(int model) {
		return this.data[model].charStatus.Count;
	}

	//--------------------
	// 抽出
	//--------------------
	/// <summary>
	/// 指定モデルのステータス情報を取得する。
	/// </summary>
	/// <returns>キャラの基本ステータス</returns>
	/// <param name="charID">charID.model = キャラIndex、charID.status = 素体Index</param>
	public CharStatus GetCharStatus(ID charID) {
		return this.GetCharStatus(charID.model, charID.status);
	}
	/// <summary>
	/// 指定モデル・素体のステータス情報を取得する。
	/// </summary>
	/// <returns>キャラの基本ステータス</returns>
	/// <param name="baseIndex">キャラIndex</param>
	/// <param name="statusIndex">素体Index</param>
	public CharStatus GetCharStatus(int baseIndex, int statusIndex) {
		// Stamps the ID and back reference onto the shared entry each time it is read, so callers
		// can find its model and names.
		var status = this.data[baseIndex].charStatus[statusIndex];
		status.charID = new ID(baseIndex, statusIndex);
		status.baseChar = this.data[baseIndex];
		return this.data[baseIndex].charStatus[statusIndex];
	}

	//--------------------
	// インスタンス化
	//--------------------
	/// <summary>
	/// 指定キャラのインスタンスを作成。
	/// </summary>
	/// <returns>キャラオブジェクト</returns>
	/// <param name="charID">charID.status = 素体Index、charID.model = キャラIndex</param>
	public GameObject InstantiateChar(ID charID) {
		return this.InstantiateChar(charID.model, charID.status);
	}
	/// <summary>
	/// 指定キャラのインスタンスを作成。
	/// </summary>
	/// <returns>キャラオブジェクト</returns>
	/// <param name="baseIndex">キャラIndex</param>
	/// <param name="statusIndex">素体Index</param>
	public GameObject InstantiateChar(int baseIndex, int statusIndex) {
		var charStatus = this.GetCharStatus(baseIndex, statusIndex);
		// モデルデータのAgent作成
		var agent = Object.Instantiate(charStatus.model) as GameObject;

		// Every spawned model gets a PlayerChar holding the shared CharStatus, not a copy.
		var player = agent.AddComponent<PlayerChar>(); // スクリプト割り当て
		player.baseStatus = charStatus;

		return agent;
	}
}
