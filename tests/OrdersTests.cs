/*
 * Runs two faction orders through the screen: 冶金技術向上 must charge the cost it shows and raise the
 * skill, and 技術開発 must page, filter, explain and start a development that completes once its
 * months have passed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class OrdersTests {
    [Fact]
    public void 冶金技術向上SpendsItsCostAndRaisesTheSkill() {
        var play = Play.NewGame().Do("click 勢力命令", "click 冶金技術向上");
        var player = Global.Player;
        var cost = player.冶金技術向上費用();
        // The skill starts at 50, as the message check below implies, so the expected cost is
        // (int)(log2(50) * 30) = (int)(5.64 * 30) = 169.
        Assert.Equal((int)(Mathf.Log(50, 2) * 30), cost);
        Assert.Equal(cost.ToString(), play.After("費用"));
        var money = player.Money;

        play.Do("click 実行");

        Assert.Equal(money - cost, player.Money);
        Assert.InRange(player.冶金技術, 56, 57);
        Assert.True(play.Shows("冶金技術が" + player.冶金技術 + "(+" + (player.冶金技術 - 50) + ")になりました。"));
        play.Do("click OK");

        // With money one below this cost, 工作技術向上 must be disabled once the screen has been drawn
        // again after the short wait.
        player.Money = cost - 1;
        play.Do("wait 0.1");
        Assert.False(play.Control("工作技術向上").Enabled);
        play.NoErrors();
    }

    [Fact]
    public void 技術開発FiltersPagesExplainsAndDevelops() {
        var play = Play.NewGame().Do("click 勢力命令", "click 技術開発");
        Assert.True(play.Shows("水車") && !play.Shows("バリスタ"));
        play.Do("click >");
        Assert.True(play.Shows("バリスタ") && !play.Shows("水車"));
        play.Do("click 要導入技術");
        // Under the 要導入技術 filter everything fits on one page, so > is disabled.
        Assert.True(play.Shows("水車") && !play.Shows("バリスタ") && !play.Control(">").Enabled);
        play.Do("click 非導入技術");
        Assert.True(play.Shows("バリスタ") && !play.Shows("水車"));
        play.Do("click すべての技術", "click 技術説明#3");
        var technology = Technology.FindByName<Technology>("開放耕地制");
        Assert.True(play.Shows(technology.Detail()));
        Assert.True(play.Shows(technology.Effect));
        play.Do("click 閉じる#2");

        Assert.False(play.Control("開発").Enabled);
        play.Do("click 開発#3");
        Assert.True(play.Shows("開放耕地制を開発しますか？"));
        play.Do("click 実行");
        Assert.True(play.Shows("残3ヶ月"));
        // A new game starts with 3000 money, so the balance must fall by exactly the adjusted
        // development cost.
        Assert.Equal(3000 - technology.補正後開発費用(Global.Player), Global.Player.Money);

        // EndMonths(3) clicks OK on each month's alerts, matching the 残3ヶ月 shown, so the 1001/04
        // completion message is in the log.
        play.Do("click 閉じる").EndMonths(3).Do("click 技術開発");
        Assert.True(play.Shows("開発済"));
        Assert.True(play.Shows("1001/04  開放耕地制の開発が終了しました。"));
        play.NoErrors();
    }
}
