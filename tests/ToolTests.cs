using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
    static GameRun StartAt(string scene, string home = null)
    {
        Scenes.AfterLoader = scene;
        try { return new GameRun(home).WaitFor(scene).Do("wait 0.1"); }
        finally { Scenes.AfterLoader = Scenes.TitleLogo; }
    }

    [Fact]
    public void SaveDataTweakerLeavesASaveWithEverythingUnlocked()
    {
        string home;
        using (var game = StartAt("SaveDataTweaker")) home = game.Home;
        using (var game = new GameRun(home))
        {
            game.WaitFor("TitleMenu");
            Assert.True(SaveData.IsScenarioUnlocked(0, 7));
            Assert.True(SaveData.IsCharUnlocked(CharType.Frandre, 1));
            Assert.False(SaveData.IsCharUnlocked(CharType.Letty, 0));
            Assert.True(SaveData.IsAchivementOpened(0, 3, 2));
        }
    }

    [Fact]
    public void CharDBTesterSpawnsThePressedCharacterAndPlaysItsAnimations()
    {
        using (var game = StartAt("CharDBTester"))
        {
            Assert.Contains("gui button: Remilia ★", game.Look());
            game.Do("gui Remilia ★", "gui atack1");
            var spawned = (PlayerChar)Object.FindObjectOfType(typeof(PlayerChar));
            Assert.Equal((int)CharType.Remilia, spawned.baseStatus.charID.model);
            Assert.Equal(1, spawned.baseStatus.charID.status);
            Assert.True(spawned.animation.IsPlaying("atack1"));
            game.Do("wait 1");
            Assert.True(spawned.animation.IsPlaying("wait"));
            game.Do("gui clear", "wait 0.1");
            Assert.Null(Object.FindObjectOfType(typeof(PlayerChar)));
        }
    }

    [Fact]
    public void SpecaTesterPlaysTheSceneSpecaOnItsCaster()
    {
        using (var game = StartAt("SpecaTester"))
        {
            Assert.Contains("speca found : Reimu01_MusouHuuin", game.Output.ToString());
            var caster = GameObject.Find("Party 1").GetComponent<PartyBehaviour>();
            game.Do("key \"Spell Card\"", "wait 6");
            Assert.Contains("[sound] spell card", game.Output.ToString());
            Assert.Contains(caster.GetComponents<BuffEffect>(), b => b.type == BuffEffect.Type.AttackBonus);
        }
    }
}
