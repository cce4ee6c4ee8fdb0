/// <summary>
/// Clears farmland at a castle. The button needs 農場の広さ below its maximum and money for 開墾費用. The
/// tooltip only warns about money, not about a full farm. Execution subtracts the cost directly
/// from the clan's Money and then calls 開墾.
/// </summary>
public class 開墾Command : CastleCommand
{
    public 開墾Command(Castle target)
    {
        this.Target = target;
    }
    public Castle Target { get; private set; }

    public override string GetTooltipString()
    {
        var tooltipString = "9月の収入が増加します。";
        if (Target.開墾費用() > Target.DependentClan().Money)
        {
            tooltipString += "\n金" + Target.開墾費用() + "が必要です。";
        }
        return tooltipString;
    }
    public override bool CanUseButton()
    {
        return this.Target.農場の広さ < this.Target.農場の広さ最大値 && Target.DependentClan().IsEnoughMoney(Target.開墾費用());
    }
    protected override int 費用算出()
    {
        return Target.開墾費用();
    }
    protected override void ExecuteCommand(int 費用)
    {
        Target.DependentClan().Money -= 費用;
        Target.開墾();
    }

    public override string ToString()
    {
        return Target.DependentClan().Lord().Name + ":" + Target.Name + ":開墾SE";
    }
}
