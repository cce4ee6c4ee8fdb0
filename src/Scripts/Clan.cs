/*
 * Keeps a static list of Clan records and computes each clan's economy, military strength,
 * technology state and attack choices from other global collections. The list is loaded by
 * InitializeFromLoad or InitializeFromStart. Until one of them runs it is null, and All, Find and
 * similar members would fail. Units, territories, castles, cities and technology records are not
 * stored on the clan. They are found on every read by filtering Unit.All, Position.All,
 * Castle.Castles, City.Cities and TechnologyDevelopment.All by this clan's Id. Clans other than
 * Global.Player pay half upkeep and collect 1.5 times the monthly tax. Clans compare equal by Id.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;
using UnityEngine;

[Serializable]
public class Clan : ActiveRecordBase
{
    /// <summary>
    /// 常備維持費月数 and 常時出兵維持費月数 are the month multipliers compared in 常備すべき維持費.
    /// </summary>
    public static readonly int 常備維持費月数 = 12;
    public static readonly int 常時出兵維持費月数 = 8;
    private static readonly int 人口増加率基準値 = 1;

    /// <summary>
    /// Holds every clan, including deleted ones. It stays null until one of the Initialize methods
    /// assigns it.
    /// </summary>
    private static List<Clan> data;

    public static List<Clan> All {
        get {
            // Leaves out clans whose IsDeleted() is true. AllWithDeleted returns the same list
            // without that filter.
            return data.Reject(clan => clan.IsDeleted());
        }
        private set {
            data = value;
        }
    }

    public static List<Clan> AllWithDeleted {
        get {
            return data;
        }
    }

    public static List<Clan> ShuffledEnemies {
        get {
            // Ordering by fresh Guids gives a new random order on each read. The result holds
            // every non-deleted clan, this clan and the player included.
            return new List<Clan>(All.OrderBy(i => Guid.NewGuid()));
        }
    }

    public int Id { get; set; }

    public int Money { get; set; }

    public int LordPersonId { get; set; }

    public int 冶金技術 { get; set; }

    public int 工作技術 { get; set; }

    public string ClanColorString { get; set; }

    [XmlIgnore]
    public List<Technology> 開発済技術 {
        get {
            return Get開発済技術();
        }
    }

    [XmlIgnore]
    public List<Unit> Units {
        get {
            return Unit.All.FindAll(unit => unit.Army.Clan.Id == this.Id);
        }
    }

    [XmlIgnore]
    public int 人口増加率 {
        get {
            // Integer division by 300, so a 開墾値合計 of 900 gives 1 + 3 = 4. With both technologies
            // developed that becomes 4 + 2 + 4 = 10.
            int result = 人口増加率基準値 + (開墾値合計 / 300);
            if (Is技術開発済(Technology.Kinds.水車)) result += 2;
            if (Is技術開発済(Technology.Kinds.三圃式農業)) result += 4;
            return result;
        }
    }

    [XmlIgnore]
    public int 開墾値合計 {
        get {
            return TerritoryCastles().Sum(castle => castle.農場の広さ);
        }
    }

    [XmlIgnore]
    public int 開墾値平均 {
        get {
            // Throws DivideByZeroException when the clan holds no castles.
            return 開墾値合計 / TerritoryCastles().Count;
        }
    }

    [XmlIgnore]
    public int 出兵分維持費 {
        get {
            int result = Units.Sum(unit => unit.維持費);
            // Uses the overloaded != operator, which compares by Id. Integer halving rounds down,
            // so 7 becomes 3.
            if (this != Global.Player) {
                result /= 2;
            }

            return result;
        }
    }

    [XmlIgnore]
    public int 非出兵分維持費 {
        get {
            int result =  TerritoryCastles().Sum(castle => castle.維持費);
            if (this != Global.Player) {
                result /= 2;
            }

            return result;
        }
    }

    [XmlIgnore]
    public int 全維持費 {
        get {
            return 出兵分維持費 + 非出兵分維持費;
        }
    }

    [XmlIgnore]
    public int 全出兵維持費 {
        get {
            // Multiplies warCost by 攻撃用兵士数 for every territory, cities included, sums the results
            // and truncates the total to int.
            return (int)Territories().Sum(position => position.GetArm().warCost * position.攻撃用兵士数);
        }
    }

    [XmlIgnore]
    public int 騎士増分予定合計数 {
        get {
            return TerritoryCastles().Sum(castle => castle.兵士数増分);
        }
    }

    [XmlIgnore]
    public int Expense {
        get {
            // Gives the same value as 全維持費.
            return 出兵分維持費 + 非出兵分維持費;
        }
    }

    [XmlIgnore]
    public int EarningsAndExpenses {
        get {
            int result = MonthTax() - Expense;
            // The yearly castle tax is added when the next month is September. For example, when
            // CurrentYM is in August, AddMonths(1).Month is 9.
            if (Global.CurrentYM.AddMonths(1).Month == 9) result += YearTax();

            return result;
        }
    }

    [XmlIgnore]
    public int 総兵士数 {
        get {
            return Get総兵士数();
        }
    }

    [XmlIgnore]
    public int 総騎士数 {
        get {
            return Get総騎士数();
        }
    }

    [XmlIgnore]
    public int 総市民兵数 {
        get {
            return Get総民兵数();
        }
    }

    

    // MARK: - Method
    public Clan() {}

    public Clan(int id, int lordPersonId, int money, int 冶金技術, int 工作技術, string clanColor) {
        Id = id;
        LordPersonId = lordPersonId;
        Money = money;
        this.冶金技術 = 冶金技術;
        this.工作技術 = 工作技術;
        ClanColorString = clanColor;
    }

    public static void InitializeFromLoad(StoreDatum datum) {
        // Adopts the stored list as the clan data.
        data = datum.Clans;
    }

    public static void InitializeFromStart(int scenarioNumber) {
        data = InitializeDataSerializer.DeserializeAllDataFromXML<Clan>(scenarioNumber);
    }

    public static void ClearData() {
        // Does nothing before initialization, when data is still null.
        if (data != null) {
            data.Clear();
        }
    }

    public static Clan Find(int id) {
        // Returns null when the id is missing or belongs to a deleted clan.
        return All.Find(clan => clan.Id == id);
    }

    public static Clan FindWithDeleted(int id) {
        return AllWithDeleted.Find(clan => clan.Id == id);
    }

    public static List<Clan> Find(params int[] ids) {
        List<Clan> result = new List<Clan>();
        // A missing id adds a null entry, so the result always has one entry per id, in the same
        // order.
        Array.ForEach(ids, id => result.Add(Find(id)));

        return result;
    }

    public static List<Clan> FindWithDeleted(params int[] ids) {
        List<Clan> result = new List<Clan>();
        Array.ForEach(ids, id => result.Add(FindWithDeleted(id)));

        return result;
    }

    public static Clan FindByLordName(string name) {
        // Searches deleted clans as well. If a clan's Lord() finds no person, reading Name on it
        // throws.
        return data.Find(clan => clan.Lord().Name == name);
    }

    public bool isDownfall() {
        return Territories().Count <= 0;
    }

    public Technology GetUseThrowStones() {
        // Checks トレバシェット, then カタパルト, then バリスタ, and returns the first one developed. When none is
        // developed it returns a NullTechnology instead of null.
        if (Is技術開発済(Technology.Kinds.トレバシェット)) {
            return Technology.FindByName<Technology>("トレバシェット");
        }
        else if (Is技術開発済(Technology.Kinds.カタパルト)) {
            return Technology.FindByName<Technology>("カタパルト");
        }
        else if (Is技術開発済(Technology.Kinds.バリスタ)) {
            return Technology.FindByName<Technology>("バリスタ");
        }
        else {
            return new NullTechnology();
        }
    }

    public int 指定拠点出兵維持費(params int[] positionIds) {
        var territoryPositionIds = Territories().ConvertAll(position => position.Id);

        var positionIdsOfArgs = new List<int>(positionIds);
        // Every id must belong to this clan's territories, or ArgumentException is thrown. The
        // FindAll after this check therefore keeps every id, and a repeated id is counted twice.
        if (!positionIdsOfArgs.TrueForAll(positionId => territoryPositionIds.Contains(positionId))) {
            throw (new ArgumentException("クランに含まれないposiitonIdがあります。\nterritories : " + territoryPositionIds.Join(",") + "\npositionIds : " + positionIdsOfArgs.Join(",")));
        }

        return (int)positionIdsOfArgs
                        .FindAll(positionId => territoryPositionIds.Contains(positionId))
                        .ConvertAll(positionId => Position.Find<Position>(positionId))
                        .Sum(position => position.GetArm().warCost * position.攻撃用兵士数);
    }

    public int 指定拠点非出兵維持費(params int[] positionIds) {
        var territoryPositionIds = Territories().ConvertAll(position => position.Id);

        var positionIdsOfArgs = new List<int>(positionIds);
        if (!positionIdsOfArgs.TrueForAll(positionId => territoryPositionIds.Contains(positionId))) {
            throw (new ArgumentException("クランに含まれないposiitonIdがあります。\nterritories : " + territoryPositionIds.Join(",") + "\npositionIds : " + positionIdsOfArgs.Join(",")));
        }

        return (int)positionIdsOfArgs.FindAll(positionId => territoryPositionIds.Contains(positionId))
                                     .ConvertAll(positionId => Position.Find<Position>(positionId))
                                     .FindAll(position => position is Castle) // Cityではなくなる
                                     .Sum(position => position.GetArm().ordinaryCost * position.攻撃用兵士数);
    }

    public int 常備すべき維持費() {
        // Returns the larger of the two products. With 全維持費 100 and 全出兵維持費 200, 1200 is compared
        // with 1600 and 1600 is returned.
        return (全維持費 * 常備維持費月数 >= 全出兵維持費 * 常時出兵維持費月数)? 全維持費 * 常備維持費月数 : 全出兵維持費 * 常時出兵維持費月数;
    }


    // MARK: - Technology
    public bool IsEnough冶金技術(Technology.Kinds kind) {
        // The technology is found by the enum member's name, so the enum names must match
        // Technology names.
        var technology = Technology.FindByName<Technology>(kind.ToString());
        return this.冶金技術 >= technology.必要冶金技術;
    }

    public bool IsEnough工作技術(Technology.Kinds kind) {
        var technology = Technology.FindByName<Technology>(kind.ToString());
        return this.工作技術 >= technology.必要工作技術;
    }


    public Color GetClanColor() {
        var type = typeof(Color);
        var props = new List<PropertyInfo>(type.GetProperties(BindingFlags.Static | BindingFlags.Public));
        // Looks up a public static property of UnityEngine.Color by name, such as "red". A name
        // with no matching property falls back to Color.black.
        if (!props.ConvertAll(propertyInfo => propertyInfo.Name).Contains(ClanColorString)) return Color.black;

        var info = props.Find(pi => pi.Name == ClanColorString);
        var method = info.GetGetMethod();
        // The getter is static, so the target passed to Invoke is not used.
        return (Color)method.Invoke(type, null);
    }

    public Person Lord() {
        return Person.All.Find(person => person.Id == LordPersonId);
    }

    public List<Position> Territories() {
        return Position.All.FindAll(position => position.DependentClanId == this.Id);
    }

    public List<Castle> TerritoryCastles() {
        return Castle.Castles.FindAll(castle => castle.DependentClanId == this.Id);
    }

    public List<City> TerritoryCities() {
        return City.Cities.FindAll(city => city.DependentClanId == this.Id);
    }

    public int Get総騎士数() {
        return Get出兵騎士数() + Get非出兵騎士数();
    }

    public int Get出兵騎士数() {
        // Counts only soldiers in marching units whose Arm is a Knight. Castle garrisons are
        // counted in Get非出兵騎士数.
        return Units.FindAll(unit => unit.Arm is Knight).Sum(unit => unit.兵士数);
    }

    public int Get非出兵騎士数() {
        return TerritoryCastles().Sum(castle => castle.攻撃用兵士数);
    }

    public int Get総民兵数() {
        return Get非出兵民兵数() + Get出兵民兵数();
    }

    public int Get出兵民兵数() {
        return Units.FindAll(unit => unit.Arm is Militiaman).Sum(unit => unit.兵士数);
    }

    public int Get非出兵民兵数() {
        // Cities that are marching are skipped, because their soldiers are already counted through
        // Units in Get出兵民兵数.
        return TerritoryCities().Reject(city => city.Is出兵中()).Sum(city => city.攻撃用兵士数);
    }

    public int Get総兵士数() {
        return Get総騎士数() + Get総民兵数();
    }

    public int Get総出兵兵士数() {
        return Get出兵騎士数() + Get出兵民兵数();
    }

    public int Get総非出兵兵士数() {
        return Get非出兵騎士数() + Get非出兵民兵数();
    }

    public bool IsTerritory(Position target) {
        return Territories().Contains(target);
    }

    public bool IsEnoughMoney(int amount) {
        return Money >= amount;
    }

    public bool IsNotEnoughMoney(int amount) {
        return !IsEnoughMoney(amount);
    }

    public bool IsAimed() {
        return Territories().TrueForAny(position => position.IsAimed());
    }

    public List<Position> AimedPositions() {
        return Territories().FindAll(position => position.IsAimed());
    }

    public void SpendMoney(int amount) {
        Money -= amount;
    }

    public List<Technology> Get未開発技術(bool CanDevelop = true) {
        List<Technology> targets;
        if (CanDevelop) targets = Technology.All.FindAll(tech => tech.CanDevelop(this));
        else targets = Technology.All;

        return targets.Inject(new List<Technology>(), (List<Technology> result, Technology technology) => {
            var record = TechnologyDevelopment.FindByClanIdAndTechnologyId(Id, technology.Id);
            // A technology counts as undeveloped only when this clan has no development record for
            // it at all. A technology still in development is therefore excluded.
            if (record == null) result.Add(technology);
            return result;
        });
    }

    public Technology Get最安未開発技術() {
        var techs = Get未開発技術();
        // Returns null when no technology can be developed.
        if (techs.IsEmpty()) return null;

        // Picks the cheapest technology by 補正後開発費用 as priced for this clan.
        return techs.OrderBy(technology => technology.補正後開発費用(this)).First();
    }

    public List<Technology> Get開発中技術() {
        return this.Get技術開発レコード(develop => develop.ClanId == Id && develop.Is開発中());
    }

    public List<Technology> Get開発済技術() {
        return this.Get技術開発レコード(develop => develop.ClanId == Id && develop.Is開発済());
    }

    public List<Technology> Get開発済攻囲技術() {
        // Keeps only developed technologies whose type is NoImportationTechnology.
        return this.Get技術開発レコード(develop => develop.ClanId == Id && develop.Is開発済() && (develop.GetTechnology() is NoImportationTechnology));
    }

    private List<Technology> Get技術開発レコード(Predicate<TechnologyDevelopment> condition) {
        var developments = TechnologyDevelopment.All.FindAll(condition);
        return developments.ConvertAll(develop => develop.GetTechnology());
    }

    public bool Is技術未開発(Technology.Kinds kind) {
        var technology = Technology.FindByName<Technology>(kind.ToString());
        var record = TechnologyDevelopment.FindByClanIdAndTechnologyId(Id, technology.Id);

        return (record == null);
    }

    public bool Is技術開発中(Technology.Kinds kind) {
        var technology = Technology.FindByName<Technology>(kind.ToString());
        var record = TechnologyDevelopment.FindByClanIdAndTechnologyId(Id, technology.Id);
        if (record == null) return false;

        return record.Is開発中();
    }

    public bool Is技術開発完了(Technology.Kinds kind) {
        // This check comes first, so a technology that already counts as developed never reports
        // completion.
        if (!this.Is技術開発中(kind)) return false;

        var technology = Technology.FindByName<Technology>(kind.ToString());
        var record = TechnologyDevelopment.FindByClanIdAndTechnologyId(Id, technology.Id);

        if (record == null) return false;
        // True only in the exact month where the start month plus 開発期間 equals CurrentYM.
        return (record.開発開始年月.AddMonths(technology.開発期間) == Global.CurrentYM);
    }

    public bool Is技術開発済(Technology.Kinds kind) {
        return Get開発済技術().Exists(tech => tech.Name == kind.ToString());
    }

    public void 技術開発開始(Technology technology) {
        // The cost is deducted before the development record is created. No balance check is made
        // here, so Money can drop below zero.
        Money -= technology.補正後開発費用(this);
        TechnologyDevelopment.開発開始(Id, technology.Id);
    }

    public void 技術開発完了(Technology technology) {
        TechnologyDevelopment.開発完了(Id, technology.Id);
    }

    public int 残開発期間(Technology.Kinds kind) {
        var technology = Technology.FindByName<Technology>(kind.ToString());
        var record = TechnologyDevelopment.FindByClanIdAndTechnologyId(Id, technology.Id);

        // Throws NullReferenceException if the technology has no record for this clan. The result
        // is the difference, in year-month terms, between the end month and the current month.
        var 開発終了年月 = record.開発開始年月.AddMonths(technology.開発期間);

        return 開発終了年月 - Global.CurrentYM;
    }


    // MARK: - 技術向上
    public int 冶金技術向上費用() {
        // Cost grows with log2 of the current skill. A value of 64 gives 6 × 30 = 180.
        return (int)(Mathf.Log(this.冶金技術, 2) * 30);
    }

    public int 冶金技術向上() {
        // Range with int arguments excludes its upper bound, so each call adds 6 or 7.
        int result = 5 + UnityEngine.Random.Range(1, 3);
        this.冶金技術 += result;
        return result;
    }

    public int 工作技術向上費用() {
        return (int)(Mathf.Log(this.工作技術, 2) * 30);
    }

    public int 工作技術向上() {
        int result = 5 + UnityEngine.Random.Range(1, 3);
        this.工作技術 += result;
        return result;
    }


    public int MonthTax() {
        double result = Territories().Sum(position => position.GetMonthTax());
        if (this != Global.Player) {
            // The 1.5 multiplier is applied before truncation, so a total of 15 becomes 22.
            result *= 1.5;
        }

        return (int)result;
    }

    public int YearTax() {
        return (int)TerritoryCastles().Sum(castle => castle.GetYearTax());
    }

    public List<Position> NeighboringPositions() {
        // Keeps positions this clan does not own that lie next to at least one of its territories.
        // Territories() is recomputed for every candidate position.
        return Position.All.FindAll(position => !IsTerritory(position) && Territories().TrueForAny(myPosition => myPosition.IsNeighboring(position)));
    }

    public List<Position> SendableArmyPositions() {
        // Allows neighbours that nobody targets, and neighbours already targeted by this clan. The
        // clan's own targeted territories are then appended.
        var result = NeighboringPositions().FindAll(position => !position.IsAimed() || (position.IsAimed() && position.AimedClans().Contains(this)));
        result.AddRange(Territories().FindAll(position => position.IsAimed()));

        return result;
    }

    public Position DecideAttackingTarget() {
        if (IsAimed()) {
            // When any territory is targeted, the targeted territory with the fewest attacking
            // units is chosen before any attack target is considered.
            return AimedPositions().OrderBy(position => position.AimedUnitsAllCount()).First();
        }

        // Only neighbours whose owner has fewer total soldiers than this clan qualify. Among them
        // the one with the fewest 攻撃用兵士数 is chosen. Returns null when none qualify.
        var targets = NeighboringPositions().FindAll(position => position.DependentClan().Get総兵士数() < Get総兵士数());
        if (targets.IsEmpty()) return null;

        return targets.OrderBy(position => position.攻撃用兵士数).First();
    }

    public List<Position> GetPositionsForNecessaryCount(Position destination, int necessaryCount) {
        // Positions are sorted by soldier count, smallest first, and added until the running total
        // reaches necessaryCount. With counts 10, 20 and 50 and a need of 25, it takes 10 and 20
        // (total 30) and stops. An empty list means the total cannot be reached.
        var clanPositions = new List<Position>(this.出兵可能拠点(destination).OrderBy(position  => position.攻撃用兵士数));
        if (clanPositions.IsEmpty()) return new List<Position>();
        if (necessaryCount > clanPositions.Sum(position => position.攻撃用兵士数)) return new List<Position>();

        var soldierCount = 0;
        var positions = new List<Position>();
        foreach (var position in clanPositions) {
            if (soldierCount >= necessaryCount) break;

            soldierCount += position.攻撃用兵士数;
            positions.Add(position);
        }

        return positions;
    }

    public List<Position> 出兵可能拠点(Position destination) {
        // Excludes territories that already have a unit out.
        var alreadyStartedPositionIds = Units.ConvertAll(unit => unit.PositionId);
        var under1000CityIds = TerritoryCities().FindAll(city => city.人口 < 1000).ConvertAll(city => city.Id);

        // Route search state must be reset and searched from destination for this clan before
        // CreateShortestRoot is called on each territory.
        Position.SearchRootInitialization(destination);
        Position.SearchRootWithDetour(destination, this);
        var unconnectedPositionIds = Territories().FindAll(position => {
            var root = Position.CreateShortestRoot(position);
            var distance = Position.GetDistance(root);

            // A territory with a route distance of zero or less is treated as having no route to
            // destination.
            return (distance <= 0);
        }).ConvertAll(position => position.Id);

        // When this clan is under attack, destination may be its own territory, so it is kept even
        // without a route.
        if(IsAimed()) unconnectedPositionIds.Remove(destination.Id);

        // Castles with no 攻撃用兵士数 cannot send knights.
        var knightZeroCastleIds = TerritoryCastles().FindAll(castle => castle.攻撃用兵士数 == 0).ConvertAll(castle => castle.Id);

        return Territories().Reject(position => alreadyStartedPositionIds.Contains(position.Id))
                            .Reject(position => under1000CityIds.Contains(position.Id))
                            .Reject(position => knightZeroCastleIds.Contains(position.Id))
                            .Reject(position => unconnectedPositionIds.Contains(position.Id));
    }


    public static bool operator ==(Clan object1, Clan object2) {
        // ReferenceEquals returns true when both are null. The casts to object stop this operator
        // from calling itself.
        if (ReferenceEquals(object1, object2)) {
            return true;
        }

        if ((object)object1 == null || (object)object2 == null) {
            return false;
        }

        return (object1.Id == object2.Id);
    }

    public static bool operator !=(Clan object1, Clan object2) {
        if (ReferenceEquals(object1, object2)) {
            return false;
        }

        if ((object)object1 == null || (object)object2 == null) {
            return true;
        }

        // Two different instances with the same Id count as the same clan.
        return !(object1.Id == object2.Id);
    }
}
