/// <summary>
/// Enlarges a city's market, which pays the owning clan. The button needs the market below
/// 市場の大きさ最大値 and money for 市場拡大費用. The tooltip checks the maximum before money, so a full market
/// never shows a cost. Execution subtracts the cost directly from the clan's Money instead of
/// calling SpendMoney, then calls 市場拡大.
/// </summary>
public class 市場拡大Command : CityCommand
{
    public 市場拡大Command(City target)
    {
        this.Target = target;
    }
    public City Target { get; private set; }

    public override string GetTooltipString()
    {
        var tooltipString = "市場の大きさを増加させます。毎月の収入に影響があります。";
        if (Target.市場の大きさ == Target.市場の大きさ最大値)
        {
            tooltipString += "\nこれ以上拡大出来ません。";
        }
        else if(Target.市場拡大費用() > Target.DependentClan().Money)
        {
            tooltipString += "\n金" + Target.市場拡大費用() + "が必要です。";
        }
        return tooltipString;
    }

    public override bool CanUseButton()
    {
        return Target.市場の大きさ < Target.市場の大きさ最大値 && Target.DependentClan().IsEnoughMoney(Target.市場拡大費用());
    }
    protected override int 費用算出()
    {
        return Target.市場拡大費用();
    }

    protected override void ExecuteCommand(int 費用)
    {
        Target.DependentClan().Money -= 費用;
        Target.市場拡大();
    }

    public override string ToString()
    {
        return Target.DependentClan().Lord().Name + ":" + Target.Name + ":市場拡大";
    }
}
