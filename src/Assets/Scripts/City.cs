/*
 * Models a Position whose market, specialty and trade zones with neighbouring cities produce its
 * monthly tax. Trade-zone state sits in TradeZone records keyed by ZoneCityId and ZonedCityId,
 * where an ExperiencePoint of 100 or more counts as an established zone and anything below counts
 * as still investing. 交易圏拡大 raises that experience and counts its uses per neighbour in
 * 交易圏拡大コマンド実行回数, which 交易圏拡大コマンド実行回数クリア zeroes again. Specialty development is two-step: 特産品開発
 * stores a random candidate and the month, and 特産品開発確定 adopts it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class City : Position {
  public class Builder {
    public int Id { get; set; }
    public string Name { get; set; }

    public int 人口 { get; set; }
    public int 市場の大きさ { get; set; }

    public int DependentClanId { get; set; }
    public int SpecialtyId { get; set; }
    public List<int> NeighboringCityIds { get; set; }
    public int 城壁規模 { get; set; }

    public City Build() {
      return new City(Id, Name, 人口, 市場の大きさ, DependentClanId, SpecialtyId, NeighboringCityIds, 城壁規模);
    }

    public Builder SetId(int id) {
      Id = id;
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

    public Builder Set市場の大きさ(int 市場の大きさ) {
      this.市場の大きさ = 市場の大きさ;
      return this;
    }

    public Builder SetDependentClanId(int clanId) {
      DependentClanId = clanId;
      return this;
    }

    public Builder SetSpecialtyId(int specialtyId) {
      SpecialtyId = specialtyId;
      return this;
    }

    public Builder SetNeighboringCityIds(List<int> neighboringCityIds) {
      NeighboringCityIds = neighboringCityIds;
      return this;
    }

    public Builder Set城壁規模(int 城壁規模) {
      this.城壁規模 = 城壁規模;
      return this;
    }
  }

  public City() {
  }

  public City(int id,
              string name,
              int 人口,
              int 市場の大きさ,
              int dependentClanId,
              int specialtyId,
              List<int> neighboringCityIds,
              int 城壁規模) {
    Id = id;
    Name = name;
    this.人口 = 人口;
    // The maximum is set before the market size so the setter clamps the initial value to 100.
    市場の大きさ最大値 = 100;
    this.市場の大きさ = 市場の大きさ;
    DependentClanId = dependentClanId;
    SpecialtyId = specialtyId;
    NeighboringCityIds = neighboringCityIds;
    this.城壁規模 = 城壁規模;
    // Seeds a zero count for every neighbour, because the indexer reads in Is今月交易圏拡大コマンド実行後 and
    // 交易圏拡大 need the key to exist.
    NeighboringCityIds.ForEach(cityId => {
      交易圏拡大コマンド実行回数.Add(cityId, 0);
    });
  }

  public static List<City> Cities {
    get {
      return new List<City>(Position.All.Where(position => position is City).Cast<City>());
    }
  }

  public override int 人口 { get; set; }

  public override int 攻撃用兵士数 {
    get {
      // Truncates, with a floor of 100; assigned values are discarded because the count is always
      // derived from 人口.
      int 兵士数 = (int)(人口 * 徴兵割合);
      if (兵士数 < 100) {
        兵士数 = 100;
      }
      return 兵士数;
    }
    set {
    }
  }

  [XmlIgnore]
  public override int 守備用民兵数 {
    get {
      return 攻撃用兵士数;
    }
  }

  private readonly int 市場拡大増分基本値 = 5;
  private readonly int 交易圏拡大費用基本値 = 100;

  public SerializableDictionary<int, int> 交易圏拡大コマンド実行回数 = new SerializableDictionary<int, int>();

  public int 市場の大きさ最大値 { get; set; }

  int _市場の大きさ;

  public int 市場の大きさ {
    get {
      return _市場の大きさ;
    }
    set {
      _市場の大きさ = value;
      if (_市場の大きさ > 市場の大きさ最大値) {
        _市場の大きさ = 市場の大きさ最大値;
      }
    }
  }

  [XmlIgnore]
  public override string GameObjectName {
    get {
      return "City_" + Name;
    }
  }

  public int SpecialtyId { get; set; }

  public List<int> TradeZoneCityIds { get; set; }

  public List<int> NeighboringCityIds { get; set; }

  public YM 特産品開発実行年月 { get; set; }

  public Specialty 特産品開発仮保存用 { get; set; }

  [XmlIgnore]
  public override string KindName {
    get {
      return "都市";
    }
  }

  public void 出兵時人口減少() {
    // Lowers the population in proportion to the derived soldier count, using 戦争時人口増減割合.
    人口 -= (int)(this.攻撃用兵士数 * 戦争時人口増減割合);
  }

  public bool Is今月交易圏拡大コマンド実行後(City city) {
    // 存在チェックは隣接してない都市を渡されるケースは考慮外にしている
    return 交易圏拡大コマンド実行回数[city.Id] > 0;
  }

  public void 交易圏拡大コマンド実行回数初期化() {
    NeighboringCityIds.ForEach(cityId => {
      交易圏拡大コマンド実行回数.Add(cityId, 0);
    });
  }

  public void 交易圏拡大コマンド実行回数クリア() {
    // Copies the keys first so values can be written while looping; keys stay and only the counts
    // return to 0.
    交易圏拡大コマンド実行回数.Keys.ToList().ForEach(cityId => {
      交易圏拡大コマンド実行回数[cityId] = 0;
    });
  }

  public override Arm GetArm() {
    return new Militiaman();
  }

  public override double GetMonthTax() {
    // Each market size is divided as an integer: a market of 50 gives 12, trade cities of 40 and
    // 30 add 10 and 7, and specialty rank 2 adds 20, for 49.
    double monthTax = 市場の大きさ / 4;
    monthTax += GetTradeZoneCities().Sum(city => city.市場の大きさ / 4);
    monthTax += GetSpecialty().Rank * 10;
    return monthTax;
  }

  public string GetTooltipString(CityCommand.Commands command) {
    return Command.Create(command, this).GetTooltipString();
  }

  public Specialty GetSpecialty() {
    return Specialty.Find(SpecialtyId);
  }

  public List<TradeZone> GetTradeZones() {
    // Only zones this city runs that have reached 100 experience count.
    return TradeZone.All.FindAll(zone => zone.ZoneCityId == Id && zone.ExperiencePoint >= 100);
  }

  public List<City> GetTradeZoneCities() {
    return GetTradeZones().ConvertAll(zone => zone.TradeZonedCity());
  }

  public TradeZone GetTargetTradeZone(int targetCityId) {
    return TradeZone.FindOrCreate(Id, targetCityId);
  }

  // この都市が交易圏に入っている対象都市を返す
  public List<City> GetTradeZonedCities() {
    // The reverse direction: cities whose zones include this one, whatever their experience.
    return TradeZone.All.FindAll(zone => zone.ZonedCityId == Id).ConvertAll(zone => Position.Find<City>(zone.ZoneCityId));
  }


  public List<City> GetNeighboringCities() {
    return NeighboringCityIds.ConvertAll(id => Position.Find<City>(id));
  }

  public bool IsTradeZoned(City city) {
    // Together with IsInvesting and IsNotInvesting, this splits a pair into three states: no
    // record, a record under 100, and a record at 100 or more.
    TradeZone tradeZone = TradeZone.All.Find(tz => tz.ZoneCityId == Id && tz.ZonedCityId == city.Id);
    if (tradeZone == null) {
      return false;
    }
    if (tradeZone.ExperiencePoint < 100) {
      return false;
    }
    return true;
  }

  public bool IsInvesting(City city) {
    TradeZone tradeZone = TradeZone.All.Find(tz => tz.ZoneCityId == Id && tz.ZonedCityId == city.Id);
    if (tradeZone == null) {
      return false;
    }
    if (tradeZone.ExperiencePoint >= 100) {
      return false;
    }
    return true;
  }

  public bool IsNotInvesting(City city) {
    return !TradeZone.All.Exists(tz => tz.ZoneCityId == Id && tz.ZonedCityId == city.Id);
  }



  public int 市場拡大費用() {
    // Log-scaled like the castle farm: a market of 32 costs 150.
    return (int)(Mathf.Log(市場の大きさ, 2) * 30);
  }

  public int 市場拡大() {
    // Random.Range(1, 3) yields 1 or 2. The computed increment is returned even when the setter
    // caps the stored size at 市場の大きさ最大値.
    int 拡大できた大きさ = 市場拡大増分基本値 + GetSpecialty().Rank + UnityEngine.Random.Range(1, 3);
    市場の大きさ += 拡大できた大きさ;
    return 拡大できた大きさ;
  }

  public int 交易圏拡大費用(int targetCityId) {
    // Sums the experience of the zones toward every neighbour, so the cost rises as all trade
    // grows: zones of 20 and 50 cost 210.
    int 交易圏発展度合の合計 = NeighboringCityIds.ConvertAll(cityId => GetTargetTradeZone(cityId)).Sum(tz => tz.ExperiencePoint);
    return 交易圏発展度合の合計 * 3;
  }

  public int 交易圏拡大(int targetCityId) {
    交易圏拡大コマンド実行回数[targetCityId]++;
    TradeZone tradeZone = GetTargetTradeZone(targetCityId);
    int 交易圏拡大増分 = 3;
    int 拡大できた交易圏 = GetSpecialty().Rank * 交易圏拡大増分;
    tradeZone.ExperiencePoint += 拡大できた交易圏;
    // Every call made while experience is at 100 or above adds another 100 to the zoned city's
    // market maximum; for example, rank 3 moves 95 to 104.
    if (tradeZone.ExperiencePoint >= 100) {
      tradeZone.TradeZonedCity().市場の大きさ最大値 += 100;
    }
    return 拡大できた交易圏;
  }


  public Specialty 特産品開発(int 費用) {
    // Creates a new YM from the formatted current month.
    特産品開発実行年月 = new YM(Global.CurrentYM.ToString("yyyy/MM"));

    // Higher spending shifts the random search window upward; the result is held pending until
    // 特産品開発確定.
    int 検索範囲 = 費用 / 特産品開発Command.費用間隔;
    特産品開発仮保存用 = Specialty.Random(検索範囲, 検索範囲 + 5);

    return 特産品開発仮保存用;
  }

  public void 特産品開発確定() {
    // Clearing both fields returns the city to the Is特産品未開発 state.
    SpecialtyId = 特産品開発仮保存用.Id;
    特産品開発実行年月 = null;
    特産品開発仮保存用 = null;
  }

  public bool Is特産品未開発() {
    return 特産品開発実行年月 == null;
  }

  public bool Is特産品開発中() {
    if (特産品開発実行年月 == null) {
      return false;
    }
    int 開発月数 = 6;
    // As with castle knights, this is false in the completion month, when Is特産品開発終了 is true.
    return 特産品開発実行年月.AddMonths(開発月数) > Global.CurrentYM;
  }

  public bool Is特産品開発終了() {
    if (特産品開発実行年月 == null) {
      return false;
    }
    int 開発月数 = 6;
    return 特産品開発実行年月.AddMonths(開発月数) == Global.CurrentYM;
  }

  public List<City> TradeZoneCandidates() {
    // Keeps neighbours whose zone with this city is absent or still under 100, then drops this
    // city, duplicates and null entries.
    var cities = GetNeighboringCities().FindAll(city => (IsNotInvesting(city)) || (IsInvesting(city)));
    cities.Remove(this);

    cities = new List<City>(cities.Distinct());

    cities = cities.Reject(city => city == null);

    return cities;
  }

  public bool CanUse(CityCommand.Commands command) {
    return Command.Create(command, this).CanUseButton();
  }

  public override void ResetOnChangedClan() {
    // On a change of clan, any pending specialty development is discarded; trade counts are left
    // as they are.
    特産品開発実行年月 = null;
    特産品開発仮保存用 = null;
  }


  private bool ExistsTradeZoneRecord(int targetCityId) {
    return TradeZone.All.Exists(zone => zone.ZoneCityId == Id && zone.ZonedCityId == targetCityId);
  }

  private bool isTradeZoned(int targetCityId) {
    return TradeZone.All.Exists(zone => zone.ZoneCityId == Id && zone.ZonedCityId == targetCityId && zone.ExperiencePoint >= 100);
  }
}
