/*
 * Checks the start-up path from the loader through the logo scene to the title menu, the timing of
 * the logo waits, and the title menu's Online and Exit buttons.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void LoaderShowsLoadingThenLogosThenTitleMenu()
    {
        using (var game = new GameRun())
        {
            game.Do("wait 0.05");
            Assert.Contains("Loading: \"LOADING\"", game.Look());
            // The database the loader scene gives survives CharDB.Awake: one model per CharType.
            Assert.Equal(System.Enum.GetValues(typeof(CharType)).Length, CharDBHolder.GetModelCount());

            game.WaitFor(Scenes.TitleLogo).Do("wait 0.3");
            Assert.Contains("texture: Team Logo", game.Look());

            game.WaitFor("TitleMenu").Do("wait 0.6");
            string screen = game.Look();
            Assert.Contains("Version: \"v0.1.3b\"", screen);
            Assert.Contains("Story: [ストーリー]", screen);
            // By the time the menu shows, no logo texture is left on screen.
            Assert.DoesNotContain("texture:", screen);
        }
    }

    [Fact]
    public void AClickCutsTheExtraLogoWaitButNotTheMinimum()
    {
        float plain, clicked;
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu");
            plain = Time.time;
        }
        using (var game = new GameRun())
        {
            game.WaitFor(Scenes.TitleLogo);
            // Clicks every half second, for at most 20 rounds, until the menu appears.
            for (int i = 0; i < 20 && Application.loadedLevelName != "TitleMenu"; i++) game.Do("mouse 1 1", "wait 0.5");
            game.WaitFor("TitleMenu");
            clicked = Time.time;
        }
        // Two logos of 0.5 + 1 + (up to 2 more) + 0.5 seconds: clicks save the extra 2 s each.
        Assert.True(clicked < plain - 3f, clicked + " vs " + plain);
        // Plain waits total 2 × 4 = 8 s. Clicks save 2 s per logo, leaving about 4 s, which is the
        // minimum of 2 × (0.5 + 1 + 0.5).
        Assert.True(clicked > 4f, "the minimum wait stays: " + clicked);
    }

    [Fact]
    public void OnlineCreatesTheNetworkManagerAndExitQuits()
    {
        using (var game = new GameRun())
        {
            game.WaitFor("TitleMenu").Do("wait 0.1", "click Online");
            Assert.NotNull(Object.FindObjectOfType(typeof(NetworkManager)));
            game.Do("click Exit");
            // Exit is seen through Host.QuitRequested, and the test keeps running after it.
            Assert.True(Host.QuitRequested);
        }
    }
}
