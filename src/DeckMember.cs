using UnityEngine;

/// <summary>
/// One of the six team slots, and a drop target for deck cards. Dragged onto another slot it reports
/// (slot, otherSlot, status), onto the list (slot, -1, status); a tap reports (slot, slot, status).
/// </summary>
public class DeckMember : MonoBehaviour
{
	public DeckDisplay[] deckDisplays = new DeckDisplay[0];

	int slot = -1;
	CharStatus status;
	UIListItem listItem;
	DeckDragDropData dragDropData;
	DeckDragDropDelegate dragDropDelegate;

	public int Slot
	{
		get { return slot; }
	}

	public CharStatus Status
	{
		get { return status; }
		set
		{
			status = CharDBHolder.CheckEmpty(value);
			if (dragDropData != null) dragDropData.Status = status;
			foreach (var d in deckDisplays)
			{
				d.Status = status;
			}
		}
	}

	public bool IsDraggable
	{
		set { if (listItem != null) listItem.IsDraggable = value; }
	}

	public void Init(int i)
	{
		slot = i;
		dragDropData = new DeckDragDropData(this);
		listItem = GetComponent<UIListItem>();
		if (listItem != null)
		{
			listItem.Data = dragDropData;
			listItem.IsDraggable = true;
			listItem.AddDragDropDelegate(OnDragDrop);
			listItem.AddValueChangedDelegate(OnTap);
		}
		Status = CharDBHolder.emptyStatus;
	}

	public void SetDragDropDelegate(DeckDragDropDelegate d)
	{
		dragDropDelegate = d;
	}

	void Send(int toSlot)
	{
		if (dragDropDelegate != null && !CharDBHolder.IsEmpty(status)) dragDropDelegate(slot, toSlot, status);
	}

	void OnTap(IUIObject obj)
	{
		Send(slot);
	}

	void OnDragDrop(EZDragDropParams parms)
	{
		if (parms.evt != EZDragDropEvent.CancelDone) return;
		var receiver = DeckDragDropData.GetReceiver(parms);
		if (receiver == null || receiver == dragDropData) return;
		Send(receiver.Type == DeckDragDropDataType.MemberSlot ? receiver.Slot : -1);
	}
}
