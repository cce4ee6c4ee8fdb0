/*
 * Picks the next command for a computer-controlled clan. The candidate list holds the clan-wide
 * commands plus three commands for each castle and three for each city the clan holds. Only
 * candidates that are both usable and wanted are kept, and one of them is chosen at random.
 */
using System.Collections.Generic;

/// <summary>
/// AI勢力の命令を決める
/// </summary>
public class Order {
    public Order(int clanId) {
        ClanId = clanId;
    }

    public int ClanId { get; set; }

    /// <summary>実行できて実行したいコマンドから1つを選ぶ。なければnull</summary>
    public Command DecideCommand() {
        var clan = Clan.Find(ClanId);
        var commands = new List<Command>() {
            new 冶金技術向上AICommand(new 冶金技術向上Command(clan)),
            new 工作技術向上AICommand(new 工作技術向上Command(clan)),
            new 技術開発AICommand(clan),
            new 戦争準備Command(clan)
        };
        clan.TerritoryCastles().ForEach(castle => {
            commands.Add(new 開墾Command(castle));
            commands.Add(new 騎士育成Command(castle));
            commands.Add(new 技術導入AICommand(castle));
        });
        clan.TerritoryCities().ForEach(city => {
            commands.Add(new 市場拡大Command(city));
            commands.Add(new 交易圏拡大Command(city));
            commands.Add(new 特産品開発Command(city));
        });

        // A command is kept only when both CanUseButton and IsTriedToExecute return true.
        var candidates = commands.FindAll(command => command.CanUseButton() && command.IsTriedToExecute());
        if (candidates.IsEmpty()) {
            return null;
        }
        // Random.Range with int arguments excludes the upper bound. So 5 candidates give an index
        // from 0 to 4, each equally likely.
        return candidates[UnityEngine.Random.Range(0, candidates.Count)];
    }
}
