/*
 * Checks that the title draws its three buttons, then that quitting ends the host and that an
 * error logged just before quitting is written to log/error.log.
 */
using System.IO;
using Xunit;

public class TitleTests {
    [Fact]
    public void TheTitleDrawsItsButtonsAndQuitEndsTheHostAndClosesTheLogs() {
        var play = new Play();
        Assert.True(play.Shows("startButton"));
        Assert.True(play.Shows("loadButton"));
        Assert.True(play.Shows("quitButton"));
        Assert.True(File.Exists("log/info.log"));
        GameLog.Error("終了前の記録");

        play.Do("click quitButton");

        Assert.True(play.IsQuit);
        Assert.Contains(" : 終了前の記録", File.ReadAllText("log/error.log"));
        play.NoErrors();
    }
}
