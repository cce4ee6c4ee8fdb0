using Xunit;

public class TitleTests {
    [Fact]
    public void TheTitleDrawsItsButtonsAndQuitEndsTheHost() {
        var play = new Play();
        Assert.True(play.Shows("startButton"));
        Assert.True(play.Shows("loadButton"));
        Assert.True(play.Shows("quitButton"));

        play.Do("click quitButton");

        Assert.True(play.IsQuit);
        play.NoErrors();
    }
}
