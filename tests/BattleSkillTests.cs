using System.Linq;
using UnityEngine;
using Xunit;

public class BattleSkillTests
{
    static PartyBehaviour Party(int n) { return GameObject.Find("Party " + n).GetComponent<PartyBehaviour>(); }

    /// <summary>Chapter 1-n (unlocked) from the chapter select into its battle, events clicked through.</summary>
    static GameRun ToChapterBattle(GameRun game, int chapter)
    {
        game.WaitFor("TitleMenu").Do("wait 0.6");
        for (int c = 1; c <= chapter; c++) SaveData.UnlockScenario(0, c);
        game.Do("click Story").WaitFor("ChapterSelect").Do("wait 2", "click Go").WaitFor("PreBattleEvent");
        BattleTests.ClickUntil(game, () => Application.loadedLevelName == "Matching");
        return game.WaitFor(BattleConfig.Instance.StageName);
    }

    [Fact]
    public void PartySkillsComeFromTheirCharactersAndShowInTheStatus()
    {
        using (var game = ToChapterBattle(new GameRun(), 2))
        {
            BattleTests.UntilStarted(game);
            // Chapter 1-3: Cirno leads Party 1 from Outpost 1; her iron wall raises its defense by a
            // quarter. A party takes its leader's skills; Daiyousei's healing, as the fellow's
            // alone, is not added.
            var cirno = Party(1);
            Assert.Equal(1.25f, cirno.home.status.defense);
            Assert.Null(cirno.GetComponent<SkillIronWall>());
            Assert.Null(cirno.GetComponent<SkillHealing>());
            // Meirin leads the computer's Party 5: her melee strikes a party that comes close.
            var meirin = Party(5);
            Assert.NotNull(meirin.GetComponent<SkillMelee>());
            cirno.leader.transform.position = meirin.position + Vector3.right * 0.5f;
            float hp = cirno.currentHP;
            game.Do("wait 16");
            Assert.Contains("[sound] melee", game.Output.ToString());
            Assert.True(cirno.currentHP < hp);
        }
    }

    [Fact]
    public void ASpellCardSpendsPowerPausesForItsCutinAndHitsItsTargets()
    {
        using (var game = ToChapterBattle(new GameRun(), 1))
        {
            BattleTests.UntilStarted(game);
            var gman = BattleTests.Manager;
            // Chapter 1-2's opening event gave the player a full gauge of 12.
            Assert.True(gman.GetSpecaPower(0) >= 12f - 0.01f);
            var party = Party(2);
            Assert.Equal(CharType.Reimu.ToModel(), party.leaderStatus.charID.model);
            float attack = party.status.attack;
            game.Do("key \"Spell Card\"");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("[sound] spell card", game.Output.ToString());
            Assert.Equal(9f, gman.GetSpecaPower(0), 1);
            game.Do("wait 6");
            Assert.Equal(1f, Time.timeScale);
            // Musou Huuin: the caster's attack rises by 100.
            Assert.Equal(attack + 100f, party.status.attack);

            // Master Spark, from Marisa as leader, hits the enemy party in its circle for 200 plus
            // half the party's attack.
            game.Do("key \"Switch Leader\"", "key \"Switch Auto Attack\"");
            var enemy = Party(5);
            enemy.leader.transform.position = party.position + new Vector3(1, 0, 2);
            float hp = enemy.currentHP;
            game.Do("key \"Spell Card\"");
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f);
            Assert.Equal(hp - (200f + party.status.attack / 2f), enemy.currentHP, 0);
        }
    }

    [Fact]
    public void ABattleEventFiresOnceOnItsConditionAndPlayGoesOn()
    {
        using (var game = ToChapterBattle(new GameRun(), 0))
        {
            BattleTests.UntilStarted(game);
            var enemy = Party(5);
            enemy.DoDamage(Party(2), 0, false);
            game.Do("wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("begin EventPlot_0000_01", game.Output.ToString());
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f);
            int remain = BattleTests.Manager.timeRemain;
            enemy.DoDamage(Party(2), 0, false);
            game.Do("wait 3");
            Assert.Equal(1, game.Output.ToString().Split("begin EventPlot_0000_01").Length - 1);
            Assert.True(BattleTests.Manager.timeRemain < remain);
        }
    }

    [Fact]
    public void EventsQueuedBackToBackBothPlayAndTheBattleGoesOn()
    {
        using (var game = ToChapterBattle(new GameRun(), 0))
        {
            BattleTests.UntilStarted(game);
            // One frame's hits on the enemy party and on its homebase queue two events in a row.
            Party(5).DoDamage(Party(2), 0, false);
            BattleTests.Manager.GetHomebase(1).DoDamage(Party(2), 0, false);
            BattleTests.ClickUntil(game, () => game.Output.ToString().Contains("begin EventPlot_0000_03"));
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f && !BattleTests.Manager.isPlayingEvent);
        }
    }

    [Fact]
    public void ActionSkillFiresTheLeadersScatteringBulletAtEnemiesInRange()
    {
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu").Do("wait 0.6");
            for (int c = 1; c <= 3; c++) SaveData.UnlockScenario(0, c);
            var team = new[] { CharType.Reimu, CharType.Marisa, CharType.Koakuma, CharType.Patchouli, CharType.Sakuya, CharType.Remilia };
            foreach (var t in team) SaveData.UnlockChar(t, 0);
            game.Do("click Story").WaitFor("ChapterSelect").Do("wait 2", "click Go").WaitFor("DeckSelect").Do("wait 1");
            for (int i = 0; i < 6; i++) game.Do(string.Format("drag {0} \"Member {1}\"", team[i], i + 1));
            game.Do("click Ok").WaitFor("PreBattleEvent");
            BattleTests.ClickUntil(game, () => Application.loadedLevelName == "Matching");
            game.WaitFor(BattleConfig.Instance.StageName);
            BattleTests.UntilStarted(game);

            // Koakuma leads Party 2: her scattering bullet hits every enemy party in range.
            var party = Party(2);
            Assert.NotNull(party.GetComponent<SkillScatteringBullet>());
            var enemy = Party(5);
            enemy.leader.transform.position = party.position + Vector3.right * 2;
            float hp = enemy.currentHP;
            game.Do("key \"Action Skill\"", "wait 0.3");
            Assert.Contains("[sound] scattering bullet", game.Output.ToString());
            Assert.True(enemy.currentHP < hp);
            Assert.Equal(0f, party.GetComponent<SkillScatteringBullet>().rate, 1);
        }
    }
}
