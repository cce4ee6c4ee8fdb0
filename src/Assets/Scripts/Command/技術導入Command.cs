/// <summary>
/// Player castle command that imports a developed technology. The button is always enabled, the
/// cost is 0 and execution does nothing. Target has a protected setter, so 技術導入AICommand can use
/// the parameterless constructor and set it.
/// </summary>
public class 技術導入Command : CastleCommand
{
    public 技術導入Command() { }
    public 技術導入Command(Castle target)
    {
        this.Target = target;
    }

    /// <summary>
    /// 拠点コマンド先
    /// </summary>
    public Castle Target { get; protected set; }

    public override string GetTooltipString()
    {
        return "開発済みの技術をこの荘園に対し導入します。導入には金と導入期間が必要です。";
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
        return Target.DependentClan().Lord().Name + ":" + Target.Name + ":優先技術導入";
    }
}
