/// <summary>
/// 城下コマンド基底
/// </summary>
public abstract class CityCommand : Command
{
    protected CityCommand() { }

    /// <summary>
    /// Each value must match a class name once "Command" is added, because Command.Create resolves
    /// the type from that text.
    /// </summary>
    public enum Commands
    {
        市場拡大, 交易圏拡大, 特産品開発
    }
}
