/*
 * Holds the spell card effects as public static coroutines taking a caster and a set of target
 * actors. The static constructor lists these methods by reflection into an index-to-name array and
 * a name-to-index dictionary, so a card can be stored as a number or a name and resolved to a
 * method. Each effect first waits three seconds of real time, unaffected by the time scale. It
 * then applies its result through BuffEffect components, DoDamage or DelayedDamage, with durations
 * and amounts mostly scaled by the caster's intellect or attack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// スペルカードの効果
/// </summary>
public static class SpecaEffects
{
	/// <summary>エフェクト時間</summary>
	private const float DEFAULT_EFFECT_TIME = 3.0f;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    static SpecaEffects()
    {
        // Without FlattenHierarchy, static members of base types are left out, so only this
        // class's public static methods are listed; the static constructor is not a method here.
        MethodInfo[] methods = typeof(SpecaEffects).GetMethods(BindingFlags.Public | BindingFlags.Static);
        indexToName = new string[methods.Length];
        nameToIndex = new Dictionary<string, int>(methods.Length);

        // Indices follow the order GetMethods returns, which the runtime does not promise to match
        // declaration order.
        int count = 0;
        foreach (MethodInfo m in methods)
        {
            indexToName[count] = m.Name;
            // Add throws on a repeated name, so two public static methods with the same name would
            // break the static constructor.
            nameToIndex.Add(m.Name, count++);
        }
    }

    /// <summary>
    /// インデックス対メソッド名リスト
    /// </summary>
    public static readonly string[] indexToName;

    /// <summary>
    /// メソッド名対インデックスの辞書
    /// </summary>
    public static readonly Dictionary<string, int> nameToIndex;

    #region スペルカード効果

    public static IEnumerator None(PartyBehaviour caster, BattleActor[] actors)
    {
        // Waits only; no effect is applied afterward.
        float startTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }
    }

    public static IEnumerator Reimu01_MusouHuuin(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 50 gives a duration of 15 + 5 = 20 seconds.
        int time = Mathf.FloorToInt(15.0f + caster.status.intellect / 10.0f);
        
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 100.0f, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.RangeBonus, 2.0f, time);
        // Produces minus a quarter of the interval; a fireInterval of 2.0 gives -0.5.
        float fireIntervalBonus = (caster.status.fireInterval * (3.0f / 4.0f)) - caster.status.fireInterval;
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.FireIntervalBonus, fireIntervalBonus, time);
    }

    public static IEnumerator Reimu02_Daikekkai(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        int time = Mathf.FloorToInt(20.0f + caster.status.intellect / 10.0f);
        // Bonus equals the caster's defense minus exDefense; each target gets a flat +1.
        float myDef = caster.status.defense - caster.status.exDefense;

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, myDef, time);

        foreach (BattleActor actor in actors)
        {
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, 1.0f, time);
        }
    }

    public static IEnumerator Marisa01_MasterSpark(PartyBehaviour caster, BattleActor[] actors)
    {
		// プレイヤーが操作する場合はクリアチェック
		if( caster.teamID == 0 )
		{
			GameManager gm = GameObject.Find("GameManager").GetComponent<GameManager>();
			foreach (BattleActor actor in actors)
			{
				// The lambda passes each trigger's own IsHitSpellcard test to CheckBattleTrigger.
				gm.CheckBattleTrigger( (tr, time, status, target) => { return tr.IsHitSpellcard(time, status, target); }, caster, actor );
			}
		}
		
		float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Attack 100 gives 250 damage to every target.
        float damage = 200.0f + caster.status.attack / 2.0f;

        foreach (BattleActor actor in actors)
        {
            actor.DoDamage(caster, damage, true);
        }
    }

    public static IEnumerator Marisa02_KaritekuZe(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 50 gives 35 seconds.
        int time = Mathf.FloorToInt(30.0f + caster.status.intellect / 10.0f);

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 50.0f, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.RangeBonus, 2.0f, time);

        foreach (BattleActor actor in actors)
        {
            // Dispell is applied to every target actor.
            BuffEffect.Dispell(actor);
        }
    }

    public static IEnumerator Daiyousei_Ibuki(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 100 gives 250. The amount is passed negated, the same value for the caster and
        // for each actor.
        float damage = 200.0f + caster.status.intellect / 2.0f;
        
        caster.DoDamage(caster, -damage, true);

        foreach (BattleActor actor in actors)
        {
            actor.DoDamage(caster, -damage, true);
        }
    }

    public static IEnumerator Cirno01_IcycleFall(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // With no targets, the coroutine ends after the wait without effect.
        if( actors.Length == 0 ) { yield break; }
        // Random.Range with integers excludes its upper bound, so any index is valid.
        BattleActor target = actors[Random.Range(0, actors.Length)];
        // Caster intellect 40 against target 100 gives 10 - 6 = 4 seconds; a gap of 70 or more
        // bottoms out at 3.
        int time = Mathf.Max( 3, Mathf.FloorToInt(10.0F + (caster.status.intellect - target.status.intellect) / 10.0F) );

        target.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.SpeedBonus, -2.0F, time);

        float damage = 50.0f + caster.status.intellect / 2.0f;

        target.DoDamage(caster, damage, true);
    }

    public static IEnumerator Cirno02_MichiniMayou(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }
        
        foreach ( BattleActor actor in actors )
        {
            // Each target gets its own duration, with a floor of 5 seconds.
            int time = Mathf.Max( 5, Mathf.FloorToInt(12.0F + (caster.status.intellect - actor.status.intellect) / 10.0F) );

            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.SpeedBonus, -4.0F, time);
        }
    }

    public static IEnumerator Meirin01_Kiwotsukau(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect is divided by 20 here, so intellect 100 gives 25 seconds.
        int time = Mathf.FloorToInt( 20.0F + caster.status.intellect / 20.0F );

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 70.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, 70.0F, time);
    }

    public static IEnumerator Meirin02_GokusaiTyphoon(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 100 gives 15 seconds for all four bonuses.
        int time = Mathf.FloorToInt( 10.0F + caster.status.intellect / 20.0F );

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 100.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, 100.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.SpeedBonus, 3.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.RangeBonus, 3.0F, time);
    }

    public static IEnumerator Koakuma_Itadzura(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        foreach ( BattleActor actor in actors )
        {
            // Each target's duration depends on its own intellect, with a minimum of 3 seconds.
            int time = Mathf.Max( 3, Mathf.FloorToInt( 10.0F + (caster.status.intellect - actor.status.intellect) / 10.0F ) );

            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, -30.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, -30.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.IntellectBonus, -30.0F, time);
        }
    }

    public static IEnumerator Patchouli01_RoyalFlare(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        foreach ( BattleActor actor in actors )
        {
            // Caster 100 against target 600 gives 300 - 250 = 50, raised to the floor of 100.
            float damage = Mathf.Max( 100.0F, 300.0F + (caster.status.intellect - actor.status.intellect) / 2.0F );

            actor.DoDamage(caster, damage, true);
        }
    }
    
    public static IEnumerator Patchouli02_Shoukyokuteki(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Fixed duration, independent of stats.
        int time = 15;
        float fireIntervalBonus = (caster.status.fireInterval * (3.0f / 4.0f)) - caster.status.fireInterval;

        // The caster is held in place by DontMove for the same 15 seconds as the bonuses.
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DontMove, 0.0F, time);

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 100.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, 100.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.RangeBonus, 4.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.FireIntervalBonus, fireIntervalBonus, time);
        // A negative HealOverTime is applied alongside the bonuses.
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.HealOverTime, -10.0f, time);
    }

    public static IEnumerator Sakuya01_TheWorld(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Fixed 8 seconds for all four effects on each target.
        int time = 8;

        foreach ( BattleActor actor in actors )
        {
            // A -1000 range bonus is applied, together with DontMove, SpecaCancel and TheWorld.
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.RangeBonus, -1000.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DontMove, 0.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.SpecaCancel, 0.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.TheWorld, 0.0F, time);
        }
    }

    public static IEnumerator Sakuya02_KouchanoYoui(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 50 gives 10 seconds, the same for the caster and every target.
        int time = Mathf.FloorToInt( 5.0F + caster.status.intellect / 10.0F );

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 30.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.HealOverTime, 10.0f, time);

        foreach ( BattleActor actor in actors )
        {
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 30.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.HealOverTime, 10.0f, time);
        }
    }

    public static IEnumerator Remilia01_Charisma(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 50 gives 15 seconds.
        int time = Mathf.FloorToInt( 10.0F + caster.status.intellect / 10.0F );

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 70.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, 70.0F, time);

        foreach ( BattleActor actor in actors )
        {
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 70.0F, time);
            actor.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.DefenseBonus, 70.0F, time);
        }
    }

    public static IEnumerator Remilia02_SpearTheGungnir(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }
        // Attack 100 gives 300 damage to each target.
        float damage = 250.0F + caster.status.attack / 2.0F;
        foreach ( BattleActor actor in actors )
        {
            actor.DoDamage(caster, damage, true);
        }
    }

    public static IEnumerator Frandre01_SositeDaremo(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // Intellect 30 gives 10 seconds.
        int time = Mathf.FloorToInt( 7.0F + caster.status.intellect / 10.0F );

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 150.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.IntellectBonus, 100.0F, time);
        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.SpeedBonus, 5.0F, time);

        // 9999 damage is scheduled on the caster itself, with the same delay as the buff duration.
        caster.DelayedDamage(caster, 9999.0F, false, time);
    }

    public static IEnumerator Frandre02_AsondeKureru(PartyBehaviour caster, BattleActor[] actors)
    {
        float startTime = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup - startTime < DEFAULT_EFFECT_TIME)
        {
            yield return null;
        }

        // As in Cirno01, empty targets end the effect after the wait.
        if( actors.Length == 0 ) { yield break; }
        BattleActor target = actors[Random.Range(0, actors.Length)];
        // Same floored 3-second minimum as Cirno01.
        int time = Mathf.Max( 3, Mathf.FloorToInt(10.0F + (caster.status.intellect - target.status.intellect) / 10.0F) );

        caster.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.AttackBonus, 150.0F, time);

        // Only a party can follow; any target is taunted.
        if( target is PartyBehaviour ) { (target as PartyBehaviour).Follow(caster); }
        // The taunt matches the duration of the caster's attack buff.
        target.gameObject.AddComponent<BuffEffect>().Initialize(BuffEffect.Type.Taunted, 0.0F, time);
    }

	#endregion
}
