/*
 * Trains knights at a castle. The button needs no training already under way and at least 100
 * money. The amount invested comes from the clan's money, and the same amount is spent and passed
 * to 騎士育成開始. The AI trains only if the knights it would then pay for still fit within monthly tax.
 */
using UnityEngine;

public class 騎士育成Command : CastleCommand
{
    public readonly int 最低費用 = 100;
    public readonly int 最高費用 = 1000;

    public 騎士育成Command(Castle target)
    {
        this.Target = target;
    }
    public Castle Target { get; private set; }

    public override string GetTooltipString()
    {
        var tooltipString = "騎士の数を増やします。最低100の金と半年間の時間がかかります。";
        if (this.Target.Is騎士育成中())
        {
            tooltipString += "\n現在育成中です。";
        }
        else if (this.Target.DependentClan().Money < 最低費用)
        {
            tooltipString += "\n金が足りません。";
        }
        return tooltipString;
    }
    public override bool CanUseButton()
    {
        return Target.Is騎士未育成() && Target.DependentClan().IsEnoughMoney(最低費用);
    }

    public override bool IsTriedToExecute()
    {
        // Knights already scheduled clan-wide count against the budget.
        var 騎士増分予定 = Target.DependentClan().騎士増分予定合計数;
        // The cost here uses the same formula as a real run, so the check matches what Execute
        // would invest.
        var 騎士育成数 = Target.騎士育成数算出(費用算出());

        var 騎士の数 = Target.DependentClan().Get非出兵騎士数() + 騎士増分予定 + 騎士育成数;
        var 平時税金支払予定 = (int)(騎士の数 * Knight.平時コスト);

        var 戦時税金支払予定 = (int)(this.Target.DependentClan().Get出兵騎士数() * Knight.戦時コスト);

        // In peacetime the cost covers idle, scheduled and new knights. In wartime it covers
        // deployed knights. Their sum must not exceed monthly tax.
        return 平時税金支払予定 + 戦時税金支払予定 <= Target.DependentClan().MonthTax();
    }
    protected override int 費用算出()
    {
        // Half the money, rounded down to a multiple of 100 by integer division, then clamped to
        // the range 100 to 1000. For example, 1234 gives 617 and then 600, 5000 gives 1000, and
        // 150 gives 0 and then 100.
        var 投資費用 = Target.DependentClan().Money / 2 / 100 * 100;
        if (投資費用 > 最高費用)
        {
            投資費用 = 最高費用;
        }
        if (投資費用 < 最低費用)
        {
            投資費用 = 最低費用;
        }
        return 投資費用;
    }
    protected override void ExecuteCommand(int 費用)
    {
        Target.DependentClan().SpendMoney(費用);
        Target.騎士育成開始(費用);
    }

    public override string ToString()
    {
        return Target.DependentClan().Lord().Name + ":" + Target.Name + ":" + "騎士育成";
    }
}
