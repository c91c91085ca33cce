/*
 * Runs a real two-player match: a second copy of the game, started as a child process, hosts, and
 * the test process joins it as the client. HostPeer feeds the host commands through standard input
 * and collects its standard output, which the test searches for scene and log lines. Until steps
 * the test's own frames and, through the static running field, keeps the host busy with wait
 * commands for as long as a host is set.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

/// <summary>
/// Online play between the test, as the joining player, and a second instance of the game started as
/// its own process on this machine, as the host.
/// </summary>
public class OnlineTests
{
    sealed class HostPeer : IDisposable
    {
        readonly Process process;
        readonly StringBuilder output = new StringBuilder();

        public HostPeer(string home, params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Assembly-CSharp.dll"));
            foreach (var a in args) start.ArgumentList.Add(a);
            // HOME and XDG_CONFIG_HOME point at the host's own directory, so its save is kept
            // apart from the test's.
            start.Environment["HOME"] = home;
            start.Environment["XDG_CONFIG_HOME"] = Path.Combine(home, ".config");
            process = Process.Start(start);
            // Output lines arrive on another thread, so these appends and the reads in Saw share a
            // lock on the builder.
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
        }
        public void Send(params string[] commands) { foreach (var c in commands) process.StandardInput.WriteLine(c); process.StandardInput.Flush(); }
        public bool Saw(string text) { lock (output) return output.ToString().Contains(text); }
        public void Dispose()
        {
            // Closing standard input ends the command stream. A host still running after 5 seconds
            // is killed.
            try { process.StandardInput.Close(); if (!process.WaitForExit(5000)) process.Kill(); } catch (Exception) { }
        }
    }

    // Runs the test's own frames, in real time, until the condition holds; the host is kept running
    // beside it.
    static HostPeer running;
    static void Until(Func<bool> done, float seconds, [System.Runtime.CompilerServices.CallerArgumentExpression("done")] string what = null)
    {
        int frame = 0;
        // The loop counts frame time, not wall-clock time, so seconds limits the number of frames
        // stepped.
        for (float t = 0; t < seconds && !done(); t += Host.FrameTime)
        {
            // Every 25th frame tells the host to run for another half second.
            if (running != null && frame++ % 25 == 0) running.Send("wait 0.5");
            if (Network.peerType == NetworkPeerType.Disconnected) System.Threading.Thread.Sleep((int)(Host.FrameTime * 1000));
            Host.Step();
        }
        // CallerArgumentExpression fills what with the condition's source text, so a timeout names
        // the condition that failed.
        Assert.True(done(), what);
    }

    [Fact]
    public void AHostAndAJoinerMeetInDeckSelectBattleAndSeeEachOthersCommands()
    {
        using (var game = new GameRun())
        {
            string hostHome = Path.Combine(game.Home, "host");
            Directory.CreateDirectory(Path.Combine(hostHome, ".config"));
            // A first host run with the SaveDataTweaker argument prepares the host's save before
            // the real host starts in the same directory.
            using (var tweaker = new HostPeer(hostHome, "SaveDataTweaker")) tweaker.Send("wait 0.5");
            using (var host = new HostPeer(hostHome))
            {
                running = host;
                host.Send("wait 10", "click Online", "gui 開始");
                game.WaitFor("TitleMenu").Do("wait 0.6");
                foreach (var t in GameRun.Team) SaveData.UnlockChar(t, 0);
                Until(() => host.Saw("[scene] DeckSelect"), 60);

                // A wrong address is refused with the game's own alert.
                game.Do("click Online", "type IP:=127.0.0.2", "gui 接続");
                Until(() => game.Output.ToString().Contains("could not connect"), 10);
                game.Do("wait 0.1");
                Assert.Contains("指定されたIPにサーバーが見つかりません", game.Look());
                game.Do("gui OK");

                game.Do("wait 0.1", "click Online", "type IP:=127.0.0.1", "gui 接続");
                Until(() => Application.loadedLevelName == "DeckSelect", 30);
                Until(() => ((UIScrollList)UnityEngine.Object.FindObjectOfType(typeof(UIScrollList))).ShownText.Contains("Remilia"), 5);
                Assert.True(Network.isClient);
                // A successful join stores the address under LAST_LOGIN_IP.
                Assert.Equal("127.0.0.1", PlayerPrefs.GetString("LAST_LOGIN_IP"));

                host.Send(GameRun.Drags(GameRun.Team));
                game.Do(GameRun.Drags(GameRun.Team));
                host.Send("click Ok");
                game.Do("click Ok");
                // With both teams confirmed, the match loads one of Scenes.StageNames, and the
                // host must then log the same stage.
                Until(() => Array.IndexOf(Scenes.StageNames, Application.loadedLevelName) >= 0, 40);
                Until(() => host.Saw("[scene] " + Application.loadedLevelName), 10);

                // The host drives Party 1 to 3; its move reaches this side.
                Until(() => Time.timeSinceLevelLoad > 1f, 5);
                Until(() => ((PlayerController)UnityEngine.Object.FindObjectOfType(typeof(PlayerController))).enabled, 30);
                float started = Time.timeSinceLevelLoad;
                Until(() => Time.timeSinceLevelLoad > started + 1f, 5);
                var hostParty = GameObject.Find("Party 2").GetComponent<PartyBehaviour>();
                Vector3 before = hostParty.position;
                host.Send("mouse 900 300", "key Move");
                Until(() => (hostParty.position - before).magnitude > 1f, 10);

                // This side drives Party 4 to 6, and its own order moves its party here too.
                var mine = GameObject.Find("Party 5").GetComponent<PartyBehaviour>();
                Assert.True(mine.networkView.isMine);
                // Party 5 is owned by this side's network view and Party 2 is not, so the earlier
                // move of Party 2 came from the host.
                Assert.False(hostParty.networkView.isMine);
                before = mine.position;
                game.Do("key \"Select Group 2\"", "mouse 200 300", "key Move");
                Until(() => (mine.position - before).magnitude > 1f, 10);
                // Cleared before the host is disposed, so Until stops sending commands to it.
                running = null;
            }
            // The host leaving returns this side to the title menu.
            Until(() => Application.loadedLevelName == "TitleMenu", 20);
        }
    }
}
