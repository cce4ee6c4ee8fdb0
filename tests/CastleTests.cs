/*
 * Tests of the castle panel. Each starts a new game, picks the castle's scene object by name, then
 * checks the screen, the castle's state, the player's money and the message log. Controls are
 * found by their text among the recorded screen controls. Game state is set directly through
 * Global.Player, the castle object and static helpers before or between screen steps, so each
 * assertion works on known numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CastleTests {
    [Fact]
    public void TheCastleShowsItsDetailsAndImportedTechnologies() {
        var play = Play.NewGame().Do("pick Castle_グネッテンバッハ");
        Assert.True(play.Shows("2000人"));
        Assert.True(play.Shows("30/300"));
        Assert.True(play.Shows("520"));
        // Starting and completing import (1, 3) directly gives the 技術導入状況 view one imported
        // technology to list, which the test expects to be 開放耕地制.
        TechnologyImportation.導入開始(1, 3);
        TechnologyImportation.導入完了(1, 3);
        play.Do("click 技術導入状況");
        Assert.True(play.Shows("導入済技術"));
        Assert.True(play.Shows("開放耕地制"));
    }

    [Fact]
    public void 騎士育成TrainsKnightsForSixMonthsAndRefusesWhatCannotBePaid() {
        var play = Play.NewGame().Do("pick Castle_グネッテンバッハ").Press("騎士育成");
        // Money is set after the panel opens to 600, below the 700 chosen next, so the refusal
        // message must appear.
        Global.Player.Money = 600;
        // The slider's rect is read from the recorded controls. GUI.HorizontalSlider maps a click
        // at x to leftValue + (x − rect.x) / (width − 1) × range, so a point 70% across (truncated
        // to int) lands near 0.7 of the range; for a 200-wide slider that is 140/199 ≈ 0.704, and
        // the test expects it to read as 費用 700.
        var slider = Engine.Screen.First(control => control.Kind == "Slider").Rect;
        var at700 = "at " + (int)(slider.x + slider.width * 0.7f) + " " + (int)(slider.y + 15);
        play.Do(at700);
        Assert.Equal("700", play.After("費用"));
        Assert.True(play.Shows("お金が足りません。"));
        // Pressing 実行 without enough money leaves the refusal on screen instead of carrying out
        // the order.
        play.Press("実行");
        Assert.True(play.Shows("お金が足りません。"));
        play.Do("right", "right");

        Global.Player.Money = 3000;
        var castle = Position.FindByName<Castle>("グネッテンバッハ");
        // The expected knight count is taken before the order: current attack soldiers plus what
        // 騎士育成数算出 gives for 700.
        var knights = castle.攻撃用兵士数 + castle.騎士育成数算出(700);
        play.Press("騎士育成");
        play.Do(at700).Press("実行");
        Assert.True(play.Shows("育成終了は半年後です。"));
        // 3000 − 700 = 2300: the cost is paid when the order is given, not when training ends.
        Assert.Equal(2300, Global.Player.Money);
        play.Press("OK");
        // While training is under way the 騎士育成 button is recorded as disabled.
        Assert.False(play.Control("騎士育成").Enabled);

        play.EndMonths(6);
        Assert.Equal(knights, castle.攻撃用兵士数);
        Assert.Contains(Message.All, message => message.Text == "グネッテンバッハにて騎士育成が完了し、騎士が" + castle.騎士育成数算出(700) + "増えました。");
        play.NoErrors();

        // With 50 money, computing the cost must still finish; Wait(5000) turns a hang into a
        // failed assertion instead of a stalled run.
        Global.Player.Money = 50;
        Assert.True(System.Threading.Tasks.Task.Run(() => castle.騎士育成費用()).Wait(5000));
    }

    [Fact]
    public void 開墾WidensTheFarmUpToItsLimit() {
        var play = Play.NewGame().Do("pick Castle_グネッテンバッハ").Press("開墾");
        var castle = Position.FindByName<Castle>("グネッテンバッハ");
        var cost = castle.開墾費用();
        Assert.Equal(cost.ToString(), play.After("費用"));

        play.Press("実行");

        // The farm starts at 30 (see the +difference in the message) and must grow by 6 or 7.
        Assert.InRange(castle.農場の広さ, 36, 37);
        // The new game's starting money is 3000, so the treasury drops by exactly the shown cost.
        Assert.Equal(3000 - cost, Global.Player.Money);
        Assert.True(play.Shows("農場の広さが" + castle.農場の広さ + "(+" + (castle.農場の広さ - 30) + ")になりました。"));
        play.Press("OK");
        // A farm size far past its limit, then a short wait so the panel is recorded again with 開墾
        // disabled.
        castle.農場の広さ = 1000;
        play.Do("wait 0.1");
        Assert.False(play.Control("開墾").Enabled);
    }

    [Fact]
    public void 技術導入ImportsADevelopedTechnologyOverItsMonths() {
        var play = Play.NewGame().Do("pick Castle_グネッテンバッハ").Press("技術導入");
        // Before 開放耕地制 is developed, its import button is disabled.
        Assert.False(play.Control("導入#3").Enabled);
        play.Do("right");
        var technology = Technology.FindByName<CastleImportationTechnology>("開放耕地制");
        // Developing the technology directly for the player makes it importable.
        Global.Player.技術開発開始(technology);
        Global.Player.技術開発完了(technology);
        var money = Global.Player.Money;

        play.Press("技術導入").Press("導入#3");
        Assert.True(play.Shows("開放耕地制を導入しますか？"));
        play.Press("実行");
        // The import runs two months and its cost (導入費用) is paid at once.
        Assert.True(play.Shows("残2ヶ月"));
        Assert.Equal(money - technology.導入費用, Global.Player.Money);

        play.Do("right", "right").EndMonths(2).Do("pick Castle_グネッテンバッハ").Press("技術導入");
        Assert.True(play.Shows("導入済"));
        Assert.Contains(Message.All, message => message.Text == "グネッテンバッハにて開放耕地制の導入が終了しました。");
        play.NoErrors();
    }

    [Fact]
    public void 技術導入TurnsItsPages() {
        var play = Play.NewGame();
        // An extra technology (id 13) lengthens the list, so > moves to page 2 and is disabled
        // there while < is enabled.
        Technology.All.Add(new 水車(13, "水車", 100, 1, 100, 1));
        play.Do("pick Castle_グネッテンバッハ").Press("技術導入").Press(">");
        Assert.Equal("2", play.After("page"));
        Assert.False(play.Control(">").Enabled);
        Assert.True(play.Control("<").Enabled);
    }

    [Fact]
    public void AnotherClansCastleShowsOnlyItsDetails() {
        // For another clan's castle only its details show; the command buttons are not recorded at
        // all.
        var play = Play.NewGame().Do("pick Castle_アームタール");
        Assert.True(play.Shows("ヴァルデック領　アームタール（荘園）"));
        Assert.False(play.Shows("騎士育成"));
        Assert.False(play.Shows("開墾"));
    }
}
