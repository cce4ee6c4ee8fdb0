/// <summary>
/// Develops a new specialty for a city, paid by the owning clan. The player needs an undeveloped
/// specialty and 500 money. AI clans also need the 常備すべき維持費 reserve on top. For AI, rank 2 or lower
/// costs 500 and ranks 3 to 4 cost 2500, each plus the reserve. Rank 5 and above is never tried,
/// and 費用算出 gives 0 for it. Execution spends the cost and passes the same amount to 特産品開発.
/// </summary>
public class 特産品開発Command : CityCommand
{
    public 特産品開発Command(City target)
    {
        this.Target = target;
    }

    public static readonly int 最低費用 = 500;
    public static readonly int 最高費用 = 2500;
    public static readonly int 費用間隔 = 500;

    public City Target { get; private set; }

    public override string GetTooltipString()
    {
        var tooltipString = "この都市の特産品を新たに開発します。特産品価値は市場拡大、交易圏拡大に影響します。";

        // Development in progress is reported before a shortage of money.
        if (Target.Is特産品開発中())
        {
            tooltipString += "\n現在開発中です。";
        }
        else if (Target.DependentClan().IsNotEnoughMoney(最低費用))
        {
            tooltipString += "\n金が最低"+最低費用+"必要です。";
        }
        return tooltipString;
    }
    public override bool CanUseButton()
    {
        if(Target.DependentClan() == Global.Player)
        {
            return Target.Is特産品未開発() && Target.DependentClan().IsEnoughMoney(最低費用);
        }
        else
        {
            return Target.Is特産品未開発() && Target.DependentClan().IsEnoughMoney(最低費用 + Target.DependentClan().常備すべき維持費());
        }
    }
    public override bool IsTriedToExecute()
    {
        // The rank bands here match 費用算出, so the money checked equals the amount later spent plus
        // the reserve. For example, rank 4 checks 2500 plus the reserve.
        if (this.Target.GetSpecialty().Rank <= 2)
        {
            return this.Target.DependentClan().IsEnoughMoney(最低費用 + this.Target.DependentClan().常備すべき維持費());
        }
        else if (this.Target.GetSpecialty().Rank <= 4)
        {
            return this.Target.DependentClan().IsEnoughMoney(最高費用 + this.Target.DependentClan().常備すべき維持費());

        }
        return false;
    }
    protected override int 費用算出()
    {
        if (this.Target.GetSpecialty().Rank <= 2)
        {
            return 最低費用;
        }
        else if (this.Target.GetSpecialty().Rank <= 4)
        {
            return 最高費用;
        }
        return 0;
    }
    protected override void ExecuteCommand(int 費用)
    {
        Target.DependentClan().SpendMoney(費用);
        Target.特産品開発(費用);
    }

    public override string ToString()
    {
        return Target.DependentClan().Lord().Name + ":" + Target.Name + ":特産品開発";
    }
}
