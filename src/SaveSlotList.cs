/*
 * Builds a scroll list of ten save slots and lets the player pick or delete one. Start
 * instantiates one item per slot, wires its select and delete buttons to OnSelect and OnRemove
 * with the slot index, and numbers its deck members by name. Open stores a one-shot callback,
 * moves the panel into view and refreshes every slot from SaveData. Choosing a filled slot reports
 * its index and moves the panel aside; deleting clears and saves the slot.
 */
using System;
using UnityEngine;

public class SaveSlotList : MonoBehaviour
{
    /// <summary>
    /// Slot count. labels must hold at least this many entries, since it is indexed once per slot.
    /// </summary>
    private const int ITEM_LEN = 10;

    public GameObject scrollItemPrefab;
    public GameObject[] labels;

    public GameObject dummyRoot;

    private UIScrollList list;
    private GameObject[] items;
    private GameObject[] bases;
    private SlotMemberGuide[] memberSlots;



    private Action<int> noticeMethod = null;

    // Use this for initialization
    void Start()
    {
        this.list = GetComponentInChildren<UIScrollList>();

        this.items = new GameObject[ITEM_LEN];
        this.bases = new GameObject[ITEM_LEN];
        this.memberSlots = new SlotMemberGuide[ITEM_LEN];

        this.SetupItems();
    }

    private void SetupItems()
    {
        for (int i = 0; i < ITEM_LEN; ++i)
        {
            this.items[i] = (GameObject)Instantiate(scrollItemPrefab);

            SlotMemberGuide smg = this.items[i].GetComponentInChildren<SlotMemberGuide>();
            // The parent of the SlotMemberGuide is the slot's base, where the buttons, label and
            // members are looked up.
            GameObject obj = smg.transform.parent.gameObject;
            this.bases[i] = obj;
            this.memberSlots[i] = smg;

            SelectSaveSlot selectSlot = obj.GetComponentInChildren<SelectSaveSlot>();
            if (selectSlot)
            {
                selectSlot.Init(i);
                selectSlot.SetClickDelegate(OnSelect);
            }

            DeleteSlot ds = obj.GetComponentInChildren<DeleteSlot>();
            if (ds)
            {
                ds.Init(i);
                ds.SetClickDelegate(OnRemove);
            }

            if (labels[i])
            {
                labels[i].transform.parent = obj.transform;
            }

            var deckMembers = obj.GetComponentsInChildren<DeckMember>();
            foreach (var dm in deckMembers)
            {
                // Members are numbered by the last character of their name, so "Member3" maps to
                // index 2. Names not ending in 1 to 6 are not initialised.
                int n = getIndexFromGameObject(dm.gameObject);
                if (1 <= n && n <= 6)
                {
                    dm.Init(n - 1);
                    dm.IsDraggable = false;
                }
            }

            this.list.AddItem(this.items[i]);
        }
    }

    private void UpdateItems()
    {
        for (int i = 0; i < ITEM_LEN; ++i)
        {
            UpdateItem(i);
        }
    }

    private void UpdateItem(int index)
    {
        if (SaveData.IsEmptySlot(index))
        {
            // An empty slot's member display is moved under dummyRoot, away from the slot. It goes
            // back under its base once the slot has data.
            this.memberSlots[index].transform.parent = this.dummyRoot.transform;
            this.memberSlots[index].transform.localPosition = new Vector3(0, 0, 0);
        }
        else
        {
            this.memberSlots[index].transform.parent = this.bases[index].transform;
            this.memberSlots[index].transform.localPosition = new Vector3(0, 0, 0);
            // Copies the six saved characters into the display in member order.
            CharStatus[] cs = SaveData.DeckData(index).Load();
            for (int i = 0; i < 6; ++i)
            {
                this.memberSlots[index][i].Status = cs[i];
            }
        }
    }

    private int getIndexFromGameObject(GameObject go)
    {
        // Only the final character is parsed, so a name ending in "12" yields 2 and a non-digit
        // yields -1.
        string sub = go.name.Substring(go.name.Length - 1, 1);

        int ret = 0;
        if (int.TryParse(sub, out ret))
        {
            return (ret);
        }
        return (-1);
    }

    public void Open(Action<int> del)
    {
        // Open and Close move the panel between local x 0 and x 200.
        this.noticeMethod = del;
        gameObject.transform.localPosition = new Vector3(0, 0, 0);

        this.UpdateItems();
    }

    private void Close()
    {
        gameObject.transform.localPosition = new Vector3(200, 0, 0);
    }

    private void OnSelect(int slot)
    {
        if (noticeMethod != null)
        {
            noticeMethod(slot);
            // The callback is cleared after one use, so a later selection reports nothing until
            // Open is called again.
            noticeMethod = null;

        }
        this.Close();
    }

    private void OnRemove(int slot)
    {
        // Clears and redraws the slot, then writes the save data so the removal persists.
        SaveData.CleanSlot(slot);
        this.UpdateItem(slot);
        SaveData.Save();
    }
}
