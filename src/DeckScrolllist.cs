/*
 * Keeps the deck screen's scrollable character list. Each CharStatus gets one instantiated prefab
 * row, held in itemList with a hide flag, and the scroll list shows only the rows that are not
 * hidden, in itemList order. The sort-key and direction buttons reorder itemList with ItemComparer
 * and rebuild the scroll list. RemoveItem and RestoreItem hide and reinsert rows without dropping
 * them from itemList. The value toggle sets which stat every visible row displays and also serves
 * as a sort key. Drag-drop and tap events from the rows come back through OnDragDrop to whatever
 * delegate SetDragDropDelegate registered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DeckScrolllist : MonoBehaviour {
    /// <summary>
    /// Sort keys. Hp through Speed double as the stat shown by the value toggle, and
    /// FindVariableState matches these names against the toggle's state names.
    /// </summary>
    private enum SortBy {
        Id,
        Name,
        Cost,
        Hp,
        Attack,
        Defense,
        Intellect,
        Range,
        Speed,
    }
    
    public UIButton sortByCostButton;
    public UIStateToggleBtn sortByValueButton;
    public UIButton sortByNameButton;
    
    public UIButton sortAscButton;
    public UIButton sortDescButton;
    public UIButton sortResetButton;
    
    public UIButton listBase = null;

    public AudioClip sortButtonSE;
    public GameObject scrollItemPrefab;

    private UIScrollList scrollList;
    private DeckDragDropDelegate del = null;
    /// <summary>
    /// Stat chosen on the value toggle: both the value shown on each row and the key used when the
    /// toggle is pressed. It stays Attack until Start reads the toggle's state.
    /// </summary>
    private SortBy variableSortType = SortBy.Attack;
    /// <summary>
    /// Active sort key; left unassigned, it starts as Id, the first enum member.
    /// </summary>
    private SortBy sortType;
    /// <summary>
    /// For Id and Name, true means ascending; for stat keys, true puts larger values first (see
    /// ItemComparer).
    /// </summary>
    private bool sortDirectionAsc = true;
    
    /// <summary>
    /// Every row ever added, hidden ones included; its order after the last Sort is the order the
    /// scroll list uses.
    /// </summary>
    private List<ListItem> itemList = new List<ListItem>();
    
    //---------------------------------------------------------------------------------
    /*
     * ListItem
     */
    private class ListItem {
        public CharStatus status;
        public GameObject go;
        public bool hide; // 表示/非表示の切り替え
        public ListItem (CharStatus status_, GameObject go_) {
            status = status_;
            go = go_;
            hide = false;
        }
    }
    //---------------------------------------------------------------------------------
    /*
     * ItemComparer
     */
    private class ItemComparer : IComparer<ListItem> {
        private int orderScale;
        private SortBy type;
        private System.Reflection.FieldInfo fi;

        private ItemComparer () {}
        /// <summary>
        /// The direction flag is inverted for Id and Name so that both read low-to-high when order
        /// is true. Stat keys look up the public CharStatus field of that name for Compare to read
        /// by reflection.
        /// </summary>
        public ItemComparer (bool order, SortBy type_) {
            type = type_;
            fi = null;
            System.Type clz = typeof (CharStatus);
            switch (type) {
            case SortBy.Name:
                order = !order;
                break;
            case SortBy.Cost:
                fi = clz.GetField ("cost");
                break;
            case SortBy.Hp:
                fi = clz.GetField ("hp");
                break;
            case SortBy.Attack:
                fi = clz.GetField ("attack");
                break;
            case SortBy.Defense:
                fi = clz.GetField ("defense");
                break;
            case SortBy.Intellect:
                fi = clz.GetField ("intellect");
                break;
            case SortBy.Range:
                fi = clz.GetField ("range");
                break;
            case SortBy.Speed:
                fi = clz.GetField ("speed");
                break;
            default:
                order = !order; // Idソートは登場順
                break;
            }
            orderScale = order ? 1 : -1;
        }
        /// <summary>
        /// Every key compares y against x, so with orderScale 1 the larger value comes first:
        /// attack 5 against 3 gives Sign(3 - 5) = -1, and the 5 sorts ahead. Stat fields are
        /// unboxed as float, so each named field must be declared float. Ties, in either direction,
        /// fall back to model * 100 + status ascending, so model 2 status 1 (201) precedes model 2
        /// status 3 (203).
        /// </summary>
        public int Compare (ListItem x, ListItem y) {
            if (x == y) {
                return 0;
            }
            int rv = 0;
            if (type == SortBy.Id) {
                rv = y.status.charID.model - x.status.charID.model;
            } else if (type == SortBy.Name) {
                rv = y.status.ruby.CompareTo (x.status.ruby);
            } else {
                // フィールドを使ってアクセス
                rv = System.Math.Sign ((float)fi.GetValue (y.status) - (float)fi.GetValue (x.status));
            }
            if (rv != 0) {
                return rv * orderScale;
            } else {
                return (x.status.charID.model * 100 + x.status.charID.status) - (y.status.charID.model * 100 + y.status.charID.status);
            }
        }
    }
    //---------------------------------------------------------------------------------
    
    
    // Use this for initialization
    public void Start () {
        // Binds the sort buttons and reads the toggle's current state so rows show that stat.
        // listBase gets an empty DeckDragDropData so it can take part in drag and drop.
        scrollList = gameObject.GetComponent<UIScrollList> ();
        //---------------------
        // ドラッグドロップに登録する
        listBase.Data = new DeckDragDropData (null);
        //
        // Sort Buttons
        RegisterButtonInvoke (sortByCostButton, "OnSortByCost");
        // The toggle gets two hooks: value changes pick a new stat, and raw taps are screened
        // first by OnInputValueToggle.
        sortByValueButton.AddValueChangedDelegate(new EZValueChangedDelegate(OnSortByValueToggle));
        sortByValueButton.SetInputDelegate(new EZInputDelegate(OnInputValueToggle));
        variableSortType = FindVariableState(sortByValueButton.StateName);
        ChangeValueType ();
        RegisterButtonInvoke (sortByNameButton, "OnSortByName");
        //
        // Order Buttons
        RegisterButtonInvoke (sortAscButton, "OnAscButton");
        RegisterButtonInvoke (sortDescButton, "OnDescButton");
        RegisterButtonInvoke (sortResetButton, "OnResetButton");
    }
    
    public void SetDragDropDelegate (DeckDragDropDelegate del_) {
        del = del_;
    }
    /// <summary>
    /// Makes the button call the named method on this component, so the strings must match the
    /// handler names below.
    /// </summary>
    private void RegisterButtonInvoke (UIButton button, string methodName) {
        button.scriptWithMethodToInvoke = this;
        button.methodToInvoke = methodName;
    }
    //---------------------------------------------------------------------------------
    //
    // Sort func.
    //
    
    private void OnAscButton () {
        audio.PlayOneShot(sortButtonSE);
        // Only resorts when the direction actually changes; the sound plays either way.
        if (!sortDirectionAsc) {
            sortDirectionAsc = true;
            Sort ();
        }
    }
    private void OnDescButton () {
        audio.PlayOneShot(sortButtonSE);
        if (sortDirectionAsc) {
            sortDirectionAsc = false;
            Sort ();
        }
    }
    private void OnResetButton () {
        audio.PlayOneShot(sortButtonSE);
        // Reset means ascending Id order; nothing is rebuilt when both are already set.
        if (!sortDirectionAsc || sortType != SortBy.Id) {
            sortDirectionAsc = true;
            sortType = SortBy.Id;
            Sort ();
        }
    }

    private void OnSortByCost () {
        // The first press switches to Cost and keeps the current direction; pressing again while
        // already on Cost flips the direction.
        if (sortType != SortBy.Cost) {
            sortType = SortBy.Cost;
            // Defaultは昇順
        } else {
            sortDirectionAsc = !sortDirectionAsc;
        }
        audio.PlayOneShot(sortButtonSE);
        Sort ();
    }

    /// <summary>
    /// Fires when the toggle moves to a new state. The new stat becomes both the displayed value on
    /// every visible row and the active sort key.
    /// </summary>
    private void OnSortByValueToggle(IUIObject obj) {
        if (ReferenceEquals (obj, sortByValueButton)) {
            variableSortType = FindVariableState(sortByValueButton.StateName);
            ChangeValueType ();
            audio.PlayOneShot(sortButtonSE);
            sortType = variableSortType;
            Sort ();
        }
    }
    // 順序反転ケア
    private void OnInputValueToggle(ref POINTER_INFO ptr) {
        // A tap while the list is sorted by something else only switches sorting to the stat
        // already shown. Changing evt to NO_CHANGE keeps the toggle from also treating that tap as
        // a press.
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && sortType != variableSortType) {
            audio.PlayOneShot(sortButtonSE);
            sortType = variableSortType;
            Sort ();
            ptr.evt = POINTER_INFO.INPUT_EVENT.NO_CHANGE;
        }
    }

    private SortBy FindVariableState (string name) {
        // Matches the toggle's state name against the enum names; an unmatched name yields Attack.
        foreach (SortBy type in System.Enum.GetValues(typeof(SortBy))) {
            if (type.ToString () == name) {
                return type;
            }
        }
        return SortBy.Attack; // Default
    }
    
    private void OnSortByName () {
        if (sortType != SortBy.Name) {
            sortType = SortBy.Name;
            // Defaultは昇順
        } else {
            sortDirectionAsc = !sortDirectionAsc;
        }
        audio.PlayOneShot(sortButtonSE);
        Sort ();
    }
    
    /// <summary>
    /// Rebuilds the view from scratch. The selection is saved, the scroll list emptied, itemList
    /// sorted, and only non-hidden rows are re-added in order before the selection is put back.
    /// Hidden rows are sorted too, so RestoreItem later finds them at their sorted place.
    /// </summary>
    public void Sort () {
        IUIListObject tmpSelected = scrollList.SelectedItem;
        scrollList.ClearList (false);
        itemList.Sort (new ItemComparer (sortDirectionAsc, sortType));
        foreach (ListItem item in itemList) {
            if (!item.hide) {
                item.go.SetActiveRecursively(true); // AddItemする前にこれしないと表示が崩れる
                scrollList.AddItem (item.go);
            }
        }
        scrollList.SelectedItem = tmpSelected;
    }
    //---------------------------------------------------------------------------------
    //
    // Public API
    //

    /// <summary>
    /// アイテムを追加する
    /// </summary>
    /// <param name="status">Status.</param>
    public void AddItem (CharStatus status) {
        // もし既に登録されていたら、隠れていたら表示処理、していなければ何もしない
        if (RestoreItemIfExist (status)) {
            // A status already in itemList never gets a second row.
            return;
        }
        // アイテムが未登録だったら新規に登録
        GameObject go = (GameObject)Instantiate (scrollItemPrefab);
        // prefabには子要素にあるようにバインドする
        DeckScrolllistItem item = go.GetComponent<DeckScrolllistItem> ();
        if (item != null) {
            // Init has to run before Status is set, because setting Status writes into the
            // drag-drop data Init creates. The row's drag-drop and tap events are routed back to
            // OnDragDrop.
            item.Init();
            item.Status = status;
            item.SetDragDropDelegate (new DeckDragDropDelegate (OnDragDrop));
        }
        // New rows are appended to both itemList and the scroll list, so the two keep the same
        // order until the next Sort.
        itemList.Add (new ListItem (status, go));
        scrollList.AddItem (go);
    }
    
    /// <summary>
    /// 隠して残っていたアイテムを復元する
    /// </summary>
    protected bool RestoreItemIfExist (CharStatus status) {
        // Returns true whenever the status is already known, hidden or shown, so AddItem skips
        // creating it.
        ListItem item = itemList.Find(p => p.status == status);
        if (item == null) { // なければ処理なし
            return false;
        }
        if (item.hide) { // 非表示状態なら復元して戻る
            RestoreItem (status);
        }
        return true;
    }
    
    /// <summary>
    /// アイテムを表署に復元する
    /// </summary>
    public void RestoreItem (CharStatus status) {
        // 何番目か調べる
        int index = 0;
        // index counts the visible rows that precede the status in itemList, which is its position
        // in the scroll list. With rows A (shown), B (hidden), C (shown) and D, restoring D
        // inserts it at 2.
        foreach (ListItem item in itemList) {
            if (item.status == status) {
                item.hide = false;
                item.go.SetActiveRecursively(true);
                UIListItem listItem = item.go.GetComponent<UIListItem>();
                scrollList.InsertItem (listItem, index, true);
                ChangeValueType(item.go); // 新規アイテムにtypeを合わせる
                return;
            }
            if (!item.hide) {
                index++;
            }
        }
    }
    
    /// <summary>
    /// アイテムを隠す
    /// </summary>
    public void RemoveItem (CharStatus status) {
        ListItem item = itemList.Find (p => p.status == status);
        // A row that is already hidden is ignored. The entry stays in itemList with hide set, so
        // Sort skips it until RestoreItem clears the flag.
        if (item != null && !item.hide) {
            item.hide = true;
            UIListItem listItem = item.go.GetComponent<UIListItem>();
            scrollList.RemoveItem (listItem, false, true);
            // itemを削除したときにitemsからも削除しないのは復元で使うため
        }
    }
    
    /// <summary>
    /// 選択中アイテムの差し替え
    /// </summary>
    /// <param name="status">Status.</param>
    public void SetSelectedItem (CharStatus status) {
        // from http://stackoverflow.com/a/2634638
        int index = itemList.Where (x => x.hide == false).ToList ().FindIndex (x => x.status == status);
        // The index is counted among visible rows only, which matches positions in the scroll
        // list. A status that is hidden or unknown clears the selection instead.
        if (index >= 0) {
            scrollList.SetSelectedItem (index);
        } else {
            scrollList.SelectedItem = null;
        }
    }
    
    /// <summary>
    /// Tells every visible row which stat to show, by sending ChangeVariableValueType to it. Hidden
    /// rows catch up when RestoreItem brings them back.
    /// </summary>
    public void ChangeValueType () {
        DeckDisplay.DisplayType type = SortTypeToDisplayType (variableSortType);
        foreach (ListItem item in itemList) {
            if (!item.hide) {
                item.go.SendMessage ("ChangeVariableValueType", type);
            }
        }
    }
    
    private void ChangeValueType (GameObject go) {
        DeckDisplay.DisplayType type = SortTypeToDisplayType (variableSortType);
        go.SendMessage ("ChangeVariableValueType", type);
    }

    private DeckDisplay.DisplayType SortTypeToDisplayType (SortBy inType) {
        // Id, Name and Cost have no display type of their own and fall back to Attack.
        DeckDisplay.DisplayType type = DeckDisplay.DisplayType.Attack;
        switch (inType) {
        case SortBy.Hp:
            type = DeckDisplay.DisplayType.Hp;
            break;
        case SortBy.Attack:
            type = DeckDisplay.DisplayType.Attack;
            break;
        case SortBy.Defense:
            type = DeckDisplay.DisplayType.Defense;
            break;
        case SortBy.Intellect:
            type = DeckDisplay.DisplayType.Intellect;
            break;
        case SortBy.Range:
            type = DeckDisplay.DisplayType.Range;
            break;
        case SortBy.Speed:
            type = DeckDisplay.DisplayType.Speed;
            break;
        }
        return type;
    }
    
    /// <summary>
    /// リスト上でドラッグドロップした時
    /// </summary>
    public bool OnDragDrop (int fromSlot, int toSlot, CharStatus status) {
        // Forwards row events to the registered handler; with none registered, the event is
        // reported as not handled.
        if (del != null) {
            return del.Invoke (fromSlot, toSlot, status);
        }
        return false;
    }

}
