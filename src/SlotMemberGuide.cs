/*
 * Gives indexed access to the DeckMember components beneath it, gathered once in Awake in
 * hierarchy order.
 */
using UnityEngine;

public class SlotMemberGuide : MonoBehaviour
{
    private DeckMember[] members;

    public DeckMember this [int i]
    {
        get
        {
            return (members[i]);
        }
    }


    void Awake()
    {
        this.members = GetComponentsInChildren<DeckMember>();
    }
}
