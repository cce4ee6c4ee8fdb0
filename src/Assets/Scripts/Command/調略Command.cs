/*
 * Bribes defenders to the surrender side of a siege for 200 money. The button is disabled after a
 * retreat has been executed, after 調略 has already run, or when the clan holds less than 200. The
 * tooltip reports the first of these reasons in that order. Execution spends the 200 and then
 * calls Siege.調略.
 */
using UnityEngine;

public class 調略Command : SiegeCommand
{
    readonly int necessaryMoney = 200;

    public 調略Command(Clan clan, Position target, Siege siege)
    {
        this.Clan = clan;
        Target = target;
        this.Siege = siege;
    }
    public Clan Clan { get; set; }
    public Position Target { get; set; }

    public override bool CanUseButton()
    {
        if(Siege.Getコマンド実行回数("撤退") > 0)
        {
            return false;
        }
        // A single run blocks any repeat, judged by the siege's count for "調略".
        if(Siege.Getコマンド実行回数("調略") > 0)
        {
            return false;
        }

        // Money is checked last. For example, 199 fails and 200 passes.
        return Clan.Money >= necessaryMoney;
    }

    public override string GetTooltipString()
    {
        var tooltipString = "抗戦派を買収して降伏派に引き込みます。金" + necessaryMoney + "が必要です。";
        if(Siege.Getコマンド実行回数("撤退") > 0)
        {
            tooltipString += "\n撤退準備中です。";
        }
        else if (Siege.Getコマンド実行回数("調略") > 0)
        {
            tooltipString += "\n今月はすでに実行しました。";
        }
        else if (Clan.Money < necessaryMoney)
        {
            tooltipString += "\n金が足りません。";
        }
        return tooltipString;
    }
    protected override int 費用算出()
    {
        return necessaryMoney;
    }
    protected override void ExecuteCommand(int 費用)
    {
        Clan.SpendMoney(費用);
        Siege.調略();
    }
}
