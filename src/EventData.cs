/*
 * Holds a fixed table of event triggers indexed by scenario and then chapter, and answers queries
 * against it for party matching, battle, win and lose moments. Every lookup goes through
 * GetEvents, which turns an out-of-range scenario or chapter into an empty array, so callers get
 * null, an empty array or CharDBHolder.emptyStatus instead of an exception. Queries that return
 * triggers hand back new EventTrigger instances rather than the table's own. Alongside the table
 * it keeps one temporary set of achievement flags for the chapter being played, and OpenFlag
 * writes each flag both there and through SaveData into the persistent save.
 */
using System;
using System.Linq;
using UnityEngine;

public class EventData
{
    /// <summary>
    /// Category numbers compared against each trigger's id.category in FindTriggers; each Find and
    /// Aggregate method passes exactly one of them.
    /// </summary>
    public class EventType
    {
        public const int Matching = 0; // マッチング
        public const int Battle = 1; // 戦闘
        public const int Win = 2; // 勝利
        public const int Lose = 3; // 敗北
    }

    /// <summary>
    /// Shared zero-length result for out-of-range lookups, so a miss allocates nothing, and LINQ or
    /// Array.Find over it yields no matches.
    /// </summary>
    static EventTrigger[] emptyTrigger = new EventTrigger[0];

    /// <summary>
    /// Builds the whole trigger table once, before any static member of EventData is first used.
    /// </summary>
    static EventData()
    {
        // Must be assigned before the table below is built, because many entries reference this
        // array. Every entry that uses it shares this one instance, so changing its contents would
        // change the conditions of all of them at once.
        triggerConditionAuto = new EventTrigger.Condition[1] { EventTrigger.Condition.Auto };

        // The outer index is the scenario and the middle index is the chapter. Each inner array
        // lists one chapter's triggers in the order FindForMatching searches them. Only scenario 0
        // exists, with chapters 0 to 7, and each chapter ends with an entry that has no members
        // and only the Auto condition.
        triggers = new EventTrigger[][][]
        {
            new EventTrigger[][]{
                // 0
                new EventTrigger[]{
                    new EventTrigger(0, 0, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty}, EventTrigger.Target.None),
                    new EventTrigger(0, 0, 1,  1, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty,EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty1),
                    new EventTrigger(0, 0, 1,  2, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty,EventTrigger.Condition.Defeat}, EventTrigger.Target.EnemyParty1),
                    new EventTrigger(0, 0, 1,  3, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty,EventTrigger.Condition.Attack,EventTrigger.Condition.Event03}, EventTrigger.Target.EnemyHomebase),
                    new EventTrigger(0, 0, 2,  4, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f,   0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 0, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 1
                new EventTrigger[]{
                    new EventTrigger(0, 1, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty}, EventTrigger.Target.None),
                    new EventTrigger(0, 1, 1,  1, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty,EventTrigger.Condition.Spellcard}, EventTrigger.Target.EnemyParty1),
                    new EventTrigger(0, 1, 2,  2, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 1, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 2
                new EventTrigger[]{
                    new EventTrigger(0, 2, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty}, EventTrigger.Target.None),
                    new EventTrigger(0, 2, 1,  1, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Defeat}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 2, 2,  2, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f,   0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 2, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 3
                new EventTrigger[]{
                    new EventTrigger(0, 3, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 0f, 250f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 3, 1,  1, new PermanentCharID[]{new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 3, 1,  2, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyHomebase),
                    new EventTrigger(0, 3, 1,  3, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1),new PermanentCharID(CharType.Meirin,-1)}, 80f, 160f, new EventTrigger.Condition[]{}, EventTrigger.Target.None),
                    new EventTrigger(0, 3, 1,  4, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 125f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Defeat}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 3, 2,  5, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 0f, 0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 3, 0, 10, new PermanentCharID[]{}, 0f, 0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 4
                new EventTrigger[]{
                    new EventTrigger(0, 4, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 4, 1,  1, new PermanentCharID[]{}, 80f, 160f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 4, 1,  2, new PermanentCharID[]{new PermanentCharID(CharType.Meirin,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 4, 1,  3, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 80f, 160f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 4, 1,  4, new PermanentCharID[]{new PermanentCharID(CharType.Marisa,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Defeat}, EventTrigger.Target.EnemyParty1),
                    new EventTrigger(0, 4, 1,  5, new PermanentCharID[]{new PermanentCharID(CharType.Cirno,-1), new PermanentCharID(CharType.Daiyousei,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyHomebase),
                    new EventTrigger(0, 4, 2,  6, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 0f,   0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 4, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 5
                new EventTrigger[]{
                    new EventTrigger(0, 5, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Remilia,-1)}, 0f, 250f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 5, 1,  1, new PermanentCharID[]{new PermanentCharID(CharType.Sakuya,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 5, 1,  2, new PermanentCharID[]{new PermanentCharID(CharType.Rumia,-1), new PermanentCharID(CharType.Cirno,-1)}, 80f, 160f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 5, 1,  3, new PermanentCharID[]{new PermanentCharID(CharType.Marisa,-1)}, 125f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Spellcard}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 5, 1,  4, new PermanentCharID[]{new PermanentCharID(CharType.Remilia,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 5, 1,  5, new PermanentCharID[]{new PermanentCharID(CharType.Meirin,-1), new PermanentCharID(CharType.Sakuya,-1)}, 0f, 250f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 5, 2,  6, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Remilia,-1)}, 0f,   0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 5, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 6
                new EventTrigger[]{
                    new EventTrigger(0, 6, 1,  0, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Remilia,-1)}, 0f, 250f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 6, 1,  1, new PermanentCharID[]{new PermanentCharID(CharType.Remilia,-1), new PermanentCharID(CharType.Sakuya,-1)}, 125f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.SameParty}, EventTrigger.Target.None),
                    new EventTrigger(0, 6, 1,  2, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 80f, 160f, triggerConditionAuto, EventTrigger.Target.None),
                    new EventTrigger(0, 6, 1,  3, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 125f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Defeat}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 6, 1,  4, new PermanentCharID[]{new PermanentCharID(CharType.Cirno,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 6, 1,  5, new PermanentCharID[]{new PermanentCharID(CharType.Patchouli,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Attack}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 6, 1,  6, new PermanentCharID[]{new PermanentCharID(CharType.Meirin,-1)}, 125f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Defeat}, EventTrigger.Target.EnemyParty2),
                    new EventTrigger(0, 6, 1,  7, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1)}, 0f, 250f, new EventTrigger.Condition[]{EventTrigger.Condition.Defeated}, EventTrigger.Target.None),
                    new EventTrigger(0, 6, 2,  8, new PermanentCharID[]{new PermanentCharID(CharType.Reimu,-1), new PermanentCharID(CharType.Remilia,-1)}, 0f, 0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 6, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
                // 7
                new EventTrigger[]{
                    new EventTrigger(0, 7, 2,  0, new PermanentCharID[]{},   0f,   0f, new EventTrigger.Condition[]{EventTrigger.Condition.Win}, EventTrigger.Target.None),
                    new EventTrigger(0, 7, 0, 10,                                 new PermanentCharID[]{},   0f,   0f, triggerConditionAuto, EventTrigger.Target.None),
                },
            },
        };
    }

    static EventTrigger.Condition[] triggerConditionAuto;

    /// <summary>
    /// Indexed as [scenario][chapter][n] by GetEvents; it is assigned only in the static
    /// constructor and is not modified anywhere else in this class.
    /// </summary>
    static EventTrigger[][][] triggers;

    /// <summary>
    /// Both indices are range-checked against the jagged arrays, so a negative or too-large
    /// scenario or chapter returns emptyTrigger. For example, scenario 1 gives an empty array
    /// because the table has only scenario 0.
    /// </summary>
    static EventTrigger[] GetEvents(int scenario, int chapter)
    {
        if (0 <= scenario && scenario < triggers.Length)
            if (0 <= chapter && chapter < triggers[scenario].Length)
                return triggers[scenario][chapter];

        return emptyTrigger;
    }

    /// <summary>
    /// Returns the first trigger in the chapter whose id.index equals index. It returns null when
    /// nothing matches or the chapter does not exist, because Array.Find yields the default value
    /// on a miss.
    /// </summary>
    static EventTrigger GetEvent(int scenario, int chapter, int index)
    {
        return Array.Find(GetEvents(scenario, chapter), p => p.id.index == index);
    }

    // 実績の数を取得
    public static int GetAchivementNum(int scenario, int chapter)
    {
        // Counts the triggers whose index lies in 1 to 10, so index 0 entries are left out and the
        // closing index 10 entry is counted. Chapter 1 has indices 0, 1, 2 and 10, which gives 3.
        return GetEvents(scenario, chapter).Count(p => (0 < p.id.index && p.id.index <= 10));
    }

    /// <summary>
    /// Looks up the trigger by index and maps members[memberIndex] to a status through
    /// CharDBHolder.GetStatus; a missing chapter, trigger or member returns
    /// CharDBHolder.emptyStatus instead. For scenario 0, chapter 3, index 3, which lists two
    /// members, memberIndex 1 gives the second member's status and memberIndex 2 gives emptyStatus.
    /// </summary>
    public static CharStatus GetCast(int scenario, int chapter, int index, int memberIndex)
    {
        var ev = GetEvent(scenario, chapter, index);
        if (ev != null)
        {
            var members = ev.members;
            if (0 <= memberIndex && memberIndex < members.Length)
                return CharDBHolder.GetStatus(members[memberIndex]);
        }
        return CharDBHolder.emptyStatus;
    }

    /// <summary>
    /// Returns null when the scenario, chapter or index matches no trigger, unlike GetCast, which
    /// falls back to a default, so callers must check the result.
    /// </summary>
    public static EventTrigger.Condition[] GetEventConditions(int scenario, int chapter, int index)
    {
        var ev = GetEvent(scenario, chapter, index);
        if (ev != null)
            return ev.conditions;

        return null;
    }

    // 編成条件を満たすイベントトリガーを検索
    public static EventID FindForMatching(int scenario, int chapter, CharStatus[] member)
    {
        // Only Matching-category triggers are considered, and the first match in table order wins.
        // When several triggers fit the same party, the earlier entry in the chapter's array takes
        // priority; the result is null when nothing matches.
        var triggers = FindTriggers(scenario, chapter, EventType.Matching, member);
        if (triggers != null && triggers.Length >= 1)
            return triggers[0].id;

        return null;
    }

    /// <summary>
    /// Takes the Battle-category triggers whose members and SameParty rule fit, then drops any that
    /// carry ContactFriend unless IsDifferenceParty also holds for the given party. AggregateForWin
    /// and AggregateForLose apply the same extra filter to their own categories.
    /// </summary>
    public static EventTrigger[] AggregateForBattle(int scenario, int chapter, CharStatus[] member)
    {
        return FindTriggers(scenario, chapter, EventType.Battle, member)
            .Where(p => { return !p.conditions.Contains(EventTrigger.Condition.ContactFriend) || p.IsDifferenceParty(member); })
            .ToArray();
    }

    /// <summary>
    /// Identical to AggregateForBattle except for the category passed to FindTriggers.
    /// </summary>
    public static EventTrigger[] AggregateForWin(int scenario, int chapter, CharStatus[] member)
    {
        return FindTriggers(scenario, chapter, EventType.Win, member)
            .Where(p => { return !p.conditions.Contains(EventTrigger.Condition.ContactFriend) || p.IsDifferenceParty(member); })
            .ToArray();
    }

    public static EventTrigger[] AggregateForLose(int scenario, int chapter, CharStatus[] member)
    {
        return FindTriggers(scenario, chapter, EventType.Lose, member)
            .Where(p => { return !p.conditions.Contains(EventTrigger.Condition.ContactFriend) || p.IsDifferenceParty(member); })
            .ToArray();
    }

    /// <summary>
    /// This is the filter shared by every query. A trigger matches when its category equals the
    /// requested one and IsJoinAllMembers accepts the party; if its conditions include SameParty,
    /// IsSameParty must also accept the party. Each match is wrapped in a new EventTrigger built
    /// from the table entry, so callers get new objects in table order rather than the table's own
    /// instances. An out-of-range chapter yields an empty array, not null.
    /// </summary>
    public static EventTrigger[] FindTriggers(int scenario, int chapter, int category, CharStatus[] member)
    {
        return GetEvents(scenario, chapter)
            .Where(p => { return p.id.category == category && p.IsJoinAllMembers(member) && (!p.conditions.Contains(EventTrigger.Condition.SameParty) || p.IsSameParty(member)); })
            .Select(p => { return new EventTrigger(p); })
            .ToArray();
    }

    /// <summary>
    /// Per-chapter flag set that remembers one scenario and chapter and up to ten flags for it,
    /// wiping the flags whenever a different chapter is opened.
    /// </summary>
    public class Achivement
    {
        public int scenario;
        public int chapter;
        /// <summary>
        /// Ten slots, indices 0 to 9; Open ignores other indices and IsOpened reports them as
        /// false.
        /// </summary>
        public bool[] flags = new bool[10];

        public void Clear()
        {
            Array.Clear(flags, 0, flags.Length);
        }
        /// <summary>
        /// Switching to another scenario or chapter clears all flags first, so only the most
        /// recently opened chapter's flags are kept. Opening index 2 of chapter 1 and then index 0
        /// of chapter 2 leaves only index 0 set.
        /// </summary>
        public void Open(int scenario, int chapter, int index)
        {
            if (this.scenario != scenario || this.chapter != chapter)
            {
                Clear();
                this.scenario = scenario;
                this.chapter = chapter;
            }

            if (0 <= index && index < flags.Length)
                flags[index] = true;
        }

        /// <summary>
        /// Returns false for any chapter other than the one last opened, even if flags were set for
        /// it before the switch.
        /// </summary>
        public bool IsOpened(int scenario, int chapter, int index)
        {
            if (this.scenario != scenario || this.chapter != chapter)
                return false;

            if (0 <= index && index < flags.Length)
                return flags[index];

            return false;
        }
    }

    /// <summary>
    /// Session-only flags. A new instance starts at scenario 0, chapter 0 with every flag false,
    /// and nothing here is written to disk.
    /// </summary>
    static Achivement temporaryAchivement = new Achivement();

    public static void ClearFlags()
    {
        temporaryAchivement.Clear();
    }

    /// <summary>
    /// Sets the flag both in the session set and in the persistent save. SaveData.OpenAchivement
    /// accepts indices up to 31 while the session set holds only 0 to 9, so higher indices reach
    /// only the save.
    /// </summary>
    public static void OpenFlag(int scenario, int chapter, int index)
    {
        temporaryAchivement.Open(scenario, chapter, index);
        SaveData.OpenAchivement(scenario, chapter, index);
    }

    /// <summary>
    /// Reads only the session set, so it is true just for flags opened through OpenFlag since the
    /// last ClearFlags or chapter switch, even if the save already held them.
    /// </summary>
    public static bool IsFlagJustOpened(int scenario, int chapter, int index)
    {
        return temporaryAchivement.IsOpened(scenario, chapter, index);
    }
}
