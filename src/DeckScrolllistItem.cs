/*
 * Drives one row of the deck scroll list. It holds the row's CharStatus and pushes it to the row's
 * DeckDisplay widgets and drag-drop data. It also turns the list item's taps and drag events into
 * (fromSlot, toSlot, status) calls on the delegate its owner sets. Init must run before Status is
 * assigned, since it creates the drag-drop data that SetStatus writes into.
 */
using UnityEngine;

public class DeckScrolllistItem : MonoBehaviour {
    private CharStatus status;
    private UIListItem listItem;
    private DeckDragDropData dragDropData;
    private DeckDragDropDelegate dragDropDelegate;

    /// <summary>
    /// These displays always show the row's status; variableValue shows whichever stat the list's
    /// value toggle selects.
    /// </summary>
    public DeckDisplay[] deckDisplays = new DeckDisplay[] {};
    public DeckDisplay variableValue;

    
    //---------------------------------------------------------------------------------
    //
    // Public API
    //
    
    /// <summary>
    /// Gets or sets the status.
    /// </summary>
    /// <value>Instance of CharStatus</value>
    public CharStatus Status {
        get {
            return status;
        }
        set {
            // Reassigning an equal status does nothing.
            if (status != value) {
                SetStatus(value);
            }
        }
    }
    
    /// <summary>
    /// Init this instance.
    /// </summary>
    public void Init () {
        // Init ends by showing the empty status, so a row never starts without one.
        dragDropData = new DeckDragDropData (null);
        //---------------------
        // ドラッグドロップに登録する
        listItem = gameObject.GetComponent<UIListItem> ();
        listItem.AddDragDropDelegate (new EZDragDropDelegate (OnDragDrop));
        listItem.AddValueChangedDelegate(new EZValueChangedDelegate(OnValueChanged));
        listItem.Data = dragDropData;
        SetStatus(CharDBHolder.emptyStatus);
    }
    
    private void SetStatus (CharStatus value) {
        // The status also goes into the drag-drop data, so a drag started on this row carries this
        // character.
        dragDropData.Status = status = value;
        foreach (DeckDisplay display in deckDisplays) {
            display.Status = status;
        }
        variableValue.Status = status;
    }
    
    /// <summary>
    /// Changes the type of the variable value.
    /// </summary>
    /// <param name="type">DeckDisplay.DisplayType</param>
    public void ChangeVariableValueType (DeckDisplay.DisplayType type) {
        variableValue.Type = type;
    }

    
    //---------------------------------------------------------------------------------
    
    /// <summary>
    /// Sets the drag drop delegate.
    /// </summary>
    /// <param name="del">Del.</param>
    public void SetDragDropDelegate (DeckDragDropDelegate del) {
        dragDropDelegate = del;
    }
    
    protected void SendDragDropMessage (int fromSlot, int toSlot, CharStatus status) {
        if (dragDropDelegate != null) {
            dragDropDelegate(fromSlot, toSlot, status);
        }
    }
    
    private void OnValueChanged(IUIObject obj) {
        // A tap reports (-1, -1). These are equal slots, which the deck screen treats as a
        // selection rather than a move.
        dragDropDelegate(-1, -1, status);
    }
    //---------------------------------------------------------------------------------
    /*
     * DRAG AND DROP
     */
    private void OnDragDrop (EZDragDropParams parms) {
        switch (parms.evt) {
        case EZDragDropEvent.Begin: // senderが自身ならリムーブ処理
            {
                DeckDragDropData sender = DeckDragDropData.GetSender(parms);
                if (!IsValidSender(sender)) {
                    return;
                }
                // Dragging a row out first selects the dragged character, again as (-1, -1).
                SendDragDropMessage (-1, -1, sender.Status);
            }
            break;
        case EZDragDropEvent.CancelDone: // receiverが自身なら表示処理
            {
                DeckDragDropData sender = DeckDragDropData.GetSender(parms);
                if (!IsValidSender(sender)) {
                    return;
                }
                DeckDragDropData receiver = DeckDragDropData.GetReceiver(parms);
                if (!IsValidReceiver(receiver)) {
                    return;
                }
                // A drop that lands on a member slot is reported as a move from the list (-1) into
                // that slot.
                SendDragDropMessage (-1, receiver.Slot, sender.Status);
            }
            break;
        }
    }
    
    //---------------------------------------------------------------------------------
    
    protected bool IsValidSender (DeckDragDropData sender) {
        return !(sender == null || sender.Status == null);
    }
    protected bool IsValidReceiver (DeckDragDropData receiver) {
        // Only member slots count as receivers for drops from the list.
        return !(receiver == null || receiver.Type != DeckDragDropDataType.MemberSlot);
    }
}
