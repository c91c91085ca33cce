/*
 * オブジェクトのマテリアルを切り替える機能
 * テクスチャ総収集率における個々の収集状態表示
 */
using UnityEngine;

// テクスチャの切り替え機能
public class AchivementPanel : MonoBehaviour {
	/// <summary>
	/// None means the slot has no event; Open and Close mark whether a collected event is obtained.
	/// </summary>
	public enum State
	{
		None = 0,
		Open,
		Close,
	}

	public State state{get{return state_;}set{ChangeState(value);}}

	public Texture offTexture;
	public Texture openedTexture;
	public Texture closedTexture;

	State state_;

	public void Awake()
	{
		// 最初は非表示にしておく
		Hide(true);
	}

	public void ChangeState(State s)
	{
		// Setting the same state again does nothing, so the texture is never reassigned without
		// need.
		if (state_ == s)return;

		state_ = s;
		if (renderer != null){
			Texture tex = null;

			switch(s){
			case State.None:
				tex = offTexture;
				break;
			case State.Open:
				tex = openedTexture;
				break;
			case State.Close:
				tex = closedTexture;
				break;
			}

			renderer.material.mainTexture = tex;

			// A state whose texture slot is empty hides the panel instead of drawing a blank.
			Hide(tex == null);
		}
	}

	public void Hide(bool tf)
	{
		if (renderer != null){
			renderer.enabled = !tf;
		}
	}
}
