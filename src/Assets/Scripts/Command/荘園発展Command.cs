/// <summary>
/// 荘園内コマンド基底
/// </summary>
public abstract class 荘園発展Command : CastleCommand
{
    /// <summary>
    /// A base with no members of its own that groups manor commands under CastleCommand.
    /// </summary>
    protected 荘園発展Command() { }
}
