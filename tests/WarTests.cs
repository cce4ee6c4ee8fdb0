/*
 * Covers war from the player's side: choosing a target and sources for 出兵, which positions may
 * send soldiers, splitting a march into months, right-click cancelling, sieges with their commands
 * and outcomes, and field battles. Helpers build sieges and battles straight from
 * Army.CreateArmyAndUnits and the Siege and FieldOperation constructors, so tests need not wait
 * for marches. Some tests then drive the siege or battle window through Play, and others call the
 * model directly. Play fixes the random seed to 1, so random results come out the same on every
 * run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WarTests {
    static List<Position> Positions(params string[] names) {
        return names.Select(name => Position.FindByName<Position>(name)).ToList();
    }

    /// <summary>The length of the roads along a path.</summary>
    static float RoadLength(List<Position> path) {
        // Pairs each position with the next one and sums the Distance of the highway joining them,
        // so a path of five positions adds four roads.
        return path.Zip(path.Skip(1), (from, to) => Highway.FindByPosition1IdAndPosition2Id(from.Id, to.Id).Distance).Sum();
    }

    static int Count(string objectName) {
        // Unity names instantiated prefabs with a (Clone) suffix, which is how the markers are
        // counted below.
        return Engine.Objects.Count(gameObject => gameObject.name == objectName);
    }

    /// <summary>The names of the 出兵 window's rows, top to bottom.</summary>
    static string[] Rows() {
        var screen = Engine.Screen.ToList();
        // Each toggle is drawn just before its row's name label, so the text after each toggle
        // gives the rows in order.
        return screen.Where(control => control.Kind == "Toggle").Select(toggle => screen[screen.IndexOf(toggle) + 1].Text).ToArray();
    }

    [Fact]
    public void 出兵ChoosesATargetAndTheUnitsAndTheArmyMarches() {
        var play = Play.NewGame().Do("click 勢力命令", "click 出兵");
        Assert.True(play.Shows("攻撃対象を選択してください。"));
        play.Do("click OK");
        Assert.True(PositionChoiceManager.IsChoiceMode());
        // Choice mode draws one marker for each position the player may send an army to.
        Assert.Equal(Global.Player.SendableArmyPositions().Count, Count("prefabForMark(Clone)"));

        play.Do("pick City_ドルハ");
        Assert.Equal("ドルハ", play.After("攻撃対象"));
        Assert.Equal(Position.FindByName<Position>("ドルハ").包囲必要人数.ToString(), play.After("包囲必要人数"));
        play.Do("click 実行");
        // Executing with no source position checked is refused with a message.
        Assert.True(play.Shows("出発させる都市が1つも選択されていません。"));
        play.Do("click OK", "click 稼働可能人数");
        Assert.Equal(new[] { "アルヘイム", "メンスブルク", "グネッテンバッハ" }, Rows());
        play.Do("click 稼働可能人数");
        // A second click on 稼働可能人数 reverses the order of the rows.
        Assert.Equal(new[] { "グネッテンバッハ", "メンスブルク", "アルヘイム" }, Rows());

        var toggles = Engine.Screen.Where(control => control.Kind == "Toggle").ToList();
        // The toggles have no text of their own, so each is clicked through a raw at command 5
        // pixels inside its top-left corner.
        toggles.ForEach(toggle => play.Do("at " + (toggle.Rect.x + 5) + " " + (toggle.Rect.y + 5)));
        // All three sources checked add up to 450 soldiers.
        Assert.True(play.Shows("450") && play.Shows("142/月"));
        play.Do("click 実行");
        Assert.True(play.Shows("出発させますか？"));
        // 実行#2 is the confirmation's button, because the 出兵 window's own 実行 is still on screen.
        play.Do("click 実行#2");

        var army = Army.All.Single();
        Assert.Equal(Global.Player, army.Clan);
        Assert.Equal(450, army.総兵士数);
        // Each unit's PathDistance must equal the summed highway lengths of its own path.
        army.Units.ForEach(unit => Assert.Equal(RoadLength(unit.Path), unit.PathDistance));
        // Sending every soldier leaves グネッテンバッハ with no 攻撃用兵士数 and アルヘイム with 人口 1800.
        Assert.Equal(0, Position.FindByName<Castle>("グネッテンバッハ").攻撃用兵士数);
        Assert.Equal(1800, Position.FindByName<City>("アルヘイム").人口);
        Assert.Equal(1, Count("WarPositionMark(Clone)"));
        play.NoErrors();
    }

    [Fact]
    public void OnlyConnectedPositionsWithSoldiersToSpareCanMarch() {
        Play.NewGame();
        var player = Global.Player;
        var target = Position.FindByName<Position>("ドルハ");
        // At the start all three of the player's positions may send soldiers to ドルハ, in this
        // order.
        Assert.Equal(Positions("グネッテンバッハ", "アルヘイム", "メンスブルク"), player.出兵可能拠点(target));

        Position.FindByName<City>("メンスブルク").人口 = 999;
        Position.FindByName<Castle>("グネッテンバッハ").攻撃用兵士数 = 0;
        // A city with 人口 999 and a castle with no 攻撃用兵士数 both drop out, so only アルヘイム remains.
        Assert.Equal(Positions("アルヘイム"), player.出兵可能拠点(target));

        Army.CreateArmyAndUnits(player, target, Positions("アルヘイム"));
        // Once アルヘイム has an army out no position can march, yet ドルハ stays a target and ホッヒェン is
        // not one.
        Assert.Empty(player.出兵可能拠点(target));
        Assert.Contains(target, player.SendableArmyPositions());
        Assert.DoesNotContain(Position.FindByName<Position>("ホッヒェン"), player.SendableArmyPositions());

        var home = Position.FindByName<Position>("メンスブルク");
        Army.CreateArmyAndUnits(player, home, Positions("グネッテンバッハ"));
        // IsAimed ignores the player's own army heading for メンスブルク and turns true only when
        // another clan's army aims there.
        Assert.False(home.IsAimed());
        Army.CreateArmyAndUnits(Clan.Find(1), home, Positions("カーム"));
        Assert.True(home.IsAimed());
    }

    [Fact]
    public void AMarchIsSplitIntoItsMonthsEachStartingWhereTheLastEnded() {
        Play.NewGame();
        var path = Positions("ミール", "デーゼムバッハ", "ヴィッター", "レム", "ギムンベルク");
        var unit = new Unit() { Path = path, PathDistance = RoadLength(path), Arm = new Militiaman() };

        var months = unit.CreatePathsArrayPerMonth();

        // Each month's points are mapped back to position names, with ・ for points that lie
        // between positions: the march takes three months, the first reaching デーゼムバッハ, the second
        // passing ヴィッター and the third ending at ギムンベルク.
        Assert.Equal(new[] { "ミール デーゼムバッハ ・", "・ ヴィッター ・", "・ レム ギムンベルク" },
            months.Select(month => string.Join(" ", month.Select(point => path.Find(position => position.GameObject.transform == point)?.Name ?? "・"))));
        // The number of month segments equals 到着期間, and splitting leaves the five-position path
        // unchanged.
        Assert.Equal(unit.到着期間, months.Count);
        Assert.Equal(5, unit.Path.Count);
        for (int i = 1; i < months.Count; i++) {
            // Each month starts at the exact point where the month before it ended.
            Assert.Equal(months[i - 1].Last().position, months[i].First().position);
        }

        var from = path[0].GameObject.transform.position;
        // GetPosition moves 5 units from ミール at the angle toward デーゼムバッハ; the expected x + 5 with
        // z unchanged, to 3 places, means that angle points along positive x on this map.
        var toward = Highway.GetPosition(from, 5, Highway.GetAngle(path[0].GameObjectName, path[1].GameObjectName));
        Assert.Equal(from.x + 5, toward.x, 3);
        Assert.Equal(from.z, toward.z, 3);
    }

    [Fact]
    public void ARightClickCancelsChoosingAndClosesTheTopWindow() {
        // A right click during target choice leaves choice mode and removes every marker.
        var play = Play.NewGame().Do("click 勢力命令", "click 出兵", "click OK", "right");
        Assert.False(PositionChoiceManager.IsChoiceMode());
        Assert.Equal(0, Count("prefabForMark(Clone)"));

        play.Do("click 技術開発");
        Assert.True(play.Shows("技術説明"));
        play.Do("right");
        Assert.False(play.Shows("技術説明"));

        var rect = new Rect(100, 100, 300, 200);
        // A modal window is built empty and then rebuilt from the same window with a label; the
        // label must show after the rebuild, and a right click must close it.
        var window = ModalWindow.GetBuilder().SetWindowRect(rect).SetRenderWindow(() => { }).SetGUIManagerIndex(3).BuildAndRender();
        play.Do("wait 0.1");
        ModalWindow.GetBuilder(window).SetWindowRect(rect).SetRenderWindow(() => GUI.Label(new Rect(0, 0, 100, 30), "再利用")).BuildAndRender();
        play.Do("wait 0.1");
        Assert.True(play.Shows("再利用"));
        play.Do("right");
        Assert.False(play.Shows("再利用"));
        play.NoErrors();
    }

    /// <summary>The player's army besieging ムールーム, the last position of ローゼンハイム.</summary>
    static Siege BesiegeMuurum() {
        // Handing ホッヒェン to clan 1 leaves ムールーム as the only position of ローゼンハイム, so taking it makes
        // that clan fall.
        Position.FindByName<Position>("ホッヒェン").ChangeDependentClanId(1);
        var target = Position.FindByName<Position>("ムールーム");
        var army = Army.CreateArmyAndUnits(Global.Player, target, Positions("グネッテンバッハ", "アルヘイム", "メンスブルク"));
        return new Siege(target.Id, new List<int>() { army.Id }, army.Units.ConvertAll(unit => unit.Id));
    }

    [Fact]
    public void AWonSiegeTakesThePositionAndTheClanFalls() {
        var play = Play.NewGame();
        var siege = BesiegeMuurum();
        // Set up to be nearly won: no knights, 10 militia and a 抗戦派割合 of 3, so a single successful
        // 調略 is followed by the surrender checked below.
        siege.攻囲戦期間 = 25;
        siege.守備側騎士数 = 0;
        siege.守備側民兵数 = 10;
        siege.抗戦派割合 = 3;
        // The siege was created outside the monthly flow, so the marks are updated by hand, which
        // places one mark.
        WarPositionMarker.UpdateAllMarks();
        Assert.Equal(1, Count("WarPositionMark(Clone)"));

        play.Do("pick City_ムールーム");
        Assert.True(play.Shows("ムールーム攻囲戦"));
        Assert.True(play.Shows("現在拠点は包囲されています。"));
        // Press clicks 調略 at a point that no other button covers, because the city window floats
        // above the siege window.
        play.Press("調略");
        Assert.True(play.Shows("成功しました。何人かが降伏派に転向したようです。"));
        play.Do("click OK");

        Assert.True(play.Shows("敵が降伏を申し込んで参りました。我らの勝利です！"));
        Assert.True(play.Shows("victory"));
        var muurum = Position.FindByName<Position>("ムールーム");
        Assert.Equal(Global.Player, muurum.DependentClan());
        // Once ムールーム belongs to the player, its renderer's material turns blue.
        Assert.Equal(Color.blue, muurum.GameObject.GetComponent<Renderer>().material.color);
        Assert.Equal(0, Count("WarPositionMark(Clone)"));
        // The fallen clan is looked up with FindWithDeleted because it has been deleted.
        Assert.True(Clan.FindWithDeleted(3).IsDeleted());
        Assert.Contains(History.All, history => history.Text == "ローゼンハイム領のムールームを降伏させる");
        Assert.True(play.Shows("ローゼンハイムはその領地をすべて失った。\n没落は避けられないだろう…。"));
        play.NoErrors();
    }

    [Fact]
    public void AClanThatFallsInTheMonthTakesItsArmiesInTheFieldAlong() {
        var play = Play.NewGame();
        // Clan 3's army leaves its only two positions, which are then handed to clan 1, so clan 3
        // holds nothing while its army is still in the field.
        Army.CreateArmyAndUnits(Clan.Find(3), Position.FindByName<Position>("ドルハ"), Positions("ホッヒェン", "ムールーム"));
        Positions("ホッヒェン", "ムールーム").ForEach(position => position.ChangeDependentClanId(1));

        play.EndMonths(2);
        Assert.True(play.Shows("1001年3月"));
        // After two months no army and no field operation of clan 3 may remain.
        Assert.DoesNotContain(Army.All, army => army.ClanId == 3);
        Assert.DoesNotContain(FieldOperation.All, fieldOperation => fieldOperation.ClanId1 == 3 || fieldOperation.ClanId2 == 3);
        play.NoErrors();
    }

    [Fact]
    public void TheSiegeWindowReportsRefusalAssaultAndRetreat() {
        var play = Play.NewGame();
        var siege = BesiegeMuurum();
        play.Do("pick City_ムールーム");
        // With 降伏派割合 under 50, the 降伏勧告 below is expected to be refused.
        Assert.True(siege.降伏派割合 < 50);
        play.Press("降伏勧告");
        Assert.True(play.Shows("敵は降伏勧告を拒否して参りました。"));
        play.Do("click OK");
        // Once refused, 降伏勧告 stays disabled.
        Assert.False(play.Control("降伏勧告").Enabled);

        var defenders = siege.守備兵数;
        play.Press("強襲");
        // The assault's outcome is random, so either message is accepted.
        Assert.True(play.Shows("成功しました！敵に甚大な被害を与えました。") || play.Shows("残念ながら攻撃は撃退されてしまいました。"));
        play.Do("click OK");
        Assert.True(play.Shows("実行結果"));
        // The result window's second 守備側被害 value must equal the real drop in 守備兵数, followed by 人.
        Assert.Equal(defenders - siege.守備兵数 + "人", play.After("守備側被害#2"));
        // A right click closes the result window before the retreat.
        play.Do("right");

        play.Press("撤退");
        Assert.True(play.Shows("撤退すると取り消しできません。本当に撤退しますか？"));
        play.Press("実行");
        Assert.True(play.Shows("無念です。次こそは雪辱を果たしましょう。"));
        Assert.Empty(Global.Player.Units);
        // Retreating removes all the player's units and records the siege as a defence victory.
        Assert.True(siege.Result.IsDeffenceVictory);
        play.NoErrors();
    }

    [Fact]
    public void SiegeCommandsKeepTheirLimits() {
        Play.NewGame();
        var siege = BesiegeMuurum();
        var player = Global.Player;
        var target = siege.TargetPosition;
        var surrender = Command.Create("降伏勧告", player, target, siege);
        var assault = Command.Create("強襲", player, target, siege);
        var conspire = Command.Create("調略", player, target, siege);
        var retire = Command.Create("撤退", player, target, siege);
        Assert.True(surrender.CanUseButton() && assault.CanUseButton() && conspire.CanUseButton() && retire.CanUseButton());

        player.Money = 199;
        // At 199 money, 調略 is disabled and its tooltip ends with 金が足りません。.
        Assert.False(conspire.CanUseButton());
        Assert.EndsWith("金が足りません。", conspire.GetTooltipString());

        // Once 撤退 has begun, every other command and 撤退 itself are disabled, and グネッテンバッハ has its
        // 100 攻撃用兵士数 back.
        siege.撤退();
        Assert.False(surrender.CanUseButton() || assault.CanUseButton() || retire.CanUseButton());
        Assert.EndsWith("撤退準備中です。", retire.GetTooltipString());
        Assert.Equal(100, Position.FindByName<Castle>("グネッテンバッハ").攻撃用兵士数);
    }

    [Fact]
    public void AnAssaultWithEvenOddsTakesTheFortressWhenItSucceeds() {
        Play.NewGame();
        var trebuchet = Technology.FindByName<Technology>("トレバシェット");
        // Starting and at once completing トレバシェット gives the player that technology before the
        // assault.
        Global.Player.技術開発開始(trebuchet);
        Global.Player.技術開発完了(trebuchet);
        var dolha = Position.FindByName<Position>("ドルハ");
        var army = Army.CreateArmyAndUnits(Global.Player, dolha, Positions("アルヘイム", "メンスブルク"));
        var siege = new Siege(dolha.Id, new List<int>() { army.Id }, army.Units.ConvertAll(unit => unit.Id));
        // 70 militia and a 抗戦派割合 of 100 must still leave 強襲成功確率 at 50 or more, while 降伏勧告 fails.
        siege.守備側民兵数 = 70;
        siege.抗戦派割合 = 100;
        Assert.True(siege.強襲成功確率 >= 50);
        Assert.False(siege.降伏勧告().IsSurrendered);

        Siege.CommandResult result;
        // Assaults repeat until one succeeds or the siege ends some other way; the success must be
        // a surrender and an attack victory that hands ドルハ to the player.
        do {
            result = siege.強襲();
        } while (!result.IsSuccess && siege.Result == null);

        Assert.True(result.IsSurrendered);
        Assert.True(siege.Result.IsAttackVictory);
        Assert.Equal(Global.Player, dolha.DependentClan());
    }

    [Fact]
    public void TheSiegeGoesOnMonthAfterMonth() {
        var play = Play.NewGame();
        var siege = BesiegeMuurum();
        play.EndMonths();
        // One ended month moves 攻囲戦期間 from its start to 1.
        Assert.Equal(1, siege.攻囲戦期間);
    }

    /// <summary>The player's 450 soldiers and ヴァルデック's 200 meet at ドルハ.</summary>
    static FieldOperation BattleAtDolha() {
        var dolha = Position.FindByName<Position>("ドルハ");
        // The player's three positions send 450 soldiers, and clan 1's カーム sends 200, as the
        // summary above states.
        var army1 = Army.CreateArmyAndUnits(Global.Player, dolha, Positions("グネッテンバッハ", "アルヘイム", "メンスブルク"));
        var army2 = Army.CreateArmyAndUnits(Clan.Find(1), dolha, Positions("カーム"));
        return FieldOperation.Create(dolha.Id, new List<int>() { army1.Id }, new List<int>() { army2.Id }, army1.Units.ConvertAll(unit => unit.Id), army2.Units.ConvertAll(unit => unit.Id));
    }

    [Fact]
    public void ThePlayersArmiesFightOnThePlayersSideWhereverTheyComeInTheMonth() {
        var play = Play.NewGame();
        var dolha = Position.FindByName<Position>("ドルハ");
        // The enemy army is created first, yet after the month the battle must still put the
        // player on side 1 and only clan 1's armies on side 2.
        Army.CreateArmyAndUnits(Clan.Find(1), dolha, Positions("カーム"));
        Army.CreateArmyAndUnits(Global.Player, dolha, Positions("アルヘイム"));
        play.Do("click 命令終了");
        var battle = FieldOperation.All.Single();
        Assert.Equal(Global.Player, battle.Clan1);
        Assert.All(battle.Armies1, army => Assert.Equal(Global.Player, army.Clan));
        Assert.All(battle.Armies2, army => Assert.Equal(Clan.Find(1), army.Clan));
    }

    [Fact]
    public void TheFieldBattleIsFoughtRoundByRoundUntilOneSideIsGone() {
        var play = Play.NewGame();
        var battle = BattleAtDolha();
        play.Do("pick City_ドルハ");
        Assert.True(play.Shows("ドルハの戦い"));
        Assert.True(play.Shows("マクデブラウ軍") && play.Shows("ヴァルデック軍"));

        // Two 戦闘 clicks start the rounds; while they run 閉じる is disabled, and the loop waits up to
        // 10 times 2 seconds for the victory message.
        play.Do("click 戦闘", "click 戦闘");
        Assert.False(play.Control("閉じる").Enabled);
        for (int i = 0; i < 10 && !play.Shows("我が軍の勝利です！"); i++) {
            play.Do("wait 2");
        }
        Assert.True(play.Shows("我が軍の勝利です！"));
        // Victory leaves BattleArmy2 at 0, and OK removes the field operation and records a single
        // history entry.
        Assert.Equal(0, battle.BattleArmy2.Count);
        play.Do("click OK");
        Assert.Empty(FieldOperation.All);
        Assert.Single(History.All, history => history.Text == "ドルハにおける戦いに勝利");
        play.NoErrors();
    }

    [Fact]
    public void RetreatingFromTheFieldBattleBringsTheArmyHome() {
        var play = Play.NewGame();
        BattleAtDolha();
        // Retreat ends the battle, brings the player's units home and gives グネッテンバッハ its 100
        // 攻撃用兵士数 back.
        play.Do("pick City_ドルハ", "click 撤退");
        Assert.True(play.Shows("撤退します。撤退にリスクはありません。よろしいですか？"));
        play.Do("click 実行");
        Assert.Empty(FieldOperation.All);
        Assert.Empty(Global.Player.Units);
        Assert.Equal(100, Position.FindByName<Castle>("グネッテンバッハ").攻撃用兵士数);

        BattleAtDolha();
        // Closing the battle window only hides it, and the battle remains.
        play.Do("pick City_ドルハ", "click 閉じる");
        Assert.False(play.Shows("ドルハの戦い"));
        Assert.Single(FieldOperation.All);
    }

    [Fact]
    public void TheStrongerArmyLosesOnlyAFewEachRound() {
        Play.NewGame();
        var battle = BattleAtDolha();
        var strong = battle.BattleArmy1.Count;
        var weak = battle.BattleArmy2.Count;

        // In one Attack round the 450-soldier side loses 0 to 4 and the 200-soldier side more than
        // 4, and BattleArmy2 must still equal the sum of its units' 兵士数.
        battle.Attack();

        Assert.InRange(strong - battle.BattleArmy1.Count, 0, 4);
        Assert.True(weak - battle.BattleArmy2.Count > 4);
        Assert.Equal(battle.BattleArmy2.Count, battle.Units2.Sum(unit => unit.兵士数));
    }
}
