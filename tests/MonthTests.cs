/*
 * Tests of the month end: AI clans act, income and upkeep are applied, the trial ends after sixty
 * months, and victory or defeat leads back to the title. Each test starts a new game, moves state
 * directly, then runs month ends or clicks 命令終了 and checks money, knights and the screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MonthTests {
    [Fact]
    public void TheMonthRunsTheAiClansAndTheIncome() {
        var play = Play.NewGame();
        // A snapshot of every other clan's money by id, so at least one change proves the AI
        // acted.
        var others = Clan.All.Where(clan => clan != Global.Player).ToDictionary(clan => clan.Id, clan => clan.Money);

        play.EndMonths();

        Assert.True(play.Shows("1001年2月"));
        Assert.Contains(Clan.All, clan => clan != Global.Player && clan.Money != others[clan.Id]);
        play.NoErrors();
    }

    [Fact]
    public void IncomeComesMonthlyTheYearTaxInSeptemberAndUpkeepIsPaid() {
        var play = Play.NewGame();
        var player = Global.Player;
        var money = player.Money;
        var monthTax = player.MonthTax();
        var upkeep = player.非出兵分維持費;

        play.EndMonths();
        // One month end: money + month tax − upkeep of the knights not on campaign.
        Assert.Equal(money + monthTax - upkeep, player.Money);

        play.EndMonths(6);
        Assert.True(play.Shows("1001年8月"));
        money = player.Money;
        monthTax = player.MonthTax();
        upkeep = player.非出兵分維持費;
        // From 1001年8月 the next month end also adds the year tax, which must be above zero.
        var yearTax = player.YearTax();
        Assert.True(yearTax > 0);
        play.EndMonths();
        Assert.Equal(money + monthTax + yearTax - upkeep, player.Money);
    }

    [Fact]
    public void UnpaidUpkeepDismissesKnightsAndEmptiesTheTreasury() {
        var play = Play.NewGame();
        var player = Global.Player;
        // With no money the upkeep can't be paid: knights are dismissed and the treasury stays 0.
        player.Money = 0;
        var knights = player.Get非出兵騎士数();

        play.EndMonths();

        Assert.Equal(0, player.Money);
        Assert.True(player.Get非出兵騎士数() < knights);
    }

    [Fact]
    public void TheAiChoosesOnlyCommandsItCanAndWantsToRun() {
        Play.NewGame();
        var clan = Clan.Find(1);
        // DecideCommand is tried twenty times; every command it picks must be both usable and one
        // the clan wants to run.
        for (int i = 0; i < 20; i++) {
            var command = new Order(clan.Id).DecideCommand();
            Assert.True(command.CanUseButton() && command.IsTriedToExecute());
        }

        clan.Money = 0;
        clan.TerritoryCities().ForEach(city => city.SpecialtyId = 1);
        // With no money and every territory city's SpecialtyId set to 1, no command is chosen.
        Assert.Null(new Order(clan.Id).DecideCommand());
    }

    [Fact]
    public void TheTrialEndsAfterSixtyMonths() {
        var play = Play.NewGame(1);
        // Sixty month ends from 1001年1月 reach 1006年1月.
        play.EndMonths(60);
        Assert.True(play.Shows("1006年1月"));

        play.Do("click 命令終了");
        Assert.True(play.Shows("体験版はここで終了です。このゲームを遊んでいただきありがとうございました。"));
        // OK is clicked until none is shown, then the title's startButton must appear.
        while (play.Shows("OK")) {
            play.Do("click OK");
        }
        Assert.True(play.Shows("startButton"));
    }

    [Fact]
    public void TheLastClanStandingWinsAndTheEndingGoesBackToTheTitle() {
        var play = Play.NewGame();
        Position.All.ForEach(position => position.ChangeDependentClanId(Global.Player.Id));
        // Fifteen history entries, with every position now the player's, push the unification
        // entry onto the ending list's second page, where > is disabled.
        for (int i = 1; i <= 15; i++) {
            History.Create("戦い" + i);
        }

        play.Do("click 命令終了");
        Assert.True(play.Shows("すべての拠点を我らがものとしました。おめでとうございます。"));
        play.Do("click OK");

        Assert.True(play.Shows("タイトルへ"));
        Assert.True(play.Shows("1001/01  戦い15") && !play.Shows("1001/02  マクデブラウが拠点を全て占領、統一成る。"));
        play.Do("click >");
        Assert.True(play.Shows("1001/02  マクデブラウが拠点を全て占領、統一成る。") && !play.Control(">").Enabled);
        play.Do("click タイトルへ");
        Assert.True(play.Shows("startButton"));
        play.NoErrors();
    }

    [Fact]
    public void LosingEveryPositionIsDefeatAndAClickGoesBackToTheTitle() {
        var play = Play.NewGame();
        // Giving all the player's territories to clan 1 must end in defeat; after OK, a click at
        // any point returns to the title.
        Global.Player.Territories().ForEach(position => position.ChangeDependentClanId(1));

        play.Do("click 命令終了");
        Assert.True(play.Shows("我々は領地をすべて奪われました。もはやこれまでです…。"));
        play.Do("click OK");
        Assert.True(play.Shows("gameover"));

        play.Do("at 10 10");
        Assert.True(play.Shows("startButton"));
        play.NoErrors();
    }
}
