/// <summary>
/// Player clan command for development. The button is always enabled, the cost is 0 and execution
/// does nothing. Target has a protected setter so that 技術開発AICommand can assign it after using the
/// parameterless constructor.
/// </summary>
public class 技術開発Command : ClanCommand
{
    public 技術開発Command() { }
    public 技術開発Command(Clan target)
    {
        this.Target = target;
    }

    /// <summary>
    /// 拠点コマンド先
    /// </summary>
    public Clan Target { get; protected set; }
    /// <summary>
    /// 開発を選択された技術
    /// </summary>
    public Technology TargetTechnology { get; protected set; }

    public override string GetTooltipString()
    {
        var tooltipString = "様々な技術を開発します。開発には金と開発期間が必要です。";
        return tooltipString;
    }
    public override bool CanUseButton()
    {
        return true;
    }

    protected override int 費用算出()
    {
        return 0;
    }

    protected override void ExecuteCommand(int 費用)
    {
    }


    public override string ToString()
    {
        return Target.Lord().Name + ":優先技術開発";
    }
}
