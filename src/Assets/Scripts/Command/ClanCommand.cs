/// <summary>
/// 勢力コマンドの基底
/// </summary>
public abstract class ClanCommand : Command
{
    protected ClanCommand() { }

    /// <summary>
    /// Create resolves these by name, so 技術開発 builds 技術開発Command and not its AI subclass.
    /// </summary>
    public enum Commands
    {
        冶金技術向上, 工作技術向上, 技術開発, 戦争準備
    }
}
