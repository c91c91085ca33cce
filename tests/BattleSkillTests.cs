using System.Linq;
using UnityEngine;
using Xunit;

public class BattleSkillTests
{
    [Fact]
    public void PartySkillsComeFromTheirCharactersAndShowInTheStatus()
    {
        using (var game = new GameRun().ToChapterBattle(2))
        {
            BattleTests.UntilStarted(game);
            // Chapter 1-3: Cirno leads Party 1 from Outpost 1; her iron wall raises its defense by a
            // quarter. A party takes its leader's skills; Daiyousei's healing, as the fellow's
            // alone, is not added.
            var cirno = GameRun.Party(1);
            Assert.Equal(1.25f, cirno.home.status.defense);
            Assert.Null(cirno.GetComponent<SkillIronWall>());
            Assert.Null(cirno.GetComponent<SkillHealing>());
            // Meirin leads the computer's Party 5: her melee strikes a party that comes close.
            var meirin = GameRun.Party(5);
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
        using (var game = new GameRun().ToChapterBattle(1))
        {
            BattleTests.UntilStarted(game);
            var gman = BattleTests.Manager;
            // Chapter 1-2's opening event gave the player a full gauge of 12.
            Assert.True(gman.GetSpecaPower(0) >= 12f - 0.01f);
            var party = GameRun.Party(2);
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
            var enemy = GameRun.Party(5);
            enemy.leader.transform.position = party.position + new Vector3(1, 0, 2);
            float hp = enemy.currentHP;
            game.Do("key \"Spell Card\"");
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f);
            Assert.Equal(hp - (200f + party.status.attack / 2f), enemy.currentHP, 0);
        }
    }

    [Fact]
    public void DaiyouseisSpellCardHealsHerOwnSideAndNotTheEnemy()
    {
        using (var game = new GameRun().ToChapterBattle(2))
        {
            BattleTests.UntilStarted(game);
            // Chapter 1-3: Daiyousei is the fellow of Cirno's Party 1; as its leader she casts.
            var party = GameRun.Party(1);
            var ally = GameRun.Party(2);
            var enemy = GameRun.Party(5);
            // In the middle of the field, away from the forts that heal their side.
            party.leader.transform.position = Vector3.zero;
            ally.leader.transform.position = Vector3.left * 2;
            enemy.leader.transform.position = Vector3.right * 2;
            ally.DoDamage(enemy, 300, false);
            enemy.DoDamage(party, 300, false);
            float allyHp = ally.currentHP, enemyHp = enemy.currentHP;
            BattleTests.Manager.AddSpecaPower(0, 3);
            game.Do("key \"Select Group 1\"", "key \"Switch Leader\"", "key \"Spell Card\"");
            Assert.Contains("[sound] spell card", game.Output.ToString());
            BattleTests.ClickUntil(game, () => ally.currentHP > allyHp, 20);
            Assert.True(enemy.currentHP <= enemyHp);
        }
    }

    [Fact]
    public void ChapterEventsBuffThePlayersCharactersAndSkipStillGivesTheReward()
    {
        using (var game = new GameRun())
        {
            // Chapter 1-6: the enemy holds none of the characters its events reward.
            game.ToChapterBattle(5, CharType.Reimu, CharType.Remilia, CharType.Meirin, CharType.Sakuya, CharType.Marisa, CharType.Cirno);
            BattleTests.ClickUntil(game, () => game.Output.ToString().Contains("begin EventPlot_0005_05"));
            var meirin = GameRun.Party(2);
            float attack = meirin.status.attack;
            game.Do("click Skip", "wait 0.2");
            Assert.Contains("end EventPlot_0005_05", game.Output.ToString());
            Assert.Equal(0, meirin.teamID);
            Assert.Equal(attack + 30f, meirin.status.attack);
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f);
            // Chapter 1-4's scene of Reimu and Meirin raises her attack, as its notice says.
            float defense = meirin.status.defense;
            var team = BattleConfig.Instance.GetTeamMembers(0);
            BattleTests.Manager.FireEvent(EventData.AggregateForBattle(0, 3, team).First(t => t.id.index == 3), true);
            BattleTests.ClickUntil(game, () => game.Output.ToString().Contains("end EventPlot_0003_03"));
            Assert.Equal(attack + 60f, meirin.status.attack);
            Assert.Equal(defense, meirin.status.defense);
        }
    }

    [Fact]
    public void ABattleEventFiresOnceOnItsConditionAndPlayGoesOn()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            BattleTests.UntilStarted(game);
            var enemy = GameRun.Party(5);
            enemy.DoDamage(GameRun.Party(2), 0, false);
            game.Do("wait 0.5");
            Assert.Equal(0f, Time.timeScale);
            Assert.Contains("begin EventPlot_0000_01", game.Output.ToString());
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f);
            int remain = BattleTests.Manager.timeRemain;
            enemy.DoDamage(GameRun.Party(2), 0, false);
            game.Do("wait 3");
            Assert.Equal(1, game.Output.ToString().Split("begin EventPlot_0000_01").Length - 1);
            Assert.True(BattleTests.Manager.timeRemain < remain);
        }
    }

    [Fact]
    public void EventsQueuedBackToBackBothPlayAndTheBattleGoesOn()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            BattleTests.UntilStarted(game);
            // One frame's hits on the enemy party and on its homebase queue two events in a row.
            GameRun.Party(5).DoDamage(GameRun.Party(2), 0, false);
            BattleTests.Manager.GetHomebase(1).DoDamage(GameRun.Party(2), 0, false);
            BattleTests.ClickUntil(game, () => game.Output.ToString().Contains("begin EventPlot_0000_03"));
            BattleTests.ClickUntil(game, () => Time.timeScale == 1f && !BattleTests.Manager.isPlayingEvent);
        }
    }

    [Fact]
    public void ActionSkillFiresTheLeadersScatteringBulletAtEnemiesInRange()
    {
        using (var game = new GameRun())
        {
            game.ToChapterBattle(3, CharType.Reimu, CharType.Marisa, CharType.Koakuma, CharType.Patchouli, CharType.Sakuya, CharType.Remilia);
            BattleTests.UntilStarted(game);

            // Koakuma leads Party 2: her scattering bullet hits every enemy party in range.
            var party = GameRun.Party(2);
            Assert.NotNull(party.GetComponent<SkillScatteringBullet>());
            var enemy = GameRun.Party(5);
            enemy.leader.transform.position = party.position + Vector3.right * 2;
            float hp = enemy.currentHP;
            game.Do("key \"Action Skill\"", "wait 0.3");
            Assert.Contains("[sound] scattering bullet", game.Output.ToString());
            Assert.True(enemy.currentHP < hp);
            Assert.Equal(0f, party.GetComponent<SkillScatteringBullet>().rate, 1);
        }
    }
}
