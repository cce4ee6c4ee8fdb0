/// <summary>
/// Player command that raises the clan's 工作技術. The button is enabled once the clan can afford
/// 工作技術向上費用, and otherwise the tooltip adds the required amount. Execution spends the cost from
/// 費用算出 and then calls 工作技術向上. The base IsTriedToExecute returns true.
/// </summary>
public class 工作技術向上Command : ClanCommand
{
    public 工作技術向上Command(Clan target)
    {
        this.Target = target;
    }

    public Clan Target { get; private set; }

    public override string GetTooltipString()
    {
        var tooltipString = "技術開発に必要です。";
        if (Target.IsNotEnoughMoney(Target.工作技術向上費用()))
        {
            tooltipString += "\n金" + Target.工作技術向上費用() + "が必要です。";
        }
        return tooltipString;
    }
    public override bool CanUseButton()
    {
        return this.Target.IsEnoughMoney(Target.工作技術向上費用());
    }
    protected override int 費用算出()
    {
        return Target.工作技術向上費用();
    }

    protected override void ExecuteCommand(int 費用)
    {
        Target.SpendMoney(費用);
        Target.工作技術向上();
    }

    public override string ToString()
    {
        return Target.Lord().Name + ":工作技術向上";
    }
}
