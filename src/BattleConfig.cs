/*
 * Holds one battle setup that lasts across scenes: mode, selected scenario and chapter, team names
 * and six character slots per team. Instance finds or creates the single component. Callers fill
 * slots with SetTeamMembers; GetTeams then groups each team's six slots into three pairs, and
 * SetupEventTriggers and GetPreBattleEvent read the friend team's slots.
 */
using System;
using System.Linq;
using UnityEngine;


[Serializable]
public class BattleConfigTestSet
{
    public bool enable;
    public int scenario;
    public int chapter;
    public int index;
    public PermanentCharID[] friendSlot = new PermanentCharID[6];
    public PermanentCharID[] enemySlot = new PermanentCharID[6];

    public void Setup()
    {
    }

}

public class BattleConfig : MonoBehaviour
{
    public enum BattleMode
    {
        Scenario,
        NetworkMatching
    }

    private static BattleConfig instance = null;
    public static BattleConfig Instance
    {
        get
        {
            // The scene is searched only while no instance is registered; the Create call then
            // returns the found object, or builds a new one when the search fails.
            if (!instance)
            {
                instance = FindObjectOfType(typeof(BattleConfig)) as BattleConfig;
                if (instance == null && Application.isEditor)
                {
                    Debug.LogWarning("No BattleConfig object is found.");
                }
                return Create();
            }

            return instance;
        }
    }

    /// <summary>
    /// A second BattleConfig destroys its own GameObject, so the first stays registered and,
    /// through DontDestroyOnLoad, survives scene changes.
    /// </summary>
    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("You can only have one instance of this singleton object in existence.");
            Destroy(gameObject);
            return;
        }

        instance = this;
        DontDestroyOnLoad(gameObject);

        TeamName[0] = "TEAM1";
        TeamName[1] = "TEAM2";
    }

    private void OnDestroy()
    {
        // Only the registered instance clears the reference, so destroying a rejected duplicate
        // leaves the live one in place.
        if(instance==this)instance=null;
    }

    public static BattleConfig Create()
    {
        if (instance != null) return instance;
        // AddComponent runs Awake at once, which registers the new component and sets the default
        // team names.
        var obj = new GameObject("BattleConfig");
        return obj.AddComponent<BattleConfig>();
    }

    public BattleMode Mode = BattleMode.Scenario;

    public int SelectedScenario;
    public int SelectedChapter;
    public string StageName;

    public string[] TeamName = new string[2];

    // First index -> enemy team, 0:friend 1:enemy
    // Second index -> CharacterMask
    private CharStatus[][] memberSlot = { new CharStatus[6], new CharStatus[6]};

    /// <summary>
    /// Offline enemy pair order: party 0 takes slots 2 and 3, party 1 takes slots 0 and 1, party 2
    /// takes slots 4 and 5.
    /// </summary>
    private static readonly int[] enemyOrder = new int[] {1, 0, 2};

    /// <summary>
    /// Result is indexed [team][party][member]. With a network peer, both teams keep slot order;
    /// otherwise the enemy team is reordered through enemyOrder.
    /// </summary>
    public CharStatus[][][] GetTeams()
    {
        if (Network.peerType != NetworkPeerType.Disconnected)
        {
            return new CharStatus[2][][]
            {
                GetParty(0, x => x * 2),
                GetParty(1, x => x * 2)
            };
        } else
        {
            return new CharStatus[2][][]
            {
                GetParty(0, x => x * 2),
                GetParty(1, x => enemyOrder[x] * 2)
            };
        }
    }

    /// <summary>
    /// proc maps party index i to the first of two adjacent slots. A pair with either member empty,
    /// including null slots before any SetTeamMembers call, becomes a two-element array of nulls,
    /// so every party has length 2.
    /// </summary>
    private CharStatus[][] GetParty(int index, Func<int, int> proc)
    {
        var team = memberSlot[index];
        var party = new CharStatus[3][];
        for (int i = 0; i < 3; i++)
        {
            int s = proc(i);
            if (team[s].IsEmpty() || team[s + 1].IsEmpty())
            {
                party[i] = new CharStatus[2];
                continue;
            }

            party[i] = new CharStatus[]
            {
                team[s],
                team[s+1]
            };

        }
        return party;
    }

    /// <summary>
    /// Returns the stored array itself, so writes by the caller change this configuration.
    /// </summary>
    public CharStatus[] GetTeamMembers(int teamNo)
    {
        return memberSlot[teamNo];
    }

    public CharStatus[][] GetBothTeamMembers()
    {
        return memberSlot;
    }

    /// <summary>
    /// Setup slot with CharStatus.
    /// If length of src is bigger than max size (6), extra data is cut off.
    /// </summary>
    /// <param name="teamNo"></param>
    /// <param name="src"></param>
    public void SetTeamMembers(int teamNo, CharStatus[] src)
    {
        var slot = memberSlot[teamNo];
        int length = src.Length;
        if (length < 0) length = 0;
        if (length > 6) length = 6;
        // Example: four entries fill slots 0 to 3 and slots 4 and 5 get CharDBHolder.emptyStatus,
        // which CharDBHolder.Awake assigns; eight entries keep only the first six.
        for (int i = 0; i < length; i++)
        {
            slot[i] = src[i];
        }
        for (int i = length; i < 6; i++)
        {
            slot[i] = CharDBHolder.emptyStatus;
        }
    }

    /// <summary>
    /// "id"(String) to "status"(CharStatus) translation.
    /// </summary>
    /// <param name="teamNo"></param>
    /// <param name="src"></param>
    public void SetTeamMembers(int teamNo, params PermanentCharID[] src)
    {
        // Each ID resolves through CharDBHolder.GetStatus, so a null ID or one whose model is
        // outside the database becomes the empty status.
        SetTeamMembers(teamNo, (from s in src select CharDBHolder.GetStatus(s)).ToArray());
    }

    public void SetTeamName(int teamNo, string name, bool userTeam)
    {
        // The suffix is appended only when userTeam is true; other names are stored as given.
        if(userTeam) name += "軍";
        TeamName[teamNo] = name;
    }

    public string GetTeamName(int teamNo)
    {
        return TeamName[teamNo];
    }

    public EventTrigger[] Triggers;

    public void SetupEventTriggers()
    {
        // Only scenario mode builds triggers; other modes get an empty array rather than null, so
        // callers can iterate Triggers either way.
        if(Mode==BattleMode.Scenario)
        {
            Triggers = EventData.AggregateForBattle(SelectedScenario, SelectedChapter, memberSlot[0]);
        } else
        {
            Triggers = new EventTrigger[0];
        }
    }

    public EventID GetPreBattleEvent()
    {
        return EventData.FindForMatching(SelectedScenario, SelectedChapter, memberSlot[0]);
    }
}
