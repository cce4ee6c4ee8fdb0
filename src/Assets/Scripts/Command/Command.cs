/*
 * Base class for every game command. The UI reads GetTooltipString and CanUseButton to show a
 * button, and AI code asks IsTriedToExecute whether to pick the command. Execute always runs three
 * steps in a fixed order: the Before費用算出 hook, then 費用算出, then ExecuteCommand with that cost.
 * Because of this order, a subclass can choose its target in the hook before the cost is read.
 * Create builds a concrete command by reflection from an enum value's name.
 */
using System;

// コマンドは拠点、勢力、都市の形態とし、
// 拠点の固有パラメータを元にしたコマンドであっても勢力内コマンドとして処理する。
// これはゲームの柔軟性を担保する。
public abstract class Command
{
    /// <summary>
    /// コマンドパネルに表示するツールチップ
    /// </summary>
    /// <returns></returns>
    public abstract String GetTooltipString();

    /// <summary>
    /// ボタンが押せるかどうか
    /// </summary>
    /// <returns>true:できる/false:できない</returns>
    public abstract Boolean CanUseButton();

    /// <summary>
    /// 必要費用を算出する
    /// </summary>
    /// <returns>費用</returns>
    protected abstract int 費用算出();

    /// <summary>
    /// コマンド実行
    /// </summary>
    protected abstract void ExecuteCommand(int 費用);

    protected Command() { }
    public static Command Create<T>(T command, params object[] parameters)
    {
        // The enum value's text plus "Command" gives the class name. For example,
        // CityCommand.Commands.市場拡大 gives "市場拡大Command".
        var 生成クラス名 = command.ToString() + "Command";

        // Type.GetType gets only the bare name, so the class must sit in the global namespace
        // where the lookup can find it. An unknown name gives null, and CreateInstance then
        // throws. The parameters must fit one of the class's constructors, e.g. one City for a
        // city command.
        return (Command)Activator.CreateInstance(Type.GetType(生成クラス名), parameters);
    }

    /// <summary>
    /// AIコマンドでのみ使う。AI勢力から見てこのコマンドを選択するかどうかの判定
    /// </summary>
    /// <returns></returns>
    public virtual bool IsTriedToExecute()
    {
        return true;
    }

    public void Execute()
    {
        // This runs before 費用算出, so fields that subclasses set here (a target city or technology)
        // are ready when the cost is computed.
        Before費用算出();
        var 費用 = 費用算出();
        ExecuteCommand(費用);
    }
    protected virtual void Before費用算出()
    {

    }
}
