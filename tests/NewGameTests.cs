/*
 * Drives a new game from the title through scenario and clan choice, then checks that the chosen
 * clan's lord becomes the player and that the game screen shows the starting date, money, income,
 * soldier totals and order buttons.
 */
using Xunit;

public class NewGameTests {
    [Fact]
    public void ChoosingAScenarioAndAClanStartsTheGameOfThatLord() {
        var play = new Play().Do("click startButton");
        Assert.True(play.Shows("シナリオ1"));
        Assert.True(play.Shows("ベルローラ戦記"));

        play.Do("click 選択");
        Assert.Equal("3", play.After("マクデブラウ"));

        // 選択#3 is the third 選択 button, the same one Play.NewGame presses for its default clanRow
        // of 2 (2 + 1).
        play.Do("click 選択#3");
        Assert.True(play.Shows("この勢力でよろしいですか？"));
        play.Do("click 実行");
        Assert.True(play.Shows("それではゲームを開始します。"));
        play.Do("click OK");

        Assert.Equal("マクデブラウ", Global.Player.Lord().Name);
        Assert.True(play.Shows("1001年1月"));
        Assert.Equal("3000", play.After("金"));
        // Income is compared with the player's own MonthTax and YearTax rather than fixed numbers.
        Assert.Equal(Global.Player.MonthTax().ToString(), play.After("月収入"));
        Assert.Equal(Global.Player.YearTax().ToString(), play.After("年収入"));
        Assert.Equal("450/450", play.After("総兵士数"));
        Assert.True(play.Shows("命令終了"));
        Assert.True(play.Shows("勢力命令"));

        play.Do("pick Castle_グネッテンバッハ");
        Assert.True(play.Shows("マクデブラウ領　グネッテンバッハ（荘園）"));
        play.NoErrors();
    }
}
