// Replacement for the EZ GUI kit (outside code): the controls, list and text the game calls, written from
// the game's calls. A `click` taps a control (input delegate, container, value-changed delegates, then
// methodToInvoke by name); a `drag` runs a drag and drop (Begin, the drop on the target, Cancelled,
// CancelDone); Hide and controlIsEnabled take effect; SpriteText keeps its text and colour.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scroll list in this stub ignores doEasing and puts every item at the list's own origin,
/// while EZ GUI lays the items out one after another along the list.
/// </summary>
public delegate void EZValueChangedDelegate(IUIObject obj);
public delegate void EZInputDelegate(ref POINTER_INFO ptr);
public delegate void EZDragDropDelegate(EZDragDropParams parms);

public enum EZDragDropEvent { Begin, Dropped, Cancelled, CancelDone }

public interface IUIObject
{
    object Data { get; set; }
    bool IsDraggable { get; set; }
    GameObject gameObject { get; }
}

public interface IUIContainer
{
    void OnInput(POINTER_INFO ptr);
}

public interface IUIListObject : IUIObject
{
}

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, TAP, DRAG }
    public INPUT_EVENT evt;
    public RaycastHit hitInfo;
}

public struct EZDragDropParams
{
    public EZDragDropEvent evt;
    public IUIObject dragObj;
    public POINTER_INFO ptr;
    public EZDragDropParams(EZDragDropEvent evt, IUIObject dragObj, POINTER_INFO ptr)
    {
        this.evt = evt;
        this.dragObj = dragObj;
        this.ptr = ptr;
    }
}

public class SpriteRoot : MonoBehaviour
{
    [NonSerialized] bool hidden;
    public virtual void Hide(bool tf) { hidden = tf; }
    public bool IsHidden() { return hidden; }
}

public class SpriteText : MonoBehaviour, IShownOnScreen
{
    public string text = string.Empty;
    public Color color = Color.white;
    public float characterSize = 1f;
    [NonSerialized] bool hidden;
    public string Text { get { return text; } set { text = value; } }
    public Color Color { get { return color; } set { color = value; } }
    public void SetColor(Color c) { color = c; }
    public void SetCharacterSize(float size) { characterSize = size; }
    public void Hide(bool tf) { hidden = tf; }
    public string ShownText { get { return hidden ? null : "\"" + text + "\""; } }
}

public abstract class AutoSpriteControlBase : SpriteRoot, IUIObject, IHostControl, IShownOnScreen
{
    public string text = string.Empty;
    public MonoBehaviour scriptWithMethodToInvoke;
    public string methodToInvoke = string.Empty;
    public bool isDraggable;
    [NonSerialized] bool enabledControl = true;
    [NonSerialized] object data;
    [NonSerialized] IUIContainer container;
    [NonSerialized] protected EZInputDelegate inputDelegate;
    [NonSerialized] EZValueChangedDelegate changeDelegate;
    [NonSerialized] EZDragDropDelegate dragDropDelegate;

    public bool controlIsEnabled { get { return enabledControl; } set { enabledControl = value; } }
    public IUIContainer Container { get { return container; } set { container = value; } }
    public object Data { get { return data; } set { data = value; } }
    public bool IsDraggable { get { return isDraggable; } set { isDraggable = value; } }
    public string Text { get { return text; } set { text = value; } }

    public void AddValueChangedDelegate(EZValueChangedDelegate d) { changeDelegate += d; }
    public void SetValueChangedDelegate(EZValueChangedDelegate d) { changeDelegate = d; }
    public void SetInputDelegate(EZInputDelegate d) { inputDelegate = d; }
    public void AddInputDelegate(EZInputDelegate d) { inputDelegate += d; }
    public void AddDragDropDelegate(EZDragDropDelegate d) { dragDropDelegate += d; }

    public virtual string ShownText
    {
        get { return IsHidden() || text.Length == 0 ? null : "[" + text + "]" + (controlIsEnabled ? string.Empty : " (disabled)"); }
    }

    /// <summary>A tap on the control: press, then tap, as EZ GUI delivers them.</summary>
    public void HostClick()
    {
        if (IsHidden()) { Host.Log("[ezgui] " + name + " is hidden"); return; }
        Deliver(POINTER_INFO.INPUT_EVENT.PRESS);
        Deliver(POINTER_INFO.INPUT_EVENT.TAP);
    }
    void Deliver(POINTER_INFO.INPUT_EVENT evt)
    {
        var ptr = new POINTER_INFO { evt = evt, hitInfo = new RaycastHit { collider = GetComponent<Collider>() } };
        if (controlIsEnabled && inputDelegate != null) inputDelegate(ref ptr);
        if (Container != null) Container.OnInput(ptr);
        if (controlIsEnabled && ptr.evt == POINTER_INFO.INPUT_EVENT.TAP) OnTap();
    }
    protected virtual void OnTap() { NotifyChanged(); }
    protected void NotifyChanged()
    {
        if (changeDelegate != null) changeDelegate(this);
        if (scriptWithMethodToInvoke != null && !string.IsNullOrEmpty(methodToInvoke))
            Host.Invoke(scriptWithMethodToInvoke, methodToInvoke, null, false);
    }

    /// <summary>Drags this control and releases it over target.</summary>
    public bool HostDrag(GameObject target)
    {
        if (!IsDraggable || IsHidden()) return false;
        var ptr = new POINTER_INFO { evt = POINTER_INFO.INPUT_EVENT.DRAG, hitInfo = new RaycastHit { collider = GetComponent<Collider>() } };
        DragEvent(EZDragDropEvent.Begin, ptr);
        ptr.evt = POINTER_INFO.INPUT_EVENT.RELEASE;
        ptr.hitInfo = new RaycastHit { collider = target.GetComponent<Collider>() };
        DragEvent(EZDragDropEvent.Dropped, ptr);
        DragEvent(EZDragDropEvent.Cancelled, ptr);
        DragEvent(EZDragDropEvent.CancelDone, ptr);
        return true;
    }
    void DragEvent(EZDragDropEvent evt, POINTER_INFO ptr)
    {
        if (dragDropDelegate != null) dragDropDelegate(new EZDragDropParams(evt, this, ptr));
    }
}

public class UIButton : AutoSpriteControlBase { }

public class UIStateToggleBtn : AutoSpriteControlBase
{
    public string[] states = new string[0];
    public int state;
    public string StateName { get { return states.Length == 0 ? string.Empty : states[state]; } }
    protected override void OnTap()
    {
        if (states.Length > 0) state = (state + 1) % states.Length;
        NotifyChanged();
    }
    public override string ShownText { get { return base.ShownText == null ? null : base.ShownText + " " + StateName; } }
}

public class UIProgressBar : AutoSpriteControlBase
{
    public float value;
    public float Value { get { return value; } set { this.value = Mathf.Clamp01(value); } }
    public override string ShownText { get { return IsHidden() ? null : string.Format("bar {0:0.00}", value); } }
}

public class UIListItem : AutoSpriteControlBase, IUIListObject
{
}

public class UIListItemContainer : MonoBehaviour, IUIContainer, IUIListObject
{
    [NonSerialized] protected EZInputDelegate inputDelegate;
    [NonSerialized] object data;
    public object Data { get { return data; } set { data = value; } }
    public bool IsDraggable { get { return false; } set { } }
    public void AddInputDelegate(EZInputDelegate d) { inputDelegate += d; }
    public virtual void OnInput(POINTER_INFO ptr)
    {
        if (inputDelegate != null) inputDelegate(ref ptr);
    }
}

public class UIScrollList : MonoBehaviour, IShownOnScreen
{
    [NonSerialized] readonly List<IUIListObject> items = new List<IUIListObject>();
    [NonSerialized] IUIListObject selected;

    public IUIListObject SelectedItem
    {
        get { return selected; }
        set { selected = value != null && items.Contains(value) ? value : null; }
    }
    public void SetSelectedItem(int index) { selected = index >= 0 && index < items.Count ? items[index] : null; }

    public IUIListObject AddItem(GameObject itemGO)
    {
        var item = itemGO.GetComponent<UIListItem>() as IUIListObject ?? itemGO.GetComponent<UIListItemContainer>();
        if (item == null) { Debug.LogError(itemGO.name + " has no list item"); return null; }
        InsertItem(item, items.Count, false);
        return item;
    }
    public void InsertItem(IUIListObject item, int position, bool doEasing)
    {
        items.Remove(item);
        items.Insert(Mathf.Clamp(position, 0, items.Count), item);
        item.gameObject.transform.parent = transform;
        item.gameObject.transform.localPosition = Vector3.zero;
        item.gameObject.SetActiveRecursively(true);
    }
    public void RemoveItem(IUIListObject item, bool destroy, bool doEasing)
    {
        if (!items.Remove(item)) return;
        if (selected == item) selected = null;
        if (destroy) Destroy(item.gameObject);
        else item.gameObject.SetActiveRecursively(false);
    }
    public void ClearList(bool destroy)
    {
        foreach (IUIListObject item in items.ToArray()) RemoveItem(item, destroy, false);
    }
    public string ShownText
    {
        get
        {
            var names = new List<string>();
            foreach (IUIListObject item in items)
            {
                var texts = new List<string>();
                foreach (SpriteText t in item.gameObject.GetComponentsInChildren<SpriteText>()) if (t.Text.Length > 0) texts.Add(t.Text);
                names.Add((item == selected ? "*" : string.Empty) + (texts.Count > 0 ? string.Join(" ", texts) : item.gameObject.name));
            }
            return "list: " + string.Join(", ", names);
        }
    }
}
