/// <summary>
/// 籠城コマンド基底
/// </summary>
public abstract class SiegeCommand : Command
{
    protected SiegeCommand() { }

    /// <summary>
    /// Each concrete siege command sets this in its constructor. Its per-siege command counts, such
    /// as "撤退", enable or disable the buttons.
    /// </summary>
    public Siege Siege { get; protected set; }

    public enum Commands
    {
        降伏勧告, 攻城兵器生産, 強襲,調略, 撤退
    }
}
