/*
 * Presents chapter items as a wheel in which each item sits on a locator turned fanAngle degrees
 * further around RollingTable, and scrolling turns the table so the selected item faces front. The
 * turn is tweened by moving ScrollListAngle's x position with iTween and copying that x into the
 * table's z rotation on each update. While the wheel turns, the selected item is disabled and
 * input is ignored. On completion the item at index is enabled again and the value delegate
 * reports its chapter number, while clicking that item's button reports a selection through the
 * state delegate.
 */
using UnityEngine;
using System.Collections.Generic;

// 回転するリストメニュー
public class ChapterScrollList : MonoBehaviour {

	/// <summary>
	/// Pairs a wheel slot with its chapter number and button; a new item starts visible but
	/// disabled until a rotation completes on it.
	/// </summary>
	protected class ListItem {
		public int index;
		public GameObject go;
		public UIButton button;
		
		bool isEnable;
		bool isVisible;

		public ListItem(int index, GameObject go, EZValueChangedDelegate del, CustomListItemContainer container)
		{
			this.index = index;
			this.go = go;
			button = go.GetComponent<UIButton>();
			button.AddValueChangedDelegate(del);
			IsVisible = true;
			IsEnable = false;
			button.Container = container;
		}

		public bool IsEnable{
			get {
				return isEnable;
			}
			set {
				isEnable = value;
				button.controlIsEnabled = value;
			}
		}

		public bool IsVisible{
			get {
				return isVisible;
			}
			set {
				// The hierarchy is only reactivated or deactivated on a real change, so the
				// per-frame visibility updates during a tween skip the call.
				if (isVisible != value){
					go.SetActiveRecursively(value);
				}
				isVisible = value;
			}
		}
	}

	protected List<ListItem> listItems	= new List<ListItem>();

	// Inspector表示用
	public UIButton			UpButton;			// 上にスクロールさせるボタン
	public UIButton			DownButton;			// 下にスクロールさせるボタン
	public GameObject		RollingTable;		// listItemsが乗っているオブジェクト
	public GameObject		ScrollListAngle;	// Rollingを回す用
	public float			RotateTime = 0.5f;	// スクロール速度

	const int		fanAngle = 30;		// メッシュを何度分割しているか	
	CustomListItemContainer Container;	// Rolling上にあるボタンのみ反応させたいので

	ChangeStateDelegate		stateDel;
	ChangeValueDelegate		valueDel;

	/// <summary>
	/// Position in listItems, not the chapter number, which ListItem.index holds.
	/// </summary>
	int		index;			// 現在カーソルが合っている要素番号
	bool	isRotating;		// スクロール中はボタンを押せなくする
	float	currentAngle;

	#region Unity Functions

	void Awake()
	{
		// 初期角度
		currentAngle = 120;

		// Rollingの初期回転
		ScrollListAngle.transform.position = new Vector3(currentAngle, 0, 0);
		// ScrollListAngle's x position stores the wheel angle, and the table's z rotation mirrors
		// it, starting at 120 degrees.
		RollingTable.transform.localEulerAngles = new Vector3(0, 0, currentAngle);
	}

	void Start()
	{
		// ボタンにイベントハンドラを登録
		UpButton.AddValueChangedDelegate(OnUpButton);
		// Both scroll buttons start disabled; UpdateButtonState enables them once a rotation sets
		// an index.
		UpButton.controlIsEnabled = false;

		DownButton.AddValueChangedDelegate(OnDownButton);
		DownButton.controlIsEnabled = false;

		// Input from items that use this container is forwarded to OnClickDisableButton.
		Container = gameObject.AddComponent<CustomListItemContainer>();
		Container.AddInputDelegate(OnClickDisableButton);
		UpdateItemsVisibility();
	}

	#endregion

	//----------------------------------------------

	#region Public Functions

	// 要素のコールバック変更
	public void SetChangeStateDelegate(ChangeStateDelegate del_){
		stateDel = del_;
	}

	public void SetChangeValueDelegate(ChangeValueDelegate del_){
		valueDel = del_;
	}

	// 要素を追加する
	public void AddItem(GameObject item, int index)
	{
		// RollingTable上に扇状に並べるためのロケータを作る
		GameObject locator = new GameObject("Locator");
		Transform locatorTrans = locator.transform;
		locatorTrans.parent = RollingTable.transform;
		locatorTrans.localPosition = new Vector3(0, 0, -0.1f);
		// Each new item sits fanAngle degrees past the previous one, so the fourth item is at 90
		// degrees; the wheel angle for index n is n*-fanAngle, which turns that item back to 0.
		locatorTrans.localEulerAngles = new Vector3(0, 0, fanAngle*listItems.Count);

		// ローカル座標を保ったままロケータの子にする
		Transform itemTrans = item.transform;
		Vector3 localPos = itemTrans.localPosition;
		Vector3 localAngles = itemTrans.localEulerAngles;
		// Setting the parent keeps the world pose, so the saved local values are written back to
		// keep the item's layout relative to the locator.
		itemTrans.parent = locator.transform;
		itemTrans.localPosition = localPos;
		itemTrans.localEulerAngles = localAngles;

		listItems.Add(new ListItem(index, item, OnChapterButton, Container));
		UpdateItemsVisibility();
	}

	// 最後の要素まで回転させる
	public void SetLastIndex()
	{
		int last = listItems.Count - 1;
		isRotating = true;
		// Snaps instantly to the item before the last, then tweens one step onto the last, so the
		// list opens with a short roll onto the newest chapter; with a single item both calls
		// target index 0.
		RotateTable(Mathf.Max(0, last - 1), 0);
		RotateTable(last, RotateTime);
	}

	#endregion

	//----------------------------------------------

	#region Callback Functions

	void OnUpButton(IUIObject obj)
	{
		if (isRotating)return;

		// Up moves to a higher index, which is a more negative wheel angle.
		if (index+1 >= listItems.Count)return;

		RotateTable(index+1, RotateTime);
	}

	void OnDownButton(IUIObject obj)
	{
		if (isRotating) return;

		if (index <= 0) return;

		RotateTable(index-1, RotateTime);
	}

	void OnChapterButton(IUIObject obj)
	{
		// シーン選択を行ったのでデリゲートを呼ぶ
		if (stateDel != null){
			// Reports the chapter number of the item at index rather than looking up which object
			// sent the event.
			stateDel(listItems[index].index);
		}
	}

	#endregion

	//----------------------------------------------

	#region Protected Functions

	// 現在選択している要素を無効にする
	protected void DeactivateItem()
	{
		listItems[index].IsEnable = false;
	}

	// 現在選択している要素を有効にし、デリゲートを呼ぶ
	protected void ActivateItem()
	{
		listItems[index].IsEnable = true;
		if (valueDel != null){
			valueDel(listItems[index].index);
		}
	}

	// 見えている範囲の要素のみ表示する
	protected void UpdateItemsVisibility()
	{
		// Only items within about 90 degrees of the front, plus one on each side, are kept active;
		// for example, at angle -150 max is 240/30+1 = 9 and min is 60/30-1 = 1, so items 1 to 9
		// show, capped by the list size.
		int max = (int)Mathf.Min((currentAngle - 90)/-fanAngle + 1, listItems.Count);
		int min = (int)Mathf.Max((currentAngle + 90)/-fanAngle - 1, 0);
		for(int i = 0; i < listItems.Count; i++){
			listItems[i].IsVisible = min <= i && i <= max;
		}
	}

	protected int GetIndexByGameObject(GameObject go)
	{
		foreach(var item in listItems){
			if (item.go == go){
				// Returns the wheel position that is then passed to RotateTable.
				return listItems.IndexOf(item);
			}
		}
		// The position in the wheel, not the chapter number; -1 means the object is not one of the
		// list items.
		return -1;
	}

	#endregion

	//----------------------------------------------

	#region Private Functions

	void RotateTable(int nextIndex, float time)
	{
		isRotating = true;

		// 現在選択している要素を無効にする
		DeactivateItem();

		// 次に移る要素番号を割り当てる
		index = nextIndex;

		// ボタンの状態を更新する
		UpdateButtonState();

		// A zero time applies the angle at once and runs the completion step synchronously, so the
		// new item is already active when this returns.
		if (time != 0){
			// RollingTable0角度をindexの値に変更する
			iTween.MoveTo(ScrollListAngle,
			              iTween.Hash("x", nextIndex*-fanAngle,
			                          "time", time,
			                          "easetype", iTween.EaseType.easeOutBack,
			                          "onupdatetarget", gameObject,
			                          "onupdate", "OnUpdateRotation",
			                          "oncompletetarget", gameObject,
			                          "oncomplete", "OnCompleteRotation")
			              );
		} else {
			ScrollListAngle.transform.position = new Vector3(nextIndex*-fanAngle, ScrollListAngle.transform.position.y, ScrollListAngle.transform.position.z);
			currentAngle = ScrollListAngle.transform.position.x;
			// Mathf.Repeat wraps the negative angle into 0 to 360, so -60 becomes 300.
			RollingTable.transform.localEulerAngles = new Vector3(0, 0, Mathf.Repeat(currentAngle, 360));

			OnCompleteRotation();
		}
	}

	void OnUpdateRotation()
	{
		float prev = currentAngle;
		currentAngle = ScrollListAngle.transform.position.x;
		// Frames on which the tween has not moved the angle do no work.
		if (prev != currentAngle){
			UpdateItemsVisibility();

			// リングを回転させる
			RollingTable.transform.localEulerAngles = new Vector3(0, 0, Mathf.Repeat(currentAngle, 360));
		}
	}

	/// <summary>
	/// Visibility is refreshed at the final angle before activation, and isRotating is cleared
	/// last, so input stays blocked while the value delegate runs.
	/// </summary>
	void OnCompleteRotation()
	{
		UpdateButtonState();
		UpdateItemsVisibility();
		ActivateItem();
		isRotating = false;
	}

	// 上下ボタンの有効判定
	void UpdateButtonState()
	{
		UpButton.controlIsEnabled = index + 1 < listItems.Count;
		DownButton.controlIsEnabled = index > 0;
	}

	void OnClickDisableButton(ref POINTER_INFO ptr)
	{
		// 回転中は無効にしたい
		if (isRotating)return;

		switch(ptr.evt){
		case POINTER_INFO.INPUT_EVENT.PRESS:
		case POINTER_INFO.INPUT_EVENT.DRAG:
			if (ptr.hitInfo.collider == null){
				// ユーザ側で当たり判定つけているのでここに来てしまう
				// 下のコードに行ってしまうと、0番目のボタンに入ってしまうのを回避する為
				return;
			}

			// Maps the hit object to its wheel position; hits on anything that is not an item give
			// -1 and are ignored, and pressing the current item does nothing here.
			int candidate = GetIndexByGameObject(ptr.hitInfo.collider.gameObject);
			if (candidate >= 0 && candidate != index){
				// クリックした要素が現在の要素ではない場合、対象要素まで回転させる
				RotateTable(candidate, RotateTime);
			}
			break;
		default:
			break;
		}
	}

	#endregion

	//----------------------------------------------
}
