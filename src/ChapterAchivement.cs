/*
 * Shows the collection progress of one chapter: a textured panel per achievement, a percentage
 * text, and face icons for the first achievement not yet opened, with a cursor marking that panel.
 * Setting Chapter drives the whole refresh from EventData and SaveData, so Scenario has to be set
 * before it because its setter refreshes nothing. Clicking a panel's child button calls
 * ChangeCurrent, which shows that achievement's cast instead.
 */
using UnityEngine;

public class ChapterAchivement : MonoBehaviour {
	// Inspector表示用
	public SpriteText AchivementRatioText;
	public AchivementPanel[] AchivementPanels;
	public GameObject		Cursor;
	public DeckDisplayIcon[]	FaceIcons;

	int		scenario;
	int		chapter;
	int		eventIndex;
	/// <summary>
	/// Default cursor offset under a panel; Awake replaces it with the cursor's own local position
	/// from the scene when a cursor is assigned.
	/// </summary>
	Vector3	cursorPos = new Vector3(0, 0, -0.1f);

	//----------------------------------------------

	#region Members

	public int Scenario {
		get { return scenario; }
		set { scenario = value;}
	}

	public int Chapter {
		get { return chapter; }
		set {
			chapter = value;

			// テクスチャパネル更新
			UpdateAchivementPanels();

			// 現在の収集イベントを調べる
			eventIndex = FindCurrentEventIndex();
			UpdateFaceIcons();

			// 収集率表示
			if (AchivementRatioText != null){
				AchivementRatioText.Text = string.Format("{0:F2}%", CalcAchivementRatio());
			}
		}
	}

	#endregion

	//----------------------------------------------

	#region Unity Functions

	void Awake()
	{
		if (Cursor != null){
			cursorPos = Cursor.transform.localPosition;
		}

		HideFaceIcons();

		// 全ての収集パネルのボタンコールバック登録
		int i = 0;
		foreach(var panel in AchivementPanels){
			// Copied on each pass so every closure captures its own panel number rather than the
			// shared counter, which would end at the panel count.
			int index = i;
			var button = panel.GetComponentInChildren<UIButton>();
			button.SetValueChangedDelegate(delegate(IUIObject obj){ChangeCurrent(index);});
			i++;
		}
	}

	void Start()
	{
	}

	#endregion

	//----------------------------------------------

	#region Public Functions

	public void ChangeCurrent(int index)
	{
		int num = EventData.GetAchivementNum(scenario, chapter);
		// Clamped to the panel count, so an index past the displayed panels is rejected even when
		// the chapter has more achievements.
		num = System.Math.Min(num, AchivementPanels.Length);

		// num-1番目までは選択可能にしてみる
		if (0 <= index && index < num){
			if (eventIndex != index){
				eventIndex = index;
				UpdateFaceIcons();
			}
		}
	}
	#endregion

	//----------------------------------------------

	#region Private Functions

	void UpdateAchivementPanels()
	{
		int num = EventData.GetAchivementNum(scenario, chapter);
		int i = 0;
		foreach(var panel in AchivementPanels){
			// パネルの状態を変更
			if (i < num){
				panel.state = SaveData.IsAchivementOpened(scenario, chapter, i) ? AchivementPanel.State.Open : AchivementPanel.State.Close;
			} else {
				// Panels past the chapter's achievement count use offTexture, and they are hidden
				// when that texture is unset.
				panel.state = AchivementPanel.State.None;
			}
			i++;
		}
	}

	// 現在の収集イベント番号を取得(-1なら全て獲得済)
	int FindCurrentEventIndex()
	{
		// Stays -1 when every achievement covered by a panel is opened; achievements beyond
		// AchivementPanels.Length are not checked here.
		int index = -1;

		int num = EventData.GetAchivementNum(scenario, chapter);
		for(int i = 0; i < System.Math.Min(num, AchivementPanels.Length); i++){
			if (SaveData.IsAchivementOpened(scenario, chapter, i) == false){
				index = i;
				break;
			}
		}

		return index;
	}

	public float CalcAchivementRatio()
	{
		int num = EventData.GetAchivementNum(scenario, chapter);
		// Unlike FindCurrentEventIndex, this counts every achievement and is not clamped to the
		// panel count; for example, 3 opened out of 8 gives 37.5, which is shown as "37.50%".
		if (num <= 0)return 100f;	// 0割り対策

		int n = 0;
		for(int i = 0; i < num; i++){
			if (SaveData.IsAchivementOpened(scenario, chapter, i)){
				n++;
			}
		}

		return n*100.0f/num;
	}

	void UpdateFaceIcons()
	{
		// A -1 index means nothing is left to collect, so icons and cursor are hidden; otherwise
		// each icon gets the cast entry for eventIndex at its slot number.
		if (eventIndex < 0){
			HideFaceIcons();
		} else {
			// FaceIconsの再構成
			ShowCursor();
			int i = 0;
			foreach(var icon in FaceIcons){
				icon.Status = EventData.GetCast(scenario, chapter, eventIndex, i);
				i++;
			}
		}
	}

	void HideFaceIcons()
	{
		// カーソルを非表示
		HideCursor();

		// FaceIconsを非表示
		foreach(var icon in FaceIcons){
			icon.Hide(true);
		}
	}

	void ShowCursor()
	{
		if (Cursor == null)return;

		if (0 <= eventIndex && eventIndex < AchivementPanels.Length){
			// AchivementPanelから見た位置にCursorを移動
			Cursor.transform.parent = AchivementPanels[eventIndex].transform;
			Cursor.transform.localPosition = cursorPos;
			Cursor.renderer.enabled = true;
		} else {
			// カーソルを非表示
			HideCursor();
		}
	}

	void HideCursor()
	{
		if (Cursor == null)return;

		Cursor.renderer.enabled = false;
	}
	#endregion
}
