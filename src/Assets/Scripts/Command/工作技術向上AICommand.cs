/// <summary>
/// AI wrapper around a 工作技術向上Command for the same clan. It reuses that command's tooltip and text,
/// and it spends the cost before raising the technology. The AI tries it only while the clan's 工作技術
/// is below the highest 必要工作技術 any technology needs, and while EarningsAndExpenses is not below
/// 100. For example, a balance of 100 passes and 99 does not.
/// </summary>
public class 工作技術向上AICommand : ClanCommand
{
    工作技術向上Command 工作技術向上Command;
    public 工作技術向上AICommand(工作技術向上Command command)
    {
        this.工作技術向上Command = command;
        this.Target = command.Target;
    }

    public Clan Target { get; private set; }

    public override string GetTooltipString()
    {
        return 工作技術向上Command.GetTooltipString();
    }
    public override bool CanUseButton()
    {
        return this.Target.IsEnoughMoney(Target.工作技術向上費用());
    }
    public override bool IsTriedToExecute()
    {
        return this.Target.工作技術 < Technology.GetMax必要工作技術().必要工作技術 && !(this.Target.EarningsAndExpenses < 100);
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
        return 工作技術向上Command.ToString();
    }
}
