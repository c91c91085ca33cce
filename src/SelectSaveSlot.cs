/*
 * Relays clicks on a save slot's button to a callback with the slot index set by Init and
 * SetClickDelegate. Clicks on empty slots are logged and ignored.
 */
using UnityEngine;

public class SelectSaveSlot : MonoBehaviour
{
    private UIButton button;

    private System.Action<int> noticeMethod = null;

    private int slot;

    // Use this for initialization
    void Start()
    {
        // Needs a UIButton on the same object when Start runs.
        this.button = this.gameObject.GetComponent<UIButton>();
        this.button.SetValueChangedDelegate(OnClick);
    }

    public void Init(int slot)
    {
        this.slot = slot;
    }

    public void SetClickDelegate(System.Action<int> del)
    {
        this.noticeMethod = del;
    }

    public void OnClick(IUIObject obj)
    {
        if (SaveData.IsEmptySlot(this.slot))
        {
            Debug.Log("Slot:" + slot + " is empty");
            return;
        }
        Debug.Log("Select:" + slot);
        if (null != this.noticeMethod)
        {
            this.noticeMethod(this.slot);
        }
    }
}
