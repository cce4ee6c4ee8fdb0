/*
 * AI version of clan technology development. It picks the first technology from
 * highPriorityTechnologyNames that the clan has not developed, in list order. When all of them are
 * done, it falls back to the clan's cheapest undeveloped technology. CanUseButton makes this
 * choice once for an affordability check. Before費用算出 makes it again and stores 開発技術. The cost is
 * that technology's 補正後開発費用 for this clan, which is spent before development starts.
 */
using System.Collections.Generic;
using System.Linq;

public class 技術開発AICommand : 技術開発Command
{
    public 技術開発AICommand(Clan target)
    {
        this.Target = target;
    }
    //一番優先度の高い技術は必ず開発する共通の技術
    public static readonly List<string> highPriorityTechnologyNames = new List<string>()
    {
        "水車","高炉","開放耕地制","三圃式農業"
    };
    //一番優先される技術は「水車」何故なら勢力の基盤を作るから

    public Technology 開発技術 { get; private set; }

    public override bool CanUseButton()
    {
        var technology = 開発技術決定();
        if (technology == null)
        {
            return false;
        }

        // The base always returns true. The clan must afford the corrected cost plus the 常備すべき維持費
        // reserve.
        return base.CanUseButton()
            && this.Target.IsEnoughMoney(Target.常備すべき維持費() + technology.補正後開発費用(this.Target)); 
    }
    Technology 開発技術決定()
    {
        var 優先開発技術 = highPriorityTechnologyNames.ConvertAll<Technology>((string name) =>
        {
            return Technology.FindByName<Technology>(name);
        });

        var 開発対象 = 優先開発技術.Reject((technology) => { return this.Target.Is技術開発済(technology.Kind); });

        return 開発対象.IsEmpty() ? this.Target.Get最安未開発技術() : 開発対象.First();//開発対象が空なら、優先技術が全て開発済なので、開発対象を最安から
    }

    protected override void Before費用算出()
    {
        // Execute runs this before 費用算出, so the cost and the started development refer to the same
        // technology.
        開発技術 = 開発技術決定();
    }

    /// <summary>
    /// AIが開発技術を決定しこれが確定したとき
    /// 開発技術の費用を返す。
    /// </summary>
    /// <returns></returns>
    protected override int 費用算出()
    {
        return 開発技術.補正後開発費用(Target);
    }
    protected override void ExecuteCommand(int 費用)
    {
        Target.SpendMoney(費用);
        TechnologyDevelopment.開発開始(this.Target.Id, 開発技術.Id);
    }
}
