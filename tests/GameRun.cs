using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as Program does, with the save folder in a fresh temporary HOME, and feeds it
/// typed commands; the host's output is kept for the checks.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly StringWriter Output = new StringWriter();
    readonly string home;

    public GameRun(string home = null)
    {
        this.home = home ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Path.Combine(this.home, ".config"));
        Environment.SetEnvironmentVariable("HOME", this.home);
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(this.home, ".config"));
        Host.Reset();
        Host.Out = Output;
        RestartSaveData();
        Scenes.Register();
        Host.LoadNow(CharDBHolder.SceneName);
    }

    public string Home { get { return home; } }

    // A new process starts with SaveData unloaded.
    static void RestartSaveData()
    {
        var flags = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
        typeof(SaveData).GetField("saveFile", flags).SetValue(null, new SaveFile(true));
        typeof(SaveData).GetField("isLoaded", flags).SetValue(null, false);
    }

    public GameRun Do(params string[] commands)
    {
        foreach (var c in commands) Host.Command(c);
        return this;
    }

    /// <summary>Runs until the scene is loaded or the time is up.</summary>
    public GameRun WaitFor(string scene, float seconds = 20f)
    {
        for (float t = 0; t < seconds && Application.loadedLevelName != scene; t += Host.FrameTime) Host.Step();
        Assert.Equal(scene, Application.loadedLevelName);
        return this;
    }

    /// <summary>The chapter select from the title menu, with chapters up to 1-(n+1) and the characters unlocked.</summary>
    public GameRun ToChapterSelect(int unlocked, params CharType[] chars)
    {
        WaitFor("TitleMenu").Do("wait 0.6");
        for (int c = 1; c <= unlocked; c++) SaveData.UnlockScenario(0, c);
        foreach (var t in chars) SaveData.UnlockChar(t, 0);
        return Do("click Story").WaitFor("ChapterSelect").Do("wait 2");
    }

    /// <summary>
    /// Go on chapter 1-(n+1), for a chapter with a deck select the team dragged in and Ok, then the
    /// pre-battle event clicked through into the stage.
    /// </summary>
    public GameRun ToChapterBattle(int chapter, params CharType[] team)
    {
        ToChapterSelect(chapter, team).Do("click Go");
        if (team.Length > 0) WaitFor("DeckSelect").Do("wait 1").Do(Drags(team)).Do("click Ok");
        WaitFor("PreBattleEvent");
        BattleTests.ClickUntil(this, () => Application.loadedLevelName == "Matching");
        return WaitFor(BattleConfig.Instance.StageName);
    }

    /// <summary>A team that fits the deck's cost limit.</summary>
    public static readonly CharType[] Team = { CharType.Reimu, CharType.Marisa, CharType.Cirno, CharType.Meirin, CharType.Sakuya, CharType.Remilia };

    /// <summary>The drags that put the team into member slots 1 to 6.</summary>
    public static string[] Drags(CharType[] team)
    {
        return team.Select((t, i) => string.Format("drag {0} \"Member {1}\"", t, i + 1)).ToArray();
    }

    public static PartyBehaviour Party(int n) { return GameObject.Find("Party " + n).GetComponent<PartyBehaviour>(); }

    public string Look()
    {
        int start = Output.GetStringBuilder().Length;
        Host.Look();
        return Output.ToString().Substring(start);
    }

    public void Dispose()
    {
        Host.Out = Console.Out;
        Assert.True(Host.Errors.Count == 0, string.Join("\n", Host.Errors));
    }
}
