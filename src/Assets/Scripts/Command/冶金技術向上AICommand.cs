/// <summary>
/// AI wrapper around a 冶金技術向上Command for the same clan. It reuses that command's tooltip and text
/// and spends the cost before raising the technology. It adds a rule for choosing it: try only
/// while the clan's 冶金技術 is below the highest 必要冶金技術 that any technology needs, and while
/// EarningsAndExpenses is at least 100 (for example, 99 blocks it).
/// </summary>
public class 冶金技術向上AICommand : Command
{
    冶金技術向上Command 冶金技術向上Command;
    public 冶金技術向上AICommand(冶金技術向上Command command)
    {
        this.冶金技術向上Command = command;
        this.Target = command.Target;
    }

    public Clan Target { get; private set; }

    public override string GetTooltipString()
    {
        return 冶金技術向上Command.GetTooltipString();
    }
    public override bool CanUseButton()
    {
        return this.Target.IsEnoughMoney(Target.冶金技術向上費用());
    }
    public override bool IsTriedToExecute()
    {
        return this.Target.冶金技術 < Technology.GetMax必要冶金技術().必要冶金技術 && !(this.Target.EarningsAndExpenses < 100);
    }
    protected override int 費用算出()
    {
        return Target.冶金技術向上費用();
    }
    protected override void ExecuteCommand(int 費用)
    {
        Target.SpendMoney(費用);
        Target.冶金技術向上();
    }

    public override string ToString()
    {
        return 冶金技術向上Command.ToString();
    }
}
