/// <summary>
/// Retreat from a siege. It costs nothing and can be executed only while this siege's 撤退 count is
/// 0. Execution spends the zero cost and calls Siege.撤退. Other siege commands read the same count
/// to disable themselves while a retreat is prepared.
/// </summary>
public class 撤退Command : SiegeCommand
{
    public 撤退Command(Clan clan, Position target, Siege siege)
    {
        this.Clan = clan;
        Target = target;
        this.Siege = siege;
    }
    public Clan Clan { get; set; }
    public Position Target { get; set; }

    public override bool CanUseButton()
    {
        return Siege.Getコマンド実行回数("撤退") == 0;
    }

    public override string GetTooltipString()
    {
        var tooltipString = "撤退します。撤退にリスクはありません。";
        if (Siege.Getコマンド実行回数("撤退") > 0)
        {
            tooltipString += "\n撤退準備中です。";
        }
        return tooltipString;
    }

    protected override int 費用算出()
    {
        return 0;
    }
    protected override void ExecuteCommand(int 費用)
    {
        this.Clan.SpendMoney(費用);
        
        //勢力側からダメージを受けることは[戦争]で行いCastle内ではコマンド実行時にダメージ学会が終わるようにする

        Siege.撤退();
    }
}
