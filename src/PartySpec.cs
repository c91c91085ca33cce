/*
 * Combines two characters into one pair summary: the constructor adds their cost and stat fields
 * and merges their skills once, into readonly fields.
 */
using System.Collections.Generic;
using UnityEngine;

public class PartySpec
{
    //2人の個性
    public readonly CharStatus memberMain;
    public readonly CharStatus memberSub;

    //合計値
    public readonly float cost;

    public readonly float hp;
    public readonly float attack;
    public readonly float defense;
    public readonly float intellect;
    public readonly float range;
    public readonly float speed;

    //スキル
    public readonly List<SpecialSkillDisplay.ID> skillList;

    public PartySpec(CharStatus status1, CharStatus status2)
    {
        memberMain = status1;
        memberSub = status2;
        // Both statuses must be non-null; emptyStatus has every one of these at zero, so an empty
        // partner adds nothing to the sums.
        cost = status1.cost + status2.cost;
        hp = status1.hp + status2.hp;
        attack = status1.attack + status2.attack;
        defense = status1.defense + status2.defense;
        intellect = status1.intellect + status2.intellect;
        range = status1.range + status2.range;
        speed = status1.speed + status2.speed;
        skillList = SpecialSkillDisplay.Convert(status1.skill, status2.skill);
    }
}
