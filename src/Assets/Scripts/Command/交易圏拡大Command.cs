/*
 * Invests the owning clan's money to extend a city's trade zone into a neighbouring city. The
 * candidate cities are fetched once, in the constructor. Cities already expanded this month are
 * left out both for the button and when a target is chosen. Before費用算出 picks the target,
 * preferring a city already under investment, and the cost and the expansion both use that city's
 * Id.
 */
using System;
using System.Collections.Generic;

public class 交易圏拡大Command : CityCommand
{
    List<City> investingCandidateCities;
    City 拡大対象;

    public 交易圏拡大Command(City target)
    {
        this.Target = target;
        // Target must be assigned first, because the candidate list is read from it.
        this.investingCandidateCities = Target.TradeZoneCandidates();
    }
    public City Target { get; private set; }

    public override string GetTooltipString()
    {
        var tooltipString = "隣接都市へ交易を拡大するための投資をします。拡大するとその都市の市場も収益対象となります。";
        // Only an empty candidate list adds the warning. A list whose cities were all expanded
        // this month still gets the plain text, though the button is disabled.
        if (investingCandidateCities.Count == 0)
        {
            tooltipString += "\n拡大できる都市がありません。";
        }
        return tooltipString;
    }
    public override bool CanUseButton()
    {
        // The button is enabled when at least one candidate has not had this command run against
        // it this month.
        return investingCandidateCities.Reject((city) => Target.Is今月交易圏拡大コマンド実行後(city)).Count > 0;
    }

    public override bool IsTriedToExecute()
    {
        // AI uses this only for specialty rank 3 and above. For example, rank 3 tries it and rank
        // 2 does not.
        return this.Target.GetSpecialty().Rank > 2;
    }

    protected override void Before費用算出()
    {
        var candidateCities = investingCandidateCities.Reject((city) => Target.Is今月交易圏拡大コマンド実行後(city));
        // Continuing an existing investment wins over starting a new one.
        var 投資中の都市 = candidateCities.Find((city) => Target.IsInvesting(city));
        if (投資中の都市 != null)
        {
            拡大対象 = 投資中の都市;
            return;
        }

        var 未投資の都市 = candidateCities.Find((city) => Target.IsNotInvesting(city));
        if (未投資の都市 != null)
        {
            拡大対象 = 未投資の都市;
            return;
        }

        // Reached only when no remaining candidate passes either the investing or the
        // not-investing test. Execute should therefore run only after CanUseButton returned true.
        throw new Exception("ここに来るはずはないのぜ");
    }
    protected override int 費用算出()
    {
        // 拡大対象 is set only by Before費用算出, which Execute always runs first.
        return Target.交易圏拡大費用(拡大対象.Id);
    }
    protected override void ExecuteCommand(int 費用)
    {
        Target.DependentClan().SpendMoney(費用);
        Target.交易圏拡大(拡大対象.Id);
    }

    public override string ToString()
    {
        return Target.DependentClan().Lord().Name + ":" + Target.Name + ":交易圏拡大";
    }
}
