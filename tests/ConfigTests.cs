/*
 * Drives the config screen through GameRun commands and checks the results in SaveData and the
 * live SoundManager. The restart test keeps the first run's Home and passes it to a second
 * GameRun, so the second run reads the same save.
 */
using UnityEngine;
using Xunit;

public class ConfigTests
{
    static GameRun ToConfig(GameRun game)
    {
        return game.WaitFor("TitleMenu").Do("wait 0.6", "click Config").WaitFor("ConfigMenu").Do("wait 0.1");
    }

    [Fact]
    public void NameAndVolumesAreSavedAndComeBackAfterARestart()
    {
        string home;
        using (var game = ToConfig(new GameRun()))
        {
            home = game.Home;
            // No name is saved yet, so the name window opens by itself.
            Assert.Contains("gui window: プレイヤー名を入力してください", game.Look());
            game.Do("type れいむReimu", "gui Ok");
            // Eight characters were typed but only the first six are kept, so れいむReimu is saved as
            // れいむRei.
            Assert.Equal("れいむRei", SaveData.GetPlayerName());

            game.Do("click Volume", "type BGM=0.8", "type SE=0.2");
            var sound = (SoundManager)Object.FindObjectOfType(typeof(SoundManager));
            Assert.Equal(0.8f, sound.volumeBGM, 3);
            game.Do("gui Reset", "type BGM=0.7", "gui Ok");
            Assert.Equal(0.7f, SaveData.GetVolumeBGM(), 3);
            // Reset drops the SE value typed earlier, and only BGM was typed again, so the saved
            // SE is 0.5.
            Assert.Equal(0.5f, SaveData.GetVolumeSE(), 3);
            game.Do("click Return").WaitFor("TitleMenu");
        }
        using (var game = new GameRun(home))
        {
            game.WaitFor("TitleMenu").Do("wait 0.1");
            var sound = (SoundManager)Object.FindObjectOfType(typeof(SoundManager));
            // The second run loads the saved 0.7 into the SoundManager and keeps the name, so the
            // config screen opens with no name prompt.
            Assert.Equal(0.7f, sound.volumeBGM, 3);
            Assert.Equal("れいむRei", SaveData.GetPlayerName());
            ToConfig(game);
            Assert.DoesNotContain("gui window", game.Look());
        }
    }

    [Fact]
    public void TheNameFilterReplacesCharactersTheFontLacksAndRefusesTheEmptyName()
    {
        using (var game = ToConfig(new GameRun()))
        {
            game.Do("type 霊夢", "gui Ok");
            // Both typed characters are ones the font lacks, so each becomes '?'.
            Assert.Equal("??", SaveData.GetPlayerName());

            game.Do("click Rename", "type ", "gui Ok");
            Assert.Contains("invalid name", game.Output.ToString());
            Assert.Contains("gui window", game.Look());
        }
        // A save with no name at all opens the prompt as an empty one.
        string home;
        // This first GameRun only supplies a fresh Home. The SaveFile written with a null name is
        // what the next run loads.
        using (var game = new GameRun()) { home = game.Home; new SaveFile(true) { PlayerName = null }.Save(); }
        using (var game = ToConfig(new GameRun(home)))
        {
            game.Do("gui Ok");
            Assert.Contains("invalid name", game.Output.ToString());
        }
    }
}
