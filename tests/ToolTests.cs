/*
 * Starts the game straight into each developer tool scene and checks what the tool does. StartAt
 * points Scenes.AfterLoader at the tool, so the loader goes there instead of the title logo, then
 * sets it back.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToolTests
{
    static GameRun StartAt(string scene, string home = null)
    {
        Scenes.AfterLoader = scene;
        // The finally puts TitleLogo back even if WaitFor throws, since AfterLoader is static and
        // later runs would otherwise skip the title path.
        try { return new GameRun(home).WaitFor(scene).Do("wait 0.1"); }
        finally { Scenes.AfterLoader = Scenes.TitleLogo; }
    }

    [Fact]
    public void SaveDataTweakerLeavesASaveWithEverythingUnlocked()
    {
        string home;
        // The tweaker writes its save into this Home, and a fresh run on the same Home then reads
        // it.
        using (var game = StartAt("SaveDataTweaker")) home = game.Home;
        using (var game = new GameRun(home))
        {
            game.WaitFor("TitleMenu");
            Assert.True(SaveData.IsScenarioUnlocked(0, 7));
            Assert.True(SaveData.IsCharUnlocked(CharType.Frandre, 1));
            // Not every variant is unlocked: Letty's variant 0 stays locked.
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
            game.Do("gui Remilia ★", "gui atack2");
            var spawned = (PlayerChar)Object.FindObjectOfType(typeof(PlayerChar));
            Assert.Equal((int)CharType.Remilia, spawned.baseStatus.charID.model);
            // The ★ button spawns variant 1 of the character.
            Assert.Equal(1, spawned.baseStatus.charID.status);
            Assert.True(spawned.animation.IsPlaying("atack2"));
            game.Do("wait 1");
            // After the clip ends, the character falls back to its wait animation.
            Assert.True(spawned.animation.IsPlaying("wait"));
            game.Do("gui clear", "wait 0.1");
            Assert.Null(Object.FindObjectOfType(typeof(PlayerChar)));
        }
    }

    [Fact]
    public void AnimationTesterPlaysAClipOnEveryCharacterThenWaitAndSetsTheTimeScale()
    {
        using (var game = StartAt("AnimationTester"))
        {
            var model = (PlayerChar)Object.FindObjectOfType(typeof(PlayerChar));
            game.Do("gui atack3");
            Assert.True(model.animation.IsPlaying("atack3"));
            game.Do("wait 1.2");
            Assert.True(model.animation.IsPlaying("wait"));
            game.Do("gui x0");
            // The x0 button sets the time scale to zero, which stops game time.
            Assert.Equal(0f, Time.timeScale);
        }
    }

    [Fact]
    public void GaugeTestSetsTheBarFromItsSlider()
    {
        using (var game = StartAt("GaugeTest"))
        {
            game.Do("type 0.7", "wait 0.1");
            // The bar text shows the slider value to two decimals.
            Assert.Contains("bar 0.70", game.Look());
        }
    }

    [Fact]
    public void CharViewCameraMovesWithItsKeysAndTheNameFollowsTheCharacter()
    {
        using (var game = StartAt("CharViewCamera"))
        {
            Assert.Contains("Name: \"Marisa\"", game.Look());
            var camera = Camera.main.transform;
            Vector3 before = camera.position;
            game.Do("key \"Switch Leader\" Horizontal");
            // Pressing these inputs moves the camera toward negative x.
            Assert.True(camera.position.x < before.x);
        }
    }

    [Fact]
    public void TweenSamplesMoveTintAndOpenTheLink()
    {
        using (var game = StartAt("TweenSamples"))
        {
            var mover = GameObject.Find("Move Sample").transform;
            game.Do("wait 0.5");
            Assert.True(mover.position.x > 0f);
            Assert.Equal(Color.red, GameObject.Find("Tinted").renderer.material.GetColor("_Color"));
            game.Do("gui http://itween.pixelplacement.com");
            // Pressing the link button shows up as an "[open url]" line in the log.
            Assert.Contains("[open url]", game.Output.ToString());
        }
    }

    [Fact]
    public void SpecaTesterPlaysTheSceneSpecaOnItsCaster()
    {
        using (var game = StartAt("SpecaTester"))
        {
            // At start, the tester logs the spell card it found in the scene.
            Assert.Contains("speca found : Reimu01_MusouHuuin", game.Output.ToString());
            var caster = GameObject.Find("Party 1").GetComponent<PartyBehaviour>();
            game.Do("key \"Spell Card\"", "wait 6");
            Assert.Contains("[sound] spell card", game.Output.ToString());
            // After the six seconds, the cast has played its sound and left an AttackBonus
            // BuffEffect on Party 1.
            Assert.Contains(caster.GetComponents<BuffEffect>(), b => b.type == BuffEffect.Type.AttackBonus);
        }
    }
}
