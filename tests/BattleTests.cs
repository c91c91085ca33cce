using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
    internal static void ClickUntil(GameRun game, System.Func<bool> done, int clicks = 200)
    {
        for (int i = 0; i < clicks && !done(); i++) game.Do("mouse 512 384", "wait 0.5");
        Assert.True(done());
    }

    internal static GameManager Manager { get { return (GameManager)Object.FindObjectOfType(typeof(GameManager)); } }

    internal static void UntilStarted(GameRun game)
    {
        // The controllers wait out the fade and the opening notice of four seconds.
        game.Do("wait 0.5");
        ClickUntil(game, () => ((PlayerController)Object.FindObjectOfType(typeof(PlayerController))).enabled);
    }

    [Fact]
    public void ABattleIsWonWhenTheEnemyHomebaseFallsAndReturnsToChapterSelect()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            UntilStarted(game);
            Assert.Contains("end EventPlot_0000_00", game.Output.ToString());
            Assert.DoesNotContain("is not found", game.Output.ToString());
            var gman = Manager;
            Assert.Equal(99, gman.timeRemain);
            var homebase = gman.GetHomebase(1);
            // In the bird view the enemy homebase stands right of the centre: the party follows it,
            // casts its spell card when it can, and its attacks take the homebase.
            game.Do("key BirdView", "wait 1");
            for (int i = 0; i < 200 && !homebase.isDead; i++) game.Do("mouse 632 384", "key Move", "key \"Spell Card\"", "wait 1");
            Assert.True(homebase.isDead && gman.timeRemain > 0);
            game.Do("wait 0.5");
            Assert.Contains("(Notice Win)", game.Look());
            Assert.Contains("[sound] win", game.Output.ToString());
            // The win event of chapter 1-1 plays after the result; SKIP still unlocks the next
            // chapter and goes on to the chapter select.
            ClickUntil(game, () => game.Output.ToString().Contains("begin EventPlot_0000_04"));
            game.Do("click Skip").WaitFor("ChapterSelect", 2);
            Assert.True(SaveData.IsScenarioUnlocked(0, 1));
        }
    }

    [Fact]
    public void TimeUpGoesToTheSideWithMoreFortHealth()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            UntilStarted(game);
            var gman = Manager;
            // Keep both sides from fighting: parties cease fire and stay home.
            foreach (var p in new[] { GameRun.Party(2), GameRun.Party(5) }) p.SwitchAutoAttack();
            gman.GetHomebase(0).DoDamage(null, 10, false);
            for (int i = 0; i < 110 && gman.enabled; i++) game.Do("mouse 512 384", "wait 1");
            Assert.Equal(0, gman.timeRemain);
            Assert.Contains("(Notice Lose)", game.Look());
            Assert.Contains("[sound] lose", game.Output.ToString());
        }
    }

    [Fact]
    public void DamageFollowsTheAttackAndDefenseRulesAndAFallenPartyRetreatsAndRepops()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            UntilStarted(game);
            var player = GameRun.Party(2);
            var enemy = GameRun.Party(5);
            float before = enemy.currentHP;
            // Party against party: about 100 times the root of attack over defense, never below 20.
            enemy.DoDamage(player, 0, false);
            float dealt = before - enemy.currentHP;
            float expected = Mathf.Pow(player.status.attack / enemy.status.defense, 0.5f) * 100f;
            Assert.InRange(dealt, expected * 0.95f - 6, expected * 1.05f + 6);
            // A fort hits a party for 30.
            before = player.currentHP;
            player.DoDamage(Manager.GetHomebase(1), 0, false);
            Assert.Equal(30, before - player.currentHP);

            float power = Manager.GetSpecaPower(0);
            enemy.DoDamage(player, enemy.currentHP, false);
            Assert.True(enemy.isDead);
            // The side that beat a party gains cost / 40 power.
            Assert.True(Manager.GetSpecaPower(0) >= power + enemy.status.cost / 40f);
            ClickUntil(game, () => game.Output.ToString().Contains("[sound] pichun"));
            Assert.True(enemy.timeToRepop > 0);
            ClickUntil(game, () => !enemy.isDead, 120);
            Assert.Equal(enemy.status.hp, enemy.currentHP);
        }
    }

    [Fact]
    public void TheComputerMovesItsPartiesAndFollowsThePlayerWhenBehind()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            UntilStarted(game);
            var enemy = GameRun.Party(5);
            Vector3 start = enemy.position;
            // Its wandering in chapter 1-1 stays within 2 of the line z = 2; each time a move ends,
            // it picks a new spot.
            int picked = 0;
            for (int i = 0; i < 300; i++)
            {
                game.Do("wait 0.1");
                var moveTo = enemy.leader.GetComponent<CharStateMoveTo>();
                if (moveTo == null) continue;
                Assert.InRange(moveTo.destination.z, 0f, 4f);
                moveTo.ExitState();
                picked++;
            }
            Assert.True(picked >= 5, picked + " spots");
            Assert.True((enemy.position - start).magnitude > 0.5f, "the computer's party moves");
            // Once it is behind the player in health, it follows the player's party instead.
            Manager.GetHomebase(1).DoDamage(null, 100, false);
            System.Func<CharStateFollow> follow = () => enemy.leader.GetComponent<CharStateFollow>();
            ClickUntil(game, () => follow() != null, 60);
            Assert.Equal(GameRun.Party(2), follow().target);
        }
    }

    [Fact]
    public void ThePlayerSelectsMovesAndCommandsItsParty()
    {
        using (var game = new GameRun().ToChapterBattle(0))
        {
            UntilStarted(game);
            var party = GameRun.Party(2);
            Vector3 start = party.position;
            game.Do("mouse 700 300", "key Move", "wait 3");
            Assert.True((party.position - start).magnitude > 1f);
            game.Do("key \"Switch Auto Attack\"");
            Assert.False(party.isAutoAttack);
            var leader = party.leaderStatus;
            game.Do("key \"Switch Leader\"");
            Assert.Same(leader, party.fellowStatus);
        }
    }
}
