/// <summary>
/// Siege assault, which costs nothing. It is disabled once 撤退 has been executed in this siege, or
/// while the attacking side has no militia (zero or below). The tooltip checks militia first, so
/// with no infantry the retreat note is not shown. Execution only hands off to Siege.強襲.
/// </summary>
public class 強襲Command : SiegeCommand
{
    public 強襲Command(Clan clan, Position target, Siege siege)
    {
        this.Clan = clan;
        Target = target;
        this.Siege = siege;
    }
    public Clan Clan { get; set; }
    public Position Target { get; set; }

    public override bool CanUseButton()
    {
        if(Siege.Getコマンド実行回数("撤退")>0)
        {
            return false;
        }

        if (this.Siege.攻撃側民兵人数 <= 0)
        {
            return false;
        }

        return true;
    }
    public override string GetTooltipString()
    {
        var tooltipString = "損害覚悟で攻撃をかけます。成功すると守備側に損害を与え、ときに落城させることもできます。騎士は強襲には参加しません。";
        if (this.Siege.攻撃側民兵人数 <= 0)
        {
            tooltipString += "\n歩兵がいなければ実行出来ません。";
        }
        else if(Siege.Getコマンド実行回数("撤退")>0)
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
        //勢力側からダメージを受けることは[戦争]で行いCastle内ではコマンド実行時にダメージ学会が終わるようにする

        Siege.強襲();
    }
}
