/// <summary>
/// 開発済みの攻城兵器を製造する。毎月の自動攻撃効果UP。強襲攻撃が強力になる。
/// </summary>
public class 攻城兵器生産Command : SiegeCommand
{
     /// <summary>
     /// One fixed price, used for the button check, the tooltip and 費用算出.
     /// </summary>
     readonly int necessaryMoney = 50;
    
    public 攻城兵器生産Command(Clan clan, Position target, Siege siege)
    {
        Target = target;
        this.Clan = clan;
        this.Siege = siege;
    }
    public Clan Clan { get; private set; }
    public Position Target { get; private set; }

    public override bool CanUseButton()
    {
        // Only money gates this. It does not check the 撤退 or per-month counts the way the other
        // siege commands do.
        return Clan.Money >= necessaryMoney;
    }

    public override string GetTooltipString()
    {
        return "開発済みの攻城兵器を生産します。毎月の自動攻撃と強襲の効果がUPします。金" + necessaryMoney + "と完成まで1ヶ月必要です。";
    }
    protected override int 費用算出()
    {
        return necessaryMoney;
    }
    protected override void ExecuteCommand(int 費用)
    {
        this.Clan.SpendMoney(費用);

    }
}
