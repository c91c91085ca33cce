/*
 * Plays the pre-battle versus screen and then moves both sides into the battle scene. Setup fills
 * each team's name, member portraits and skill icons from BattleConfig. Start then schedules
 * iTween animations on a running delay, so the upper panel, the three parties of each team, the VS
 * panel and the circle appear one after another. After a safety margin the player may wait or
 * click to skip, and when a NetworkManager exists the scene also waits until every member is
 * ready. Finally the circle grows and the screen fades to white before GoNextScene loads the
 * stage.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(NetworkView))]
public class MatchingTask : MonoBehaviour
{
    public bool isAbleAnimaton = false;
    public GameObject UpperPanel;
    public GameObject VsPanel;
    public GameObject CirclePanel;

    /// <summary>
    /// One character slot on the screen. Assigning Status pushes the character's name to the text
    /// and the whole status to the icon.
    /// </summary>
    [System.Serializable]
    public class Member
    {
        public DeckDisplayIcon icon;
        public DeckDisplayText name;

        private CharStatus status;

        public CharStatus Status
        {
            get
            {
                return status;
            }
            set
            {
                this.status = value;
                this.name.Text = status.name;
                this.icon.Status = status;
            }
        }
    }

    /// <summary>
    /// Display widgets for one side. members holds two slots per party, so party j uses members 2j
    /// and 2j+1, and parties and skills share the party index.
    /// </summary>
    [System.Serializable]
    public class Team
    {
        public DeckDisplayText name;
        public Member[] members = new Member[6];
        public GameObject[] parties = new GameObject[3];
        public DisplaySpecialIcons[] skills = new DisplaySpecialIcons[3];

        /// <summary>
        /// Write-only; forwards the team name to the on-screen text.
        /// </summary>
        public string Name
        {
            set
            {
                name.Text = value;
            }
        }
    }

    public Team[] teams = new Team[2];
    public float upperFadeInTime             = 0.5f;
    public float memberEnterTime            = 1.5f;
    public float memberDelayTime            = 1.0f;
    public float memberMoveDistance         = 60.0f;
    public iTween.EaseType memberEaseType   = iTween.EaseType.easeInExpo;
    public float vsEnterTime                = 1.0f;
    public float vsFadeInTime               = 0.5f;
    public iTween.EaseType vsEaseType       = iTween.EaseType.easeOutBounce;
    public float circleFadeInTime           = 2.0f;
    public float circleRotationTime         = 4.0f;
    public float safeTime                   = 1.0f;
    public float waitTime                   = 3.0f;

    public BattleConfigTestSet testSetting;

    private NetworkManager netman;

    /// <summary>
    /// Makes GoNextScene ignore a second call while a fade-out is running.
    /// </summary>
    private bool isBusy = false;
    private float fadeTime = 0.5f;

    IEnumerator Start()
    {
        netman = (NetworkManager)FindObjectOfType(typeof(NetworkManager));

        // testSetting.Setup runs before Setup, which reads BattleConfig.Instance to fill the
        // panels.
        testSetting.Setup();
        Setup();

        FadeManager.Fade(Color.clear, this.fadeTime);

        // delayOffset accumulates the start time of each step. With the defaults it is 0.5 here
        // and 1.0 after the upper panel, so the parties start at 1.0, 2.0 and 3.0 seconds.
        float delayOffset = this.fadeTime;

        foreach (UIButton r in UpperPanel.GetComponentsInChildren<UIButton>())
        {
            iTween.FadeFrom(r.gameObject, iTween.Hash("alpha", 0, "time", upperFadeInTime, "delay", delayOffset));
        }

        delayOffset += upperFadeInTime;

        // Parties enter in the order 1, 2, 0, the same party of both teams at once. Team 0 slides
        // in from the left (sign -1) and team 1 from the right.
        int[] enterOrder = new int[] { 1, 2, 0 };
        for (int i = 0; i < 3; ++i)
        {
            moveMember(teams[0].parties[enterOrder[i]], -1, delayOffset);
            moveMember(teams[1].parties[enterOrder[i]], 1, delayOffset);

            delayOffset += memberDelayTime;
        }

        // After the loop the offset sits one memberDelayTime past the last party's start. Adding
        // enterTime minus delayTime lands on the end of that party's move, 3.0 + 1.5 = 4.5 with
        // the defaults.
        delayOffset += memberEnterTime - memberDelayTime;

        iTween.FadeFrom(VsPanel, iTween.Hash("alpha", 0, "time", vsFadeInTime, "delay", delayOffset));
        // The VS panel shrinks from four times its size to normal with a bouncing ease while
        // fading in.
        iTween.ScaleFrom(VsPanel, iTween.Hash("scale", new Vector3(4.0f, 4.0f, 1.0f), "time", vsEnterTime, "delay", delayOffset, "easetype", vsEaseType));
        delayOffset += vsEnterTime;

        // The circle has no delay, so it fades in and starts looping one turn per
        // circleRotationTime right away.
        iTween.FadeFrom(CirclePanel, iTween.Hash("alpha", 0, "time", circleFadeInTime));
        iTween.RotateAdd(CirclePanel, iTween.Hash("z", -360.0f, "time", circleRotationTime, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear));

        delayOffset += safeTime;

        // With the defaults the total wait is 4.5 + 1.0 + 1.0 = 6.5 seconds before clicks are
        // read.
        yield return new WaitForSeconds(delayOffset);

        // skip waiting if mouse is pushed
        float timer = Time.time + waitTime;
        // Time.time is compared once per frame, so the hold ends on the first frame past the
        // deadline.
        while (Time.time < timer)
        {
            if (Input.GetMouseButtonDown(0))
            {
                break;
            }
            yield return null;
        }

        // In a networked match this side reports ready and then polls every frame until
        // AllMembersAreReady. Without a NetworkManager it proceeds at once.
        if (netman)
        {
            netman.ImReadyForStart();

            while (!netman.AllMembersAreReady())
            {
                yield return null;
            }
        }
        this.StopCoroutine("SkipCheck");

        Time.timeScale = 1.0f;

        // Exit effect: over fadeTime the circle grows to four times its size, becomes fully opaque
        // and keeps spinning.
        iTween.ScaleTo(this.CirclePanel, iTween.Hash(new object[] { "scale", new Vector3(4.0f, 4.0f, 1.0f), "time", fadeTime }));
        iTween.FadeTo(this.CirclePanel, iTween.Hash(new object[] { "alpha", 1.0f, "time", fadeTime }));
        iTween.RotateAdd(this.CirclePanel, iTween.Hash(new object[] { "z", -360.0f, "time", fadeTime, "looptype", iTween.LoopType.loop, "easetype", iTween.EaseType.linear }));

        // An empty StageName falls back to the BattleTest scene.
        if (BattleConfig.Instance.StageName == string.Empty)
            this.StartCoroutine(this.GoNextScene("BattleTest", this.fadeTime));
        else
            this.StartCoroutine(this.GoNextScene(BattleConfig.Instance.StageName, this.fadeTime));


    }

    /// <summary>
    /// Slides a party from memberMoveDistance units to one side back to its placed x position; at x
    /// 100 with sign -1 it starts at 40.
    /// </summary>
    private void moveMember(GameObject go, int sign, float delay)
    {
        Vector3 point = go.transform.position;
        iTween.MoveFrom(go, iTween.Hash(new object[] { 
                                            "x", point.x + this.memberMoveDistance * sign,
                                            "time", this.memberEnterTime,
                                            "delay", delay,
                                            "easetype", this.memberEaseType
        }));
    }

    /// <summary>
    /// Fades to white and waits out the fade, then loads through the NetworkManager when one exists
    /// and through Application.LoadLevel otherwise.
    /// </summary>
    private IEnumerator GoNextScene(string scene, float fadeoutTime)
    {
        if (!isBusy)
        {
            isBusy = true;
            FadeManager.Fade(Color.white, fadeoutTime);

            yield return new WaitForSeconds(fadeoutTime);

            if (this.netman != null)
                netman.LoadLevel(scene);
            else
                Application.LoadLevel(scene);

            isBusy = false;
        }
    }

    /// <summary>
    /// GetTeams is read as two teams of three parties, each party a pair of CharStatus values.
    /// </summary>
    private void Setup()
    {
        BattleConfig bc = BattleConfig.Instance;

        this.teams[0].name.Text = bc.GetTeamName(0);
        this.teams[1].name.Text = bc.GetTeamName(1);

        var result = bc.GetTeams();

        for (int i = 0; i < 2; ++i)
        {
            var target = result[i];
            for (int j = 0; j < 3; ++j)
            {
                // A party counts as present only if it exists and has a first member. Otherwise
                // its whole object receives Hide(true).
                if (target[j] != null && target[j][0] != null)
                {
                    var c1 = target[j][0];
                    var c2 = target[j][1];

                    // The PartySpec built from the pair supplies the skill list shown for that
                    // party.
                    var spec = new PartySpec(c1, c2);
                    this.teams[i].skills[j].Set(spec.skillList);

                    this.teams[i].members[j * 2].Status = c1;
                    this.teams[i].members[j * 2 + 1].Status = c2;
                }
                else
                {
                    this.teams[i].parties[j].BroadcastMessage("Hide", true);
                }
            }
        }
    }
}
