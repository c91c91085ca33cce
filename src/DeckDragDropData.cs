using UnityEngine;

/// <summary>
/// What a deck card carries while dragged (the list or a member slot, and the character), and what
/// the object under the pointer is when it is dropped.
/// </summary>
public class DeckDragDropData
{
	// A DeckMember for a member slot; null for the character list.
	object owner;
	public CharStatus Status;

	public DeckDragDropData(object owner)
	{
		this.owner = owner;
	}

	public DeckDragDropDataType Type
	{
		get { return (owner is DeckMember) ? DeckDragDropDataType.MemberSlot : DeckDragDropDataType.ScrollList; }
	}

	public int Slot
	{
		get { return (owner is DeckMember) ? ((DeckMember)owner).Slot : -1; }
	}

	public static DeckDragDropData GetSender(EZDragDropParams parms)
	{
		return (parms.dragObj == null) ? null : parms.dragObj.Data as DeckDragDropData;
	}

	/// <summary>
	/// The drop target is cleared once the card has gone back, so the receiver is read from the
	/// object the pointer was released over.
	/// </summary>
	public static DeckDragDropData GetReceiver(EZDragDropParams parms)
	{
		var hit = parms.ptr.hitInfo.collider;
		if (hit == null) return null;
		foreach (var c in hit.GetComponents<AutoSpriteControlBase>())
		{
			var data = c.Data as DeckDragDropData;
			if (data != null) return data;
		}
		return null;
	}
}
