/*
 * AI version of castle technology import. It chooses one technology and pays to start importing it
 * into the castle. The choice walks 技術開発AICommand's priority names in order and keeps those that
 * are castle-importable technologies the clan has already developed but this castle has not
 * imported. It takes the first one left, or falls back to the castle's cheapest unimported
 * technology. CanUseButton runs this choice once to check money. Before費用算出 runs it again and
 * stores 導入技術, which the cost and execution both use.
 */
using System.Linq;

public class 技術導入AICommand : 技術導入Command
{
    public 技術導入AICommand(Castle target)
    {
        this.Target = target;
    }
    public CastleImportationTechnology 導入技術 { get; private set; }
    public override bool CanUseButton()
    {
        var technology = 導入技術決定();
        if (technology == null)
        {
            return false;
        }

        // The base always returns true. The clan must afford the import cost on top of the
        // 常備すべき維持費 reserve.
        return base.CanUseButton()
            && this.Target.DependentClan().IsEnoughMoney(Target.DependentClan().常備すべき維持費()+ technology.導入費用);
    }
    CastleImportationTechnology 導入技術決定()
    {
        //導入技術決定処理
        var 優先開発技術 = 技術開発AICommand.highPriorityTechnologyNames.ConvertAll<Technology>((string name) =>
        {
            return Technology.FindByName<Technology>(name);
        }).FindAll(
            (Technology technology) => { return technology is CastleImportationTechnology; }).FindAll(
            (Technology technology) => { return this.Target.DependentClan().Is技術開発済(technology.Kind); });

        var 未導入技術 = 優先開発技術.Reject((technology) => { return this.Target.Is技術導入済(technology.Kind); });

        // The filters above keep only CastleImportationTechnology, so this cast always succeeds.
        // When no priority technology is left, the castle's own cheapest unimported one is used,
        // which may be null.
        return 未導入技術.IsEmpty() ? this.Target.Get最安未導入技術() : 未導入技術.First() as CastleImportationTechnology;
    }
    protected override void Before費用算出()
    {
        // Execute calls this first, so 費用算出 and ExecuteCommand see the same technology.
        導入技術 = 導入技術決定();
    }

    /// <summary>
    /// AIが導入技術を決定しこれが確定したとき
    /// 導入技術の費用を返す。
    /// </summary>
    /// <returns></returns>
    protected override int 費用算出()
    {
        return 導入技術.導入費用;
    }
    protected override void ExecuteCommand(int 費用)
    {
        this.Target.DependentClan().SpendMoney(費用);
        // The money is spent up front, and importing then starts for this castle and technology
        // Id.
        TechnologyImportation.導入開始(this.Target.Id, 導入技術.Id);
    }
}
