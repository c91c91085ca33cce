/*
 * Passes the save-slot index set by Init to the callback from SetClickDelegate when clicked. If
 * SaveData reports that slot empty, it only writes a log line.
 */
using UnityEngine;

public class DeleteSlot : MonoBehaviour {

    private int slot;
    private System.Action<int> noticeMethod;

    void Start () {
    }
    
    public void Init (int slot) {
        this.slot = slot;
    }
    public void SetClickDelegate (System.Action<int> del) {
        this.noticeMethod = del;
    }

    public void OnClick() {
        if(SaveData.IsEmptySlot(slot)){
            Debug.Log("Slot:"+slot+" is empty");
            return;
        }
        Debug.Log("Delete:"+slot);
        if(noticeMethod!=null){
            noticeMethod(slot);
        }
    }
    
}
