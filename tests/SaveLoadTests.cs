/*
 * Saves and loads through the 機能 menu and the title screen, using XML files under save/ that each
 * test deletes first so that every slot starts empty. One test builds a mid-war state straight
 * through the model, saves it, reloads it from the title and saves it again, then compares the two
 * files line by line. The others check the overwrite prompt, loading from inside the game, and
 * that a new game started after a load carries no armies over.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveLoadTests {
    static string SaveFile(int slot) {
        // SAVE#N and LOAD#N use slot N - 1: SAVE#2 writes saveData_0.xml and SAVE#3 writes
        // saveData_1.xml, as the Content calls in the tests rely on.
        return "save/saveData_" + slot + ".xml";
    }

    static Play NewGameWithoutSaves() {
        // Slots 0 to 9 are cleared, which is why the save list then shows ten データがありません entries.
        Enumerable.Range(0, 10).Select(SaveFile).Where(File.Exists).ToList().ForEach(File.Delete);
        return Play.NewGame();
    }

    /// <summary>The save without the lines that tell when it was written.</summary>
    static List<string> Content(int slot) {
        // Dropping SaveDateTime lines lets two saves written at different moments compare equal.
        return File.ReadAllLines(SaveFile(slot)).Where(line => !line.Contains("SaveDateTime")).ToList();
    }

    /// <summary>A war in progress: armies marching, a siege, a field battle, work in progress, trade, messages and history.</summary>
    static void StartAWar() {
        var player = Global.Player;
        player.技術開発開始(Technology.FindByName<Technology>("水車"));
        TechnologyImportation.導入開始(1, 3);
        Position.FindByName<City>("アルヘイム").交易圏拡大(4);
        var attacker = Clan.Find(1);
        var target = Position.FindByName<Position>("アルヘイム");
        var army = Army.CreateArmyAndUnits(attacker, target, new List<Position>() { Position.FindByName<Position>("ドルハ") });
        // The siege and the field operation below are built directly from army and unit ids,
        // without any march, so the save must hold them as they stand mid-war.
        new Siege(target.Id, new List<int>() { army.Id }, army.Units.ConvertAll(unit => unit.Id));
        var battlefield = Position.FindByName<Position>("メンスブルク");
        var army1 = Army.CreateArmyAndUnits(player, battlefield, new List<Position>() { Position.FindByName<Position>("グネッテンバッハ") });
        var army2 = Army.CreateArmyAndUnits(attacker, battlefield, new List<Position>() { Position.FindByName<Position>("カーム") });
        FieldOperation.Create(battlefield.Id, new List<int>() { army1.Id }, new List<int>() { army2.Id }, army1.Units.ConvertAll(unit => unit.Id), army2.Units.ConvertAll(unit => unit.Id));
        Message.Create("戦争が始まりました。");
        History.Create("戦争");
    }

    [Fact]
    public void AGameSavedInTheMiddleOfAWarLoadsBackFromTheTitleAsItWas() {
        var play = NewGameWithoutSaves();
        StartAWar();
        play.Do("click 機能", "click Save");
        Assert.Equal(10, Engine.Screen.Count(control => control.Text == "データがありません"));
        play.Do("click SAVE#2");
        var saved = Content(0);

        // Reopening the save list shows the filled slot with its date and the player's three
        // positions.
        play.Do("click Save");
        Assert.True(play.Shows("1001年1月"));
        Assert.True(play.Shows("3ヶ所所有"));
        play.Do("click 閉じる");

        play.Do("click タイトル");
        Assert.True(play.Shows("タイトル画面に戻ります。セーブしていないデータは破棄されますがよろしいですか？"));
        play.Do("click 実行");
        Assert.True(play.Shows("startButton"));

        play.Do("click loadButton", "click LOAD#2");
        Assert.Equal("マクデブラウ", Global.Player.Lord().Name);
        // Three armies: the besieging one and the two that meet at メンスブルク.
        Assert.Equal(3, Army.All.Count);
        Assert.Single(Siege.All);
        Assert.Equal(FieldOperation.All.Single().BattleArmy1.Count, Unit.All.First(unit => unit.ArmyId == 2).兵士数);
        Assert.True(play.Shows("1001/01  戦争が始まりました。"));

        play.Do("click 機能", "click Save", "click SAVE#3");
        // The reloaded game, saved again, must write the same content as the first save, so every
        // piece of state must survive the round trip.
        Assert.Equal(saved, Content(1));
        play.NoErrors();
    }

    [Fact]
    public void SavingOverASlotAsksFirstAndLoadInTheGameResumesIt() {
        var play = NewGameWithoutSaves();
        play.Do("click 機能", "click Save", "click SAVE#2");
        var money = Global.Player.Money;
        play.EndMonths();

        // The month has ended, so this save would change the file; 取消 on the overwrite prompt must
        // leave slot 0 holding the money from before the month.
        play.Do("click Save", "click SAVE#2");
        Assert.True(play.Shows("データを上書きしても良いですか？"));
        play.Do("click 取消", "click 閉じる");
        Assert.Equal(money, SaveLoadUtils.LoadXMLDatum(0).Player.Money);

        play.Do("click Load", "click LOAD#2");
        Assert.True(play.Shows("1001年1月"));
        Assert.Equal(money, Global.Player.Money);
        play.NoErrors();
    }

    [Fact]
    public void ANewGameAfterALoadInTheGameHasNoneOfTheEarlierGamesArmies() {
        var play = NewGameWithoutSaves();
        play.Do("click 機能", "click Save", "click SAVE#2");
        Army.CreateArmyAndUnits(Global.Player, Position.FindByName<Position>("ドルハ"), new List<Position>() { Position.FindByName<Position>("アルヘイム") });
        // Loads, returns to the title and starts a fresh game with the same clan through the same
        // clicks as Play.NewGame.
        play.Do("click Load", "click LOAD#2", "click 機能", "click タイトル", "click 実行");
        play.Do("click startButton", "click 選択", "click 選択#3", "click 実行", "click OK");

        // Neither the army created after saving nor any army from the loaded game may remain, and
        // the soldier total is back to 450/450.
        Assert.Empty(Army.All);
        Assert.Equal("450/450", play.After("総兵士数"));
    }
}
