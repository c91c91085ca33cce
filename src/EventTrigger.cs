using System;
using System.Linq;

/// <summary>
/// When an event fires: the members who must be in the team, the window of elapsed battle seconds
/// [from, to], the conditions and the target they act on. EventData holds the table; each battle
/// works on copies, so IsUsed is per battle.
/// </summary>
public class EventTrigger
{
    /// <summary>
    /// The order indexes EventDirector.triggerConditionTexs.
    /// </summary>
    public enum Condition
    {
        Auto,
        SameParty,
        ContactFriend,
        Attack,
        Defeat,
        Defeated,
        Spellcard,
        Win,
        Event03,
    }

    public enum Target
    {
        None,
        EnemyParty1,
        EnemyParty2,
        EnemyParty3,
        EnemyHomebase,
        EnemyOutpost1,
        EnemyOutpost2,
    }

    public EventID id;
    public PermanentCharID[] members;
    public float from;
    public float to;
    public Condition[] conditions;
    public Target target;
    public bool IsUsed;

    public EventTrigger(int scenario, int chapter, int category, int index, PermanentCharID[] members,
        float from, float to, Condition[] conditions, Target target)
    {
        this.id = new EventID(scenario, chapter, category, index);
        this.members = members;
        this.from = from;
        this.to = to;
        this.conditions = conditions;
        this.target = target;
    }

    public EventTrigger(EventTrigger other)
        : this(other.id.scenario, other.id.chapter, other.id.category, other.id.index, other.members,
            other.from, other.to, other.conditions, other.target)
    {
    }

    static bool IsMember(PermanentCharID member, CharStatus status)
    {
        return !CharDBHolder.IsEmpty(status) && member.type.ToModel() == status.charID.model
            && (member.ex < 0 || member.ex == status.charID.status);
    }

    // The team slot that holds the member, or -1.
    static int FindSlot(PermanentCharID member, CharStatus[] team)
    {
        return Array.FindIndex(team, s => IsMember(member, s));
    }

    public bool IsJoinAllMembers(CharStatus[] team)
    {
        return members.All(m => FindSlot(m, team) >= 0);
    }

    /// <summary>
    /// Slots 0-1, 2-3 and 4-5 are the three parties.
    /// </summary>
    public bool IsSameParty(CharStatus[] team)
    {
        return IsJoinAllMembers(team) && members.Select(m => FindSlot(m, team) / 2).Distinct().Count() <= 1;
    }

    public bool IsDifferenceParty(CharStatus[] team)
    {
        return IsJoinAllMembers(team) && members.Select(m => FindSlot(m, team) / 2).Distinct().Count() > 1;
    }

    bool IsInTime(float time)
    {
        return !IsUsed && from <= time && time <= to;
    }

    // A condition that needs an act in battle; a trigger without one fires by time alone.
    static bool IsBattleAct(Condition c)
    {
        return c == Condition.Attack || c == Condition.Defeat || c == Condition.Defeated
            || c == Condition.Spellcard || c == Condition.Win;
    }

    public bool IsHitAutoTrigger(float time)
    {
        return IsInTime(time) && !conditions.Any(IsBattleAct);
    }

    bool IsHit(Condition condition, float time, CharStatus status, Target target)
    {
        return IsInTime(time) && conditions.Contains(condition)
            && (this.target == Target.None || this.target == target)
            && (members.Length == 0 || members.Any(m => IsMember(m, status)));
    }

    public bool IsHitAttack(float time, CharStatus status, Target target)
    {
        return IsHit(Condition.Attack, time, status, target);
    }

    public bool IsHitDefeat(float time, CharStatus status, Target target)
    {
        return IsHit(Condition.Defeat, time, status, target);
    }

    public bool IsHitDefeated(float time, CharStatus status, Target target)
    {
        return IsHit(Condition.Defeated, time, status, target);
    }

    public bool IsHitSpellcard(float time, CharStatus status, Target target)
    {
        return IsHit(Condition.Spellcard, time, status, target);
    }
}
