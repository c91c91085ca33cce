/*
 * Runs the deck-building screen. It fills the character list from unlocked characters, keeps six
 * member slots shown as three pairs of party panels, tracks total cost against a maximum, and
 * handles load, save, back and OK. Every drag, drop and tap from the list and the slots lands in
 * OnDragDrop, which takes characters off the list, moves or clears slots, and refreshes the party
 * panels and cost. A character model may sit in only one slot, and whoever it displaces returns to
 * the list. OK hands the team to BattleConfig and changes scene, waiting for network peers when a
 * NetworkManager exists.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

/// <summary>
/// Deck select task.
/// this scene includes:
///   Deckとキャラクター選択の編成
/// </summary>
public class DeckSelectTask : MonoBehaviour {

    /// <summary>
    /// Cost readout. isOver is strictly greater, so a total equal to max is still allowed: with max
    /// 10, a total of 10 shows colorSafe and 11 shows colorOver.
    /// </summary>
    [System.Serializable]
    public class TotalCost {
        public DeckDisplayValue displayTotal;
        public DeckDisplayValue displayMax;
        public Color colorSafe;
        public Color colorOver;
        public int max = 0;
        [HideInInspector]
        public int total = 0;

        public bool isOver { get { return total > max; } }
        public Color color { get { return isOver ? colorOver : colorSafe; } }
    }
    private enum ButtonType {
        Load,
        Save,
        Back,
        Ok,
    }
    
    /// <summary>
    /// One button per ButtonType, indexed by its value, so the array holds four.
    /// </summary>
    public UIButton[] buttons = new UIButton[(int)ButtonType.Ok + 1];
    private SoundManager soundManager;
    private DeckDialogs deckDialogs;
    public DeckScrolllist scrollList;
    public DeckCurrentMember currentMember;
    public SaveSlotList saveSlotList;
    /// <summary>
    /// Six member slots; UpdatePartySlot pairs slots 2i and 2i+1 for each of the three party
    /// panels.
    /// </summary>
    public DeckMember[] memberSlot = new DeckMember[6];
    public DeckDisplayParty[] partySlot = new DeckDisplayParty[3];
    /// <summary>
    /// prevTapTime and prevCurrent remember the last tap for IsDoubleTap.
    /// </summary>
    private float prevTapTime = 0f;
    public float DoubleTapTime = 0.3f;
    private CharDB.ID prevCurrent = new CharDB.ID(-1, 0);
    private DeckDetailTask detailPage = null;
    public TotalCost totalCost;
    public bool isAbleAnimaton;
    private bool isSlotFull = false;
    public ScenarioData scenarioData = null;
    public AudioClip panelPutSE = null;
    public UIButton mask;
    private float fadeTime = 0.5f;
    /// <summary>
    /// Set while GoNextScene runs, so a second press cannot start another transition.
    /// </summary>
    private bool isBusy = false;
    
    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake () {
        // Save data is loaded in Awake, ahead of Start, which reads unlock flags from it.
        SaveData.Load ();
    }
    
    /// <summary>
    /// Start this instance.
    /// </summary>
    private IEnumerator Start () {
        mask.Hide (true);
        soundManager = FindObjectOfType(typeof(SoundManager)) as SoundManager;
        deckDialogs = FindObjectOfType (typeof(DeckDialogs)) as DeckDialogs;
        //
        // Register UIEvent
        RegisterButtonInvoke (buttons [(int)ButtonType.Load], "OnLoadButton");
        RegisterButtonInvoke (buttons [(int)ButtonType.Save], "OnSaveButton");
        RegisterButtonInvoke (buttons [(int)ButtonType.Back], "OnBackButton");
        RegisterButtonInvoke (buttons [(int)ButtonType.Ok], "OnOkButton");
        //
        // 共通パーツの初期化
        RegisterScrollListItems ();
        // Slots are initialised before the party panels and cost read them.
        InitPartyMember ();
        UpdatePartySlot ();
        UpdateTotalCost ();
        FindDetailPage ();
        currentMember.Init ();
        SetCurrentMember (CharDBHolder.GetStatus (CharType.Reimu, 0));
        FadeManager.Fade (Color.clear, fadeTime);
        if (isAbleAnimaton) {
            GameObject leftPane = GameObject.Find("Left Pane");
            GameObject rightPane = GameObject.Find("Right Pane");
            // The panes slide in from offset positions after the fade-in. The coroutine then waits
            // out the longer two-second move plus the fade time.
            iTween.MoveFrom(leftPane, iTween.Hash("x", -30.0, "time", 1, "delay", fadeTime));
            iTween.MoveFrom(rightPane, iTween.Hash("x", -102.4, "time", 2, "delay", fadeTime));
            yield return new WaitForSeconds(2.0f);
        }
        yield return new WaitForSeconds(fadeTime);
    }

    //---------------------------------------------------------------------------------
    /*
     * UI EventHundler
     */
    private void RegisterButtonInvoke (UIButton button, string methodName) {
        button.scriptWithMethodToInvoke = this;
        button.methodToInvoke = methodName;
    }
    
    private void OnLoadButton () {
        print ("Load button is pushed");
        if (soundManager) { soundManager.DecideSE (); }
        saveSlotList.Open (OnSelectLoad);
    }
    private void OnSelectLoad(int index) {
        // A negative index leaves the deck as it is. Clearing every slot first returns the current
        // members to the list. Each of the six saved statuses is then placed in its slot as if
        // dragged from the list.
        if (index >= 0) {
            // 再配置
            foreach (DeckMember member in memberSlot) {
                overwriteMemberStatus(member, CharDBHolder.emptyStatus);
            }
            CharStatus[] loadSlot = SaveData.DeckData (index).Load ();
            for (int i = 0; i < 6; ++i) {
                OnDragDrop (-1, i, loadSlot [i]);
            }
            UpdatePartySlot ();
            UpdateTotalCost ();
        }
    }
    
    private void OnSaveButton () {
        print ("Save button is pushed:" + deckDialogs);
        bool isAlert = Alert (true);
        if (!isAlert) {
            // Saving goes to the save slot GetEmptySlot returns, and the dialog then reports which
            // slot was used.
            int emptySlot = SaveData.GetEmptySlot ();
            SaveData.DeckData (emptySlot).Save (memberSlot);
            SaveData.Save ();
            deckDialogs.OpenDialogNoticeSlot (emptySlot);
        }
    }
    
    private void OnBackButton () {
        print ("Back button is pushed");
        if (soundManager) { soundManager.DecideSE (); }
        // When networked, Back disconnects instead of leaving the scene.
        if (Network.peerType != NetworkPeerType.Disconnected) {
            Network.Disconnect();
        } else {
            StartCoroutine (GoNextScene ("ChapterSelect", fadeTime));
        }
    }
    private void OnOkButton () {
        print ("Ok button is pushed");
        NetworkManager netman = (NetworkManager)FindObjectOfType(typeof(NetworkManager));
        // Without a NetworkManager the match check is skipped; with one, OK refuses until an
        // opponent is ready.
        if(netman && !netman.isReadyForMatch ){
            netman.ShowNotice(5f,"対戦相手が接続していません");
            return;
        }
        bool isAlert = Alert (false);
        if (isAlert) {
            return;
        }
        BattleConfig battleConfig = BattleConfig.Instance;
        if (soundManager) { soundManager.DecideSE (); }
        if (Network.peerType != NetworkPeerType.Disconnected) {
            battleConfig.Mode = BattleConfig.BattleMode.NetworkMatching;
            // The server supplies team 0 and the client team 1.
            battleConfig.SetTeamMembers(Network.isServer?0:1,memberSlot.Select((m)=>m.Status).ToArray());
            battleConfig.SetupEventTriggers();
            StartCoroutine (GoNextScene ("Matching", fadeTime));
        } else {
            battleConfig.SetTeamMembers(0, memberSlot.Select((m) => m.Status).ToArray());
            battleConfig.SetupEventTriggers();
            StartCoroutine (GoNextScene ("PreBattleEvent", fadeTime));
        }
    }
    private bool Alert (bool isSave) {
        // Checks in order and opens only the first failing dialog: fewer than six members, then
        // cost over the maximum, then, only when saving, no free save slot. Returns true if a
        // dialog was opened.
        bool isSomeAlert = false;
        if (!isSlotFull) {
            deckDialogs.OpenDialogNumberOfMember();
            isSomeAlert = true;
        } else if (totalCost.isOver) {
            deckDialogs.OpenDialogCostOver();
            isSomeAlert = true;
        } else if (isSave && SaveData.IsSlotFull()) {
            deckDialogs.OpenDialogFullSlot();
            isSomeAlert = true;
        }
        return isSomeAlert;
    }

    private bool Notice(int index) {
        return true;
    }

    /// <summary>
    /// Goes the next scene.
    /// </summary>
    private IEnumerator GoNextScene (string scene, float fadeoutTime) {
        // A call while isBusy is set ends at once without doing anything.
        if (!isBusy) {
            isBusy = true;
            //maskオン
            mask.Hide (false);
            NetworkManager netman = (NetworkManager)FindObjectOfType(typeof(NetworkManager));
            if(netman){
                //マッチング後を確定させる
                if(Network.isServer){
                    // Only the server picks the battle scene. Both sides then swap team data, mark
                    // themselves ready and wait frame by frame until every member is ready.
                    netman.SetBattleScene(netman.GetRandomBattleScene());
                }
                
                netman.ExchangeTeamData();
               
                netman.ImReadyForStart();
                while(!netman.AllMembersAreReady()){
                    yield return null;
                }
            }
                
            
            FadeManager.Fade (Color.black, fadeoutTime);
            yield return new WaitForSeconds(fadeoutTime);
            //
            if(netman){
                // With a NetworkManager the level is loaded through it; otherwise
                // Application.LoadLevel is used.
                netman.LoadLevel(scene);
            }else{
                Application.LoadLevel (scene);
            }
            isBusy = false;
        }
    }
    //---------------------------------------------------------------------------------
    
    public bool OnDragDrop (int fromSlot, int toSlot, CharStatus status) {
        // Equal slots mean a tap, including (-1, -1) from the list. The character becomes current,
        // and a second tap within DoubleTapTime opens the detail page. Returns false because
        // nothing moved.
        if (fromSlot == toSlot) {
            SetCurrentMember (status);
            if (detailPage != null && IsDoubleTap (status)) {
                detailPage.OnDetailButton ();
            }
            return false;
        }
        //---------------------
        if (fromSlot < 0 && toSlot >= 0) {
            scrollList.RemoveItem (status);
        }
        if (fromSlot >= 0 && toSlot >= 0) {
            // A move between slots empties the source directly, so its character is not returned
            // to the list. From slot 2 to slot 4, slot 2 becomes empty, and whoever was in slot 4
            // goes back to the list when SetPartyMember overwrites it.
            memberSlot [fromSlot].Status = CharDBHolder.emptyStatus;
        }
        // A negative toSlot (a member dragged out) only clears that character from the slots
        // through RemoveRepetitionMember.
        SetPartyMember (toSlot, status);
        UpdatePartySlot ();
        UpdateTotalCost ();
        return true;
    }
    

    private void RegisterScrollListItems () {
        scrollList.SetDragDropDelegate (new DeckDragDropDelegate (OnDragDrop));
        // Each character's position in CharDataList.data is its unlock index in SaveData; the list
        // is sorted once after all rows are added.
        foreach (var info in CharDataList.data.Select((PermanentCharID id, int i) => new {i, id})) {
            if (SaveData.IsCharUnlocked (info.i)) {
                scrollList.AddItem (CharDBHolder.GetStatus(info.id));
            }
        }
        scrollList.Sort ();
    }

    public void InitPartyMember () {
        foreach (var m in memberSlot.Select((m, i) => new {m, i})) {
            m.m.Init (m.i);
            m.m.SetDragDropDelegate (new DeckDragDropDelegate (OnDragDrop));
            m.m.Status = CharDBHolder.emptyStatus;
        }
    }
    public void SetPartyMember (int slot, CharStatus status) {
        // Any slot holding the same model is cleared first, even when slot is out of range.
        RemoveRepetitionMember (status);
        if (slot < 0 || memberSlot.Length <= slot) {
            return;
        }
        audio.PlayOneShot(panelPutSE);
        overwriteMemberStatus (memberSlot[slot], status);


    }
    private bool RemoveRepetitionMember (CharStatus status) {
        // Matching is by model, so two statuses of one model cannot both sit in the deck; an empty
        // status matches nothing.
        if (status.IsEmpty ()) {
            return false;
        }
        bool found = false;
        foreach (DeckMember member in memberSlot) {
            if (status.charID.IsSameModel (member.Status.charID)) {
                overwriteMemberStatus (member, CharDBHolder.emptyStatus);
                found = true;
            }
        }
        return found;
    }

    /// <summary>
    /// The previous occupant, if any, is returned to the character list before being replaced.
    /// </summary>
    private void overwriteMemberStatus (DeckMember member, CharStatus newStatus) {
        if (!member.Status.IsEmpty ()) { // enpty(member) - enpty(new)の場合、エラーが発生するため、sw修正
            scrollList.RestoreItem(member.Status);
        }
        member.Status = newStatus;
    }


    private void UpdatePartySlot () {
        foreach (var p in partySlot.Select((p, i) => new { p, i })) {
            // Party panel i shows slots 2i and 2i+1; for example, panel 1 shows slots 2 and 3.
            int ofs = p.i * 2;
            p.p.Set (memberSlot [ofs].Status, memberSlot [ofs+1].Status);
        }
    }

    public void SetCurrentMember (CharStatus status) {
        // An empty status never replaces the current member or the selection.
        if (status.IsEmpty ()) {
            return;
        }
        currentMember.Status = status;
        scrollList.SetSelectedItem (status);
    }
    private bool IsDoubleTap (CharStatus status) {
        if (status.IsEmpty ()) {
            prevTapTime = 0f;
            return false;
        }
        // Taps on the same character at 10.0 and then 10.2 seconds give 0.2 < 0.3, a double tap.
        // prevTapTime is then reset to 0, so a third tap starts a new pair.
        float elapsed = Time.time - prevTapTime;
        if (elapsed < DoubleTapTime && status.charID == prevCurrent) {
            prevTapTime = 0f;
            return true;
        }
        prevTapTime = Time.time;
        prevCurrent = status.charID;
        return false;
    }

    private void UpdateTotalCost () {
        // Each cost is cast to int before summing. The deck counts as full only when all six slots
        // hold a character.
        totalCost.total = memberSlot.Sum ((m) => (int)m.Status.cost);
        isSlotFull = memberSlot.All ((m) => !m.Status.IsEmpty ());
        totalCost.displayTotal.Value = totalCost.total;
        totalCost.displayTotal.Color = totalCost.color;
        totalCost.displayMax.Value = totalCost.max;
    }
    private void FindDetailPage () {
        GameObject go = GameObject.Find ("Detail");
        // Without a Detail object, double taps only select.
        detailPage = (go != null) ? go.GetComponent<DeckDetailTask> () : null;
    }
    
}
