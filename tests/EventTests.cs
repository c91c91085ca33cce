/*
 * Covers the story event layer: the pre-battle scene that shows a chapter title and plays a plot,
 * EventDirector.LoadLevel started directly with a callback, and the EventTrigger checks that
 * decide when a plot fires. The plot tests click through dialogue with BattleTests.ClickUntil and
 * read both the screen text and the log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EventTests
{
    [Fact]
    public void PreBattleEventShowsTitlePlaysThePlotMarksItSeenAndGoesToMatching()
    {
        using (var game = new GameRun().ToChapterSelect(0).Do("click Go").WaitFor("PreBattleEvent"))
        {
            game.Do("wait 1");
            Assert.Contains("Chapter Title: \"Chapter1-1\"", game.Look());
            game.Do("wait 5");
            Assert.Contains("begin EventPlot_0000_10", game.Output.ToString());
            Assert.Contains("Subtitle: \"ある日の博麗神社…\"", game.Look());
            // The click that ends a line does not also show the next one whole: it types out.
            game.Do("mouse 512 384", "wait 0.3");
            string typing = game.Look();
            Assert.Contains("Subtitle: \"あ", typing);
            Assert.DoesNotContain("あ、来たきた。遅いわよ、紫。", typing);
            game.Do("wait 3");
            Assert.Contains("Subtitle: \"あ、来たきた。遅いわよ、紫。\"", game.Look());
            BattleTests.ClickUntil(game, () => Application.loadedLevelName == "Matching");
            // The plot just played is marked seen under the same three numbers, 0, 0 and 10, that
            // name EventPlot_0000_10.
            Assert.True(SaveData.IsAchivementOpened(0, 0, 10));
        }
    }

    [Fact]
    public void AnUnlockingPlotLeavesItsCharactersUnlocked()
    {
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu").Do("wait 0.6");
            Assert.False(SaveData.IsCharUnlocked(CharType.Remilia, 0));
            bool finished = false;
            // The three numbers pick the plot, just as LoadLevel(0, 0, 9) names EventPlot_0000_09
            // in the next test. The callback is the only sign that the plot has ended, so
            // ClickUntil keeps clicking until it sets finished.
            EventDirector.LoadLevel(0, 4, 6, () => finished = true);
            BattleTests.ClickUntil(game, () => finished);
            Assert.True(finished);
            Assert.True(SaveData.IsCharUnlocked(CharType.Remilia, 0));
            Assert.True(SaveData.IsCharUnlocked(CharType.Koakuma, 0));
        }
    }

    [Fact]
    public void AMissingPlotIsLoggedAndStillHandsControlBack()
    {
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu");
            bool finished = false;
            EventDirector.LoadLevel(0, 0, 9, () => finished = true);
            game.Do("wait 1");
            Assert.Contains("'EventPlot_0000_09' is not found.", game.Output.ToString());
            // The callback runs even though nothing was played, so a caller waiting on it still
            // gets control back.
            Assert.True(finished);
            // The director is gone, so the next event may load.
            Assert.NotNull(EventDirector.LoadLevel(0, 0, 10, null));
            game.Do("wait 1");
            Assert.Contains("begin EventPlot_0000_10", game.Output.ToString());
        }
    }

    static CharStatus[] Team(params CharType[] slots)
    {
        // Builds statuses for variant 0 of each given character, in slot order.
        return slots.Select(t => CharDBHolder.GetStatus(t, 0)).ToArray();
    }

    [Fact]
    public void TriggerRulesCheckMembersPartiesTimeWindowTargetAndEachHitCondition()
    {
        using (var game = new GameRun())
        {
            var reimu = new PermanentCharID(CharType.Reimu, -1);
            var marisa = new PermanentCharID(CharType.Marisa, -1);
            var together = Team(CharType.Reimu, CharType.Marisa, CharType.Cirno, CharType.Rumia, CharType.Letty, CharType.Alice);
            var apart = Team(CharType.Reimu, CharType.Cirno, CharType.Marisa, CharType.Rumia, CharType.Letty, CharType.Alice);
            // 80 and 160 bound this trigger's time window, and its condition list is empty.
            var auto = new EventTrigger(0, 3, 1, 3, new[] { reimu, marisa }, 80f, 160f, new EventTrigger.Condition[0], EventTrigger.Target.None);
            Assert.False(auto.IsJoinAllMembers(Team(CharType.Reimu, CharType.Cirno)));
            // together puts Reimu and Marisa in the first two slots, while apart moves Marisa to
            // the third. Only together counts as the same party, and only apart as different
            // parties.
            Assert.True(auto.IsSameParty(together) && !auto.IsSameParty(apart));
            Assert.True(auto.IsDifferenceParty(apart));
            Assert.False(auto.IsHitAutoTrigger(79f));
            // The window's lower bound is inclusive: 79 misses and 80 hits.
            Assert.True(auto.IsHitAutoTrigger(80f));
            auto.IsUsed = true;
            // Once IsUsed is set the trigger no longer fires, even at 100, which is inside the
            // window.
            Assert.False(auto.IsHitAutoTrigger(100f));

            var attack = new EventTrigger(0, 0, 1, 1, new[] { reimu }, 0f, 250f,
                new[] { EventTrigger.Condition.SameParty, EventTrigger.Condition.Attack }, EventTrigger.Target.EnemyParty1);
            var reimuStatus = CharDBHolder.GetStatus(CharType.Reimu, 1);
            var marisaStatus = CharDBHolder.GetStatus(CharType.Marisa, 0);
            // With conditions listed, this trigger is not an auto trigger, even at a time inside
            // its window.
            Assert.False(attack.IsHitAutoTrigger(0f));
            Assert.True(attack.IsHitAttack(10f, reimuStatus, EventTrigger.Target.EnemyParty1));
            // The members were built with -1 as the second number, and Reimu's variant 1 status
            // still hits. Marisa is not a member, and the EnemyParty2 target does not match
            // EnemyParty1.
            Assert.False(attack.IsHitAttack(10f, marisaStatus, EventTrigger.Target.EnemyParty1));
            Assert.False(attack.IsHitAttack(10f, reimuStatus, EventTrigger.Target.EnemyParty2));
            foreach (var c in new[] { EventTrigger.Condition.Defeat, EventTrigger.Condition.Defeated, EventTrigger.Condition.Spellcard })
            {
                var t = new EventTrigger(0, 0, 1, 2, new[] { reimu }, 0f, 250f, new[] { c }, EventTrigger.Target.None);
                // Each trigger holds a single condition, so only the matching check answers true.
                Assert.Equal(c == EventTrigger.Condition.Defeat, t.IsHitDefeat(5f, reimuStatus, EventTrigger.Target.EnemyHomebase));
                Assert.Equal(c == EventTrigger.Condition.Defeated, t.IsHitDefeated(5f, reimuStatus, EventTrigger.Target.EnemyHomebase));
                Assert.Equal(c == EventTrigger.Condition.Spellcard, t.IsHitSpellcard(5f, reimuStatus, EventTrigger.Target.EnemyHomebase));
            }
        }
    }
}
