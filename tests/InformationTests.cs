/*
 * Tests of the information screens: the clan list and a clan's technologies, the army and position
 * lists in pages, and the year of messages shown at the bottom.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class InformationTests {
    [Fact]
    public void AllClansDetailsAndTheirTechnologies() {
        var play = Play.NewGame().Do("click 情報", "click 全勢力一覧");
        // Five 詳細 buttons are expected, one per listed clan.
        Assert.Equal(5, Engine.Screen.Count(control => control.Text == "詳細"));
        Assert.Equal("7", play.After("ヴァルデック"));
        var clan = Clan.Find(1);
        // Developing technology 1 for clan 1 directly gives its technology view 水車 to list as
        // developed.
        TechnologyDevelopment.開発開始(clan.Id, 1);
        TechnologyDevelopment.開発完了(clan.Id, 1);

        play.Do("click 詳細", "click 技術情報");

        Assert.Equal(clan.Money.ToString(), play.After("金#3"));
        Assert.Equal("水車", play.After("開発済技術"));
        play.NoErrors();
    }

    [Fact]
    public void TheArmiesAndThePositionsInPages() {
        var play = Play.NewGame();
        // An army of clan 1 from アルヘイム to ドルハ gives the army list a row to show.
        Army.CreateArmyAndUnits(Clan.Find(1), Position.FindByName<Position>("アルヘイム"), new List<Position>() { Position.FindByName<Position>("ドルハ") });
        play.Do("click 情報", "click 全部隊一覧");
        Assert.Equal("アルヘイム", play.After("ヴァルデック"));
        Assert.Equal("150", play.After("アルヘイム"));
        play.Do("right", "click 拠点一覧");
        Assert.True(play.Shows("グネッテンバッハ") && !play.Shows("ニルケバッハ"));
        // The position list is paged: グネッテンバッハ is on the first page and ニルケバッハ on the next.
        play.Do("click >");
        Assert.True(play.Shows("ニルケバッハ") && !play.Shows("グネッテンバッハ"));
        play.Do("click <");
        Assert.True(play.Shows("グネッテンバッハ") && !play.Shows("ニルケバッハ"));
    }

    [Fact]
    public void TheMessagesOfTheLastYearShowAtTheBottom() {
        var play = Play.NewGame();
        Message.Create("一年前の知らせ");
        // Twelve month ends move from 1001/01 to 1002/01, so both messages are inside the last
        // year.
        play.EndMonths(12);
        Message.Create("今月の知らせ");
        play.Do("wait 0.1");
        Assert.True(play.Shows("1002/01  今月の知らせ"));
        Assert.True(play.Shows("1001/01  一年前の知らせ"));

        play.EndMonths();
        // One more month end drops the year-old message, and the newest one is expected below y
        // 668.
        Assert.False(play.Shows("1001/01  一年前の知らせ"));
        Assert.True(play.Control("1002/01  今月の知らせ").Rect.y > 668);
    }
}
