/*
 * Tests the deck select screen of chapter 1-4: filling the six member slots by drag, the checks Ok
 * makes, the ten save slots and the card list's sorting. Slots reads the team straight from
 * DeckSelectTask, so assertions see the scene's state and not just the text from Look.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DeckTests
{
    static GameRun ToDeckSelect(GameRun game)
    {
        // Go on chapter 1-4, the first with a deck select.
        return game.ToChapterSelect(3, GameRun.Team.Concat(new[] { CharType.Frandre }).ToArray()).Do("click Go").WaitFor("DeckSelect").Do("wait 1");
    }

    static CharType?[] Slots()
    {
        var task = (DeckSelectTask)Object.FindObjectOfType(typeof(DeckSelectTask));
        // A slot whose status CharDBHolder reports empty reads as null. Otherwise the model id is
        // cast back to CharType, so { null, Reimu, null, null, null, null } means only the second
        // slot is filled.
        return task.memberSlot.Select(m => CharDBHolder.IsEmpty(m.Status) ? (CharType?)null : (CharType)m.Status.charID.model).ToArray();
    }

    [Fact]
    public void ADraggedFullTeamIsWrittenIntoBattleConfigByOk()
    {
        using (var game = ToDeckSelect(new GameRun()))
        {
            game.Do(GameRun.Drags(GameRun.Team));
            Assert.Equal(GameRun.Team.Cast<CharType?>(), Slots());
            Assert.Contains("Total Cost: \"114\"", game.Look());
            // A member placed in a slot leaves the card list, so the list line no longer names
            // Reimu.
            Assert.DoesNotContain("Reimu", game.Look().Split('\n').First(l => l.Contains("Card List")));
            game.Do("click Ok").WaitFor("PreBattleEvent");
            var team = BattleConfig.Instance.GetBothTeamMembers()[0];
            // The first of the two teams in BattleConfig is the dragged team, compared by model id
            // in slot order.
            Assert.Equal(GameRun.Team.Select(t => t.ToModel()), team.Select(s => s.charID.model));
        }
    }

    [Fact]
    public void OkRefusesAnEmptySlotAndACostOverTheLimit()
    {
        using (var game = ToDeckSelect(new GameRun()))
        {
            game.Do("drag Reimu \"Member 1\"", "click Ok");
            Assert.Contains("Dialog Message: \"メンバーが6人そろっていません。\"", game.Look());
            game.Do("click \"Dialog Ok\"");
            // Frandre in Cirno's place makes the team dearer than the limit of 120.
            game.Do(GameRun.Drags(GameRun.Team));
            game.Do("drag Frandre \"Member 3\"", "click Ok", "wait 1");
            // Swapping Cirno for Frandre raises the total from 114 to 128, so Frandre costs 14
            // more than Cirno and the sum passes 120.
            Assert.Contains("Total Cost: \"128\"", game.Look());
            Assert.Contains("Dialog Message: \"コストが上限を超えています。\"", game.Look());
            Assert.Equal("DeckSelect", Application.loadedLevelName);
        }
    }

    [Fact]
    public void ATeamHoldsOneVariantOfEachCharacterAndMovesBetweenSlots()
    {
        using (var game = ToDeckSelect(new GameRun()))
        {
            SaveData.UnlockChar(CharType.Reimu, 1);
            // With a second variant unlocked, the second drag of Reimu adds no second Reimu. The
            // first slot is emptied and only the second holds her.
            game.Do("drag Reimu \"Member 1\"", "drag Reimu \"Member 2\"");
            Assert.Equal(new CharType?[] { null, CharType.Reimu, null, null, null, null }, Slots());
            game.Do("drag \"Member 2\" \"Member 5\"");
            Assert.Equal(new CharType?[] { null, null, null, null, CharType.Reimu, null }, Slots());
            // Dropping a member on the list base empties its slot and returns the character to the
            // card list.
            game.Do("drag \"Member 5\" \"List Base\"");
            Assert.All(Slots(), s => Assert.Null(s));
            Assert.Contains("Reimu", game.Look().Split('\n').First(l => l.Contains("Card List")));
        }
    }

    [Fact]
    public void SavedDecksLoadAfterARestartAndTenFillTheSlots()
    {
        string home;
        using (var game = ToDeckSelect(new GameRun()))
        {
            home = game.Home;
            game.Do(GameRun.Drags(GameRun.Team));
            game.Do("click Save");
            Assert.Contains("Dialog Message: \"スロット1にセーブしました。\"", game.Look());
        }
        using (var game = new GameRun(home))
        {
            ToDeckSelect(game);
            game.Do("click Load", "click Select#1");
            Assert.Equal(GameRun.Team.Cast<CharType?>(), Slots());
            // Each pass first dismisses the open dialog, then saves into the next free slot,
            // filling slots 2 to 10. With slot 1 from the first run, all ten are then taken.
            for (int i = 2; i <= 10; i++) game.Do("click \"Dialog Ok\"", "click Save");
            game.Do("click \"Dialog Ok\"", "click Save");
            Assert.Contains("Dialog Message: \"セーブスロットに空きがありません。\"", game.Look());
            game.Do("click \"Dialog Ok\"", "click Load", "click Delete#3", "click Save");
            Assert.Contains("Dialog Message: \"スロット3にセーブしました。\"", game.Look());
        }
    }

    [Fact]
    public void TheSaveListClosesWithoutLoadingAndKeepsADeletedDeckOutOfView()
    {
        using (var game = ToDeckSelect(new GameRun()))
        {
            // With every slot empty, the list's own close button is the way out; the deck stays.
            game.Do(GameRun.Drags(GameRun.Team)).Do("click Load", "click Select#1");
            Assert.Contains("Save Slot List", game.Look());
            game.Do("click \"Slot List Close\"");
            Assert.DoesNotContain("Save Slot List", game.Look());
            Assert.Equal(GameRun.Team.Cast<CharType?>(), Slots());

            game.Do("click Save", "click \"Dialog Ok\"", "wait 0.5", "click Load", "click Delete#1");
            Assert.DoesNotContain("Member1", game.Look());
        }
    }

    [Fact]
    public void TheListSortsByNameCostAndAStatAndResetsToItsOrder()
    {
        using (var game = ToDeckSelect(new GameRun()))
        {
            var list = (UIScrollList)Object.FindObjectOfType(typeof(UIScrollList));
            // Takes the first shown entry. The text after "list: " is cut at the first comma and
            // the first space, and leading '*' marks are dropped, so "list: *Cirno …, …" gives
            // Cirno.
            System.Func<string> first = () => list.ShownText.Substring("list: ".Length).Split(',')[0].Split(' ')[0].TrimStart('*');
            game.Do("click \"Sort Name\"");
            Assert.Equal("Cirno", first());
            game.Do("click Desc");
            Assert.Equal("Sakuya", first());
            game.Do("click Asc", "click \"Sort Cost\"");
            Assert.Equal("Frandre", first());
            // The stat toggle sorts by its shown stat, attack, then turns to the next, defense.
            game.Do("click \"Sort Value\"", "click \"Sort Value\"");
            Assert.Equal("Meirin", first());
            game.Do("click Reset");
            Assert.Equal("Reimu", first());
        }
    }
}
