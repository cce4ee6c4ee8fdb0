/*
 * Models a Position whose farm size, population and soldier count drive its taxes and knight
 * training, built either through Builder or through the parameterless constructor. Technology
 * state is not held on the castle: every Is技術… query looks up TechnologyImportation records by
 * this castle's Id, and Is技術導入済 in turn changes the farm maximum, the taxes and the 開墾 yield.
 * Knight training runs in two steps. 騎士育成開始 stores 兵士数増分 and the start month, Is騎士育成完了 turns true
 * exactly six months later, and 騎士育成完了 then moves the soldiers into 攻撃用兵士数 and clears the training
 * state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class Castle : Position {
  public class Builder {
    public int Id { get; set; }
    public string Name { get; set; }

    public int 農場の広さ { get; set; }
    public int 人口 { get; set; }
    public int 兵士数 { get; set; }

    public int DependentClanId { get; set; }
    public int 城壁規模 { get; set; }
    public int 農場の広さ最大値 { get; set; }

    /// <summary>
    /// Passes the collected values positionally; 兵士数 ends up in 攻撃用兵士数.
    /// </summary>
    public Castle Build() {
      return new Castle(Id, Name, 農場の広さ, 農場の広さ最大値, 人口, 兵士数, DependentClanId, 城壁規模);
    }

    public Builder SetId(int id) {
      Id = id;
      return this;
    }

    public Builder Set農場の広さ(int 農場の広さ) {
      this.農場の広さ = 農場の広さ;
      return this;
    }

    public Builder SetName(string name) {
      Name = name;
      return this;
    }

    public Builder Set人口(int 人口) {
      this.人口 = 人口;
      return this;
    }

    public Builder Set兵士数(int 兵士数) {
      this.兵士数 = 兵士数;
      return this;
    }

    public Builder SetDependentClanId(int clanId) {
      DependentClanId = clanId;
      return this;
    }

    public Builder Set城壁規模(int 城壁規模) {
      this.城壁規模 = 城壁規模;
      return this;
    }

    public Builder Set農場の広さ最大値(int 農場の広さ最大値) {
      this.農場の広さ最大値 = 農場の広さ最大値;
      return this;
    }
  }

  public Castle() {
  }

  public Castle(int id,
                string name,
                int 農場の広さ,
                int 農場の広さ最大値,
                int 人口,
                int 兵士数,
                int dependentClanId,
                int 城壁規模) {
    Id = id;
    Name = name;
    // The maximum is set before 農場の広さ because the 農場の広さ setter clamps against it; in the other
    // order the area would be compared with a maximum of 0.
    this.農場の広さ最大値 = 農場の広さ最大値;
    this.農場の広さ = 農場の広さ;
    this.人口 = 人口;
    this.攻撃用兵士数 = 兵士数;
    this.DependentClanId = dependentClanId;
    this.城壁規模 = 城壁規模;
  }

  public static List<Castle> Castles {
    get {
      // Builds a new filtered list on each access, so adding to or removing from the result does
      // not affect Position.All.
      return new List<Castle>(Position.All.Where(position => position is Castle).Cast<Castle>());
    }
  }

  /// <summary>
  /// Holds the base maximum without the 重量有輪鋤 bonus, so the bonus appears or disappears with the
  /// technology state and is never stored.
  /// </summary>
  int _農場の広さ最大値;

  public int 農場の広さ最大値 {
    get {
      if (Is技術導入済(Technology.Kinds.重量有輪鋤)) {
        return _農場の広さ最大値 + 100;
      } else {
        return _農場の広さ最大値;
      }
    }
    set {
      if (Is技術導入済(Technology.Kinds.重量有輪鋤)) {
        // 重量有輪鋤の技術を持っている場合は補正を戻した値を保存する
        _農場の広さ最大値 = value - 100;
      } else {
        _農場の広さ最大値 = value;
      }
    }
  }

  int _農場の広さ;

  public int 農場の広さ {
    get {
      return _農場の広さ;
    }
    set {
      _農場の広さ = value;
      // The clamp uses the bonus-inclusive maximum: with a base of 400 and 重量有輪鋤 imported, an area
      // of 520 is stored as 500.
      if (_農場の広さ > 農場の広さ最大値) {
        _農場の広さ = 農場の広さ最大値;
      }
    }
  }

  public override int 人口 {
    get; set;
  }

  [XmlIgnore]
  public override int 包囲必要人数 {
    get {
      // The castle's own attack soldiers raise the number needed to besiege it.
      return base.包囲必要人数 + 攻撃用兵士数;
    }
  }

  public override int 攻撃用兵士数 { get; set; }


  [XmlIgnore]
  public override int 守備用民兵数 {
    get {
      // Rounds up and never goes below 100; for example, 人口 2000 with a 徴兵割合 of 0.03 gives 60,
      // which is raised to 100.
      int 兵士数 = (int)Math.Ceiling(人口 * 徴兵割合);
      if (兵士数 < 100) {
        兵士数 = 100;
      }
      return 兵士数;
    }
  }

  public YM 騎士育成開始年月 { get; set; }

  private readonly double 騎士育成数係数 = 0.35;

  public int 兵士数増分 { get; set; }

  [XmlIgnore]
  public override string GameObjectName {
    get {
      return "Castle_" + Name;
    }
  }

  [XmlIgnore]
  public int 維持費 {
    get {
      return (int)(this.攻撃用兵士数 * Knight.平時コスト);
    }
  }

  public override double GetMonthTax() {
    double monthTax = 0;
    if (Is技術導入済(Technology.Kinds.水車)) {
      // 人口 / 80 is integer division, so 人口 1000 adds 12 and anything under 80 adds 0; without 水車
      // the tax is 0.
      monthTax += 人口 / 80;
    }

    return monthTax;
  }


  [XmlIgnore]
  public override string KindName {
    get {
      return "荘園";
    }
  }

  public override Arm GetArm() {
    return new Knight();
  }

  public double GetYearTax() {
    // 人口 / 1000 is integer division, so a population below 1000 yields no wheat. With 農場の広さ 50 and
    // 人口 2500, 小麦 is 100, and each of the two technologies adds another 100, for up to 300.
    var 小麦 = 農場の広さ * (人口 / 1000);
    double yearTax = 小麦;
    if (Is技術導入済(Technology.Kinds.開放耕地制)) {
      yearTax += 小麦;
    }
    if (Is技術導入済(Technology.Kinds.三圃式農業)) {
      yearTax += 小麦;
    }
    return yearTax;
  }

  public bool CanUse(CastleCommand.Commands command) {
    return Command.Create(command, this).CanUseButton();
  }


  public string GetTooltipString(CastleCommand.Commands command) {
    return Command.Create(command, this).GetTooltipString();
  }

  public List<CastleImportationTechnology> Get開発済み未導入技術() {
    // Considers only technologies the owning clan has developed that are castle-importable.
    List<Technology> 開発済み技術 = DependentClan().Get開発済技術().FindAll(technology => technology is CastleImportationTechnology);
    if (開発済み技術.IsEmpty()) {
      return new List<CastleImportationTechnology>();
    }
    return 開発済み技術.Inject(new List<CastleImportationTechnology>(), (result, technology) => {
      // Any importation record, whether in progress or finished, excludes the technology, so only
      // technologies never started here are returned.
      TechnologyImportation importation = TechnologyImportation.FindByCastleIdAndTechnologyId(Id, technology.Id);
      if (importation == null) {
        result.Add(technology as CastleImportationTechnology);
      }
      return result;
    });
  }

  public CastleImportationTechnology Get最安未導入技術() {
    List<CastleImportationTechnology> technologies = Get開発済み未導入技術();
    if (technologies.IsEmpty()) {
      return null;
    }
    // Returns null when nothing is available; on equal costs OrderBy keeps the original order, so
    // the first listed wins.
    return technologies.OrderBy(technology => technology.導入費用).First();
  }

  //導入中の技術一覧を返す
  public List<Technology> Get導入中技術() {
    List<TechnologyImportation> importations = TechnologyImportation.All.FindAll(imp => imp.CastleId == Id && imp.Is導入中());
    return importations.ConvertAll(imp => imp.GetTechnology());
  }

  //導入済の技術一覧を返す
  public List<Technology> Get導入済技術() {
    List<TechnologyImportation> importations = TechnologyImportation.All.FindAll(imp => imp.CastleId == Id && imp.Is導入済());
    return importations.ConvertAll(imp => imp.GetTechnology());
  }


  // 技術未導入かどうかを返す
  public bool Is技術未導入(Technology.Kinds kind) {
    Technology technology = Technology.FindByName<Technology>(kind.ToString());
    TechnologyImportation importation = TechnologyImportation.FindByCastleIdAndTechnologyId(Id, technology.Id);
    return importation == null;
  }


  // 技術導入中かどうかを返す
  public bool Is技術導入中(Technology.Kinds kind) {
    Technology technology = Technology.FindByName<Technology>(kind.ToString());
    TechnologyImportation importation = TechnologyImportation.FindByCastleIdAndTechnologyId(Id, technology.Id);
    if (importation == null) {
      return false;
    }
    return importation.Is導入中();
  }


  // 指定の技術開発が終わっているかどうかを返す
  public bool Is技術導入完了(Technology.Kinds kind) {
    // A finished import is no longer 導入中, so completion is reported only while the import is still
    // in progress.
    if (!Is技術導入中(kind)) {
      return false;
    }

    CastleImportationTechnology technology = Technology.FindByName<CastleImportationTechnology>(kind.ToString());
    TechnologyImportation importation = TechnologyImportation.FindByCastleIdAndTechnologyId(Id, technology.Id);
    if (importation == null) {
      return false;
    }

    // True only in the exact month that the start month plus 導入期間 equals the current month; in
    // later months this returns false.
    return importation.導入開始年月.AddMonths(technology.導入期間) == Global.CurrentYM;
  }

  // 技術導入済みかどうかを返す
  public bool Is技術導入済(Technology.Kinds kind) {
    Technology technology = Technology.FindByName<Technology>(kind.ToString());
    // Returns false when no technology matches the kind name, instead of querying importations.
    if (technology == null) {
      return false;
    }
    TechnologyImportation importation = TechnologyImportation.FindByCastleIdAndTechnologyId(Id, technology.Id);
    if (importation == null) {
      return false;
    }
    return importation.Is導入済();
  }

  public void 技術導入開始(CastleImportationTechnology technology, Clan clan) {
    // Charges whichever clan is passed in and does not check its balance here; callers must ensure
    // it can pay.
    clan.Money -= technology.導入費用;
    TechnologyImportation.導入開始(Id, technology.Id);
  }


  // 返すのは、完了するためのターン数
  public int 残導入期間(Technology.Kinds kind) {
    CastleImportationTechnology technology = Technology.FindByName<CastleImportationTechnology>(kind.ToString());
    TechnologyImportation importation = TechnologyImportation.FindByCastleIdAndTechnologyId(Id, technology.Id);
    return importation.導入開始年月.AddMonths(technology.導入期間) - Global.CurrentYM;
  }


  public void 技術導入完了(Technology technology) {
    TechnologyImportation.導入完了(Id, technology.Id);
  }

  public int 開墾費用() {
    // The cost grows with the base-2 logarithm of the area, truncated: an area of 64 costs 180.
    return (int)(Mathf.Log(農場の広さ, 2) * 30);
  }

  public int 開墾() {
    // UnityEngine.Random.Range with int arguments excludes the upper bound, so the base gain is 6
    // or 7, and the bonus below adds 8 to 14.
    int 開墾された部分 = 5 + UnityEngine.Random.Range(1, 3);

    // 重量有輪鋤の技術を持っていたらボーナス（かなり回復に向かう）
    if (Is技術導入済(Technology.Kinds.重量有輪鋤)) {
      開墾された部分 += UnityEngine.Random.Range(8, 15);
    }


    int 開墾前 = 農場の広さ;
    農場の広さ += 開墾された部分;
    // Recomputes the gain after the setter's clamp, so the caller gets the real change: at area
    // 495 with a maximum of 500, a roll of 7 returns 5.
    開墾された部分 = 農場の広さ - 開墾前;

    return 開墾された部分;
  }


  public int 騎士育成費用() {
    int 費用 = 0;
    // Draws random costs from 100 to 999 until one fits the clan's money; returns 0 if the loop
    // never runs.
    while (DependentClan().IsEnoughMoney(100)) {
      費用 = UnityEngine.Random.Range(100, 1000);
      if (費用 <= DependentClan().Money) {
        break;
      }
    }
    return 費用;
  }


  public void 騎士育成開始(int 費用) {
    兵士数増分 = 騎士育成数算出(費用);
    騎士育成開始年月 = Global.CurrentYM;
  }

  public int 騎士育成数算出(int 費用) {
    // Scales with both population and cost: 人口 1000 and 費用 1000 give 10 × 3.5 × 1.5 = 52.5,
    // truncated to 52.
    return (int)((人口 / 100f) * ((float)騎士育成数係数 * 費用 / (100f)) * 1.5f);
  }

  public bool Is騎士未育成() {
    return 騎士育成開始年月 == null;
  }

  public bool Is騎士育成中() {
    if (騎士育成開始年月 == null) {
      return false;
    }
    int 育成月数 = 6;
    // During the completion month itself this is false and Is騎士育成完了 is true, so the two states do
    // not overlap.
    return 騎士育成開始年月.AddMonths(育成月数) > Global.CurrentYM;
  }

  public bool Is騎士育成完了() {
    if (騎士育成開始年月 == null) {
      return false;
    }

    return 騎士育成開始年月.AddMonths(6) == Global.CurrentYM;
  }

  /// <summary>
  /// Resets 騎士育成開始年月 to null so Is騎士未育成 is true again and a new training can start.
  /// </summary>
  public int 騎士育成完了() {
    int 育成終了した兵士数 = 兵士数増分;
    攻撃用兵士数 += 育成終了した兵士数;
    兵士数増分 = 0;
    騎士育成開始年月 = null;

    return 育成終了した兵士数;
  }

  /// <summary>
  /// A castle taken over by another clan loses its pending knights and all of its technology
  /// importation records.
  /// </summary>
  public override void ResetOnChangedClan() {
    騎士育成開始年月 = null;
    兵士数増分 = 0;
    TechnologyImportation.ResetTechnologyImportation(this.Id);
  }
}
