/*
 * Tests of the city panel: its details, trade zones and the 市場拡大, 交易圏拡大 and 特産品開発 commands. Each
 * test opens a city through a new game, drives the panel's buttons and checks the screen text, the
 * city's fields, the player's money and the message log.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CityTests {
    [Fact]
    public void TheCityShowsItsDetailsAndTradeZones() {
        var play = Play.NewGame().Do("pick City_アルヘイム");
        Assert.True(play.Shows("マクデブラウ領　アルヘイム（都市）"));
        Assert.True(play.Shows("30/100"));
        Assert.True(play.Shows("木材"));
        // Experience 100 on the zone found by (2, 4) is expected to make メンスブルク this city's
        // specialty trade zone.
        TradeZone.FindOrCreate(2, 4).ExperiencePoint = 100;
        play.Press("交易圏情報");
        Assert.Equal("メンスブルク", play.After("この都市の特産品交易圏"));
    }

    [Fact]
    public void 市場拡大EnlargesTheMarketUpToItsLimit() {
        var play = Play.NewGame().Do("pick City_アルヘイム").Press("市場拡大");
        var city = Position.FindByName<City>("アルヘイム");
        var cost = city.市場拡大費用();
        // log2(30) × 30 ≈ 4.907 × 30 ≈ 147.2, truncated to 147.
        Assert.Equal((int)(Mathf.Log(30, 2) * 30), cost);

        play.Press("実行");

        // From 30 the market must grow by 8 or 9, to 38 or 39.
        Assert.InRange(city.市場の大きさ, 30 + 5 + 2 + 1, 30 + 5 + 2 + 2);
        Assert.Equal(3000 - cost, Global.Player.Money);
        Assert.True(play.Shows("市場の大きさが" + city.市場の大きさ + "(+" + (city.市場の大きさ - 30) + ")になりました。"));
        play.Do("right");
        // Past its limit the market can't be enlarged; after a short wait the button is recorded
        // disabled.
        city.市場の大きさ = 1000;
        play.Do("wait 0.1");
        Assert.False(play.Control("市場拡大").Enabled);
    }

    [Fact]
    public void 交易圏拡大InvestsInANeighbourUntilItBecomesATradeZone() {
        var play = Play.NewGame().Do("pick City_アルヘイム").Press("交易圏拡大");
        Assert.True(play.Shows("メンスブルク") && play.Shows("ドルハ"));

        play.Press("実行");
        // The first investment in メンスブルク costs 0.
        Assert.True(play.Shows("メンスブルク(費用：0)に拡大を図ります。よろしいですか？"));
        play.Press("実行#3");
        Assert.True(play.Shows("メンスブルクへの交易圏拡大経験が6上がりました。"));
        var city = Position.FindByName<City>("アルヘイム");
        // One investment gives 6 experience and marks city 4 as invested this month.
        Assert.Equal(6, city.GetTargetTradeZone(4).ExperiencePoint);
        Assert.True(city.Is今月交易圏拡大コマンド実行後(Position.Find<City>(4)));

        play.Do("right").EndMonths().Do("pick City_アルヘイム").Press("交易圏拡大");
        // After a month end the value shown after 6 is expected to be 18.
        Assert.Equal("18", play.After("6"));
        // 98 + 6 = 104, which must turn メンスブルク into a trade zone, raise its market maximum to 200
        // and make it the only trade-zone city.
        city.GetTargetTradeZone(4).ExperiencePoint = 98;
        play.Press("実行").Press("実行#3");
        Assert.True(play.Shows("メンスブルクへの交易圏拡大経験が6上がりました。メンスブルクが新たな交易圏となりました！"));
        Assert.Equal(200, Position.Find<City>(4).市場の大きさ最大値);
        Assert.Equal(new[] { "メンスブルク" }, city.GetTradeZoneCities().Select(zone => zone.Name));
        play.NoErrors();
    }

    [Fact]
    public void 特産品開発FindsANewSpecialtySixMonthsLater() {
        var play = Play.NewGame().Do("pick City_アルヘイム").Press("特産品開発");
        Global.Player.Money = 900;
        var slider = Engine.Screen.First(control => control.Kind == "Slider").Rect;
        // A click 30% across the slider is expected to read as 費用 1000, above the 900 set just
        // before, so the order is refused.
        play.Do("at " + (int)(slider.x + slider.width * 0.3f) + " " + (int)(slider.y + 15));
        Assert.Equal("1000", play.After("費用"));
        Assert.True(play.Shows("お金が足りません。"));
        play.Press("実行");
        Assert.True(play.Shows("お金が足りません。"));
        play.Do("right");

        Global.Player.Money = 3000;
        play.Press("実行").Press("実行#2");
        Assert.True(play.Shows("開発完了は半年後です。"));
        // 3000 − 1000 = 2000: development is paid when ordered.
        Assert.Equal(2000, Global.Player.Money);
        var city = Position.FindByName<City>("アルヘイム");
        var developed = city.特産品開発仮保存用;
        // The developed specialty is held in 特産品開発仮保存用 until it arrives six months later; its rank
        // must be 2 to 7.
        Assert.InRange(developed.Rank, 2, 7);

        play.Do("right", "right").EndMonths(6);
        Assert.Equal(developed.Id, city.SpecialtyId);
        Assert.True(city.Is特産品未開発());
        Assert.Contains(Message.All, message => message.Text == "アルヘイムにて" + city.GetSpecialty().Name + "(価値：" + city.GetSpecialty().Rank + ")の開発に成功しました。");
        play.NoErrors();
    }

    [Fact]
    public void AnotherClansCityShowsOnlyItsDetails() {
        var play = Play.NewGame().Do("pick City_ドルハ");
        Assert.True(play.Shows("ヴァルデック領　ドルハ（都市）"));
        Assert.False(play.Shows("市場拡大"));
    }
}
