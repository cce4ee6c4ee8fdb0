/// <summary>
/// Demands surrender in a siege and costs nothing. The button is enabled only while this siege's
/// 降伏勧告 and 撤退 counts are both 0. The two tooltip checks are separate ifs, so both notes can appear
/// together. Execution spends the zero cost, then calls Siege.降伏勧告.
/// </summary>
public class 降伏勧告Command : SiegeCommand
{
    public 降伏勧告Command(Clan clan, Position target, Siege siege)
    {
        this.Clan = clan;
        Target = target;
        this.Siege = siege;
    }
    public Clan Clan { get; set; }
    public Position Target { get; set; }

    public override bool CanUseButton()
    {
        return Siege.Getコマンド実行回数("降伏勧告") == 0 && Siege.Getコマンド実行回数("撤退") ==0 ;
    }

    public override string GetTooltipString()
    {
        var tooltipString =  "守備側に降伏を迫ります。費用はかかりません。少なくとも降伏派が過半数以上いなければ成功しません。";
        if (Siege.Getコマンド実行回数("降伏勧告") > 0)
        {
            tooltipString += "\n今月はすでに実行しました。";
        }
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

        Siege.降伏勧告();
    }
}
