using UnityEngine;
using Xunit;

public class ChapterTests
{
    [Fact]
    public void GoOnAnEarlyChapterSetsTheFixedTeamAndPlaysThePreBattleEvent()
    {
        using (var game = new GameRun().ToChapterSelect(3))
        {
            // The wheel ends on the last unlocked chapter; down turns it back to chapter 3.
            Assert.Contains("Description: \"Chapter1-4 FoggyLake\"", game.Look());
            game.Do("click Down", "wait 2");
            Assert.Contains("Description: \"Chapter1-3 FoggyLake\"", game.Look());
            game.Do("click Go").WaitFor("PreBattleEvent");

            var bc = BattleConfig.Instance;
            Assert.Equal(2, bc.SelectedChapter);
            Assert.Equal("FoggyLake", bc.StageName);
            var team = bc.GetBothTeamMembers();
            Assert.Equal(CharType.Cirno.ToModel(), team[0][0].charID.model);
            Assert.Equal(CharType.Marisa.ToModel(), team[0][3].charID.model);
            Assert.Equal(CharType.Meirin.ToModel(), team[1][0].charID.model);
            game.Do("wait 2");
            Assert.Contains("Chapter Title: \"Chapter1-3\"", game.Look());
        }
    }

    [Fact]
    public void AClickedChapterTurnsTheWheelToItsPlaceWhenAChapterBeforeItIsLocked()
    {
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu");
            SaveData.UnlockScenario(0, 3);
            // The wheel holds chapters 1-1 and 1-4 side by side and ends on 1-4.
            game.ToChapterSelect(0).Do("click \"Chapter 1(Clone)\"", "wait 2");
            Assert.Contains("Description: \"Chapter1-1 Hakurei\"", game.Look());
            game.Do("click \"Chapter 4(Clone)\"", "wait 2");
            Assert.Contains("Description: \"Chapter1-4 FoggyLake\"", game.Look());
        }
    }

    [Fact]
    public void BackReturnsToTheTitle()
    {
        using (var game = new GameRun().ToChapterSelect(0))
        {
            game.Do("click Back").WaitFor("TitleMenu");
        }
    }

    [Fact]
    public void AchievementsCountTheSeenEventsOfTheChapterAndPointAtTheFirstUnseen()
    {
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu");
            SaveData.OpenAchivement(0, 0, 0);
            SaveData.OpenAchivement(0, 0, 2);
            game.ToChapterSelect(0);
            // Chapter 1-1 counts five events (indices 1 to 4 and 10): two seen of five.
            string screen = game.Look();
            Assert.Contains("Achivement Ratio: \"40.00%\"", screen);
            Assert.Contains("Achivement 1: (Achivement Opened)", screen);
            Assert.Contains("Achivement 2: (Achivement Closed)", screen);
            // The face icons show the cast of the first unseen event, index 1: Reimu and Marisa.
            Assert.Contains("Face Icon 1: (Reimu Face 1)", screen);
            Assert.Contains("Face Icon 2: (Marisa Face 1)", screen);
            // A panel's button moves the cursor to that panel.
            game.Do("click \"Achivement Button 5\"");
            Assert.Equal("Achivement 5", GameObject.Find("Cursor").transform.parent.name);
        }
    }
}
