/*
 * Holds the game's map locations (castles and cities) in one static list and offers lookups,
 * war-state queries and route search over it. A built-in default list exists, but
 * InitializeFromStart (XML scenario) or InitializeFromLoad (save data) replaces it, and ClearData
 * empties it in place. Units, sieges, field operations, highways and clans are each matched
 * against a location through the overloaded == operator, which compares only Id. Route search must
 * run in order: SearchRootInitialization(goal), then SearchRoot or SearchRootWithDetour from the
 * goal, then CreateShortestRoot(start) and GetDistance on the result.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;
using Bitverse.Unity.Gui;

[Serializable]
public abstract class Position
{
    /// <summary>
    /// Concrete types the XML deserializer may produce; InitializeFromStart passes this array so
    /// each entry can be read back as its subclass.
    /// </summary>
    public static readonly Type[] types = new Type[]{typeof(Position), typeof(Castle), typeof(City)};

    protected readonly float 徴兵割合 = 0.1f;
    protected readonly float 戦争時人口増減割合 = 1.0f;

    /// <summary>
    /// Default map used until an Initialize method replaces it. Unity's integer Random.Range
    /// excludes its upper bound, so each City's SpecialtyId is a random value from 1 to 13.
    /// </summary>
    private static List<Position> data = new List<Position>(){
        new Castle.Builder().SetId(1).SetName("グネッテンバッハ").Set城壁規模(2).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(300).Set兵士数(100).SetDependentClanId(2).Build(),
        new City.Builder().SetId(2).SetName("アルヘイム").SetDependentClanId(2).Set人口(2000).Set市場の大きさ(30).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){4, 5}).Set城壁規模(1).Build(),
        new Castle.Builder().SetId(3).SetName("アームタール").Set城壁規模(3).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(200).Set兵士数(40).SetDependentClanId(1).Build(),
        new City.Builder().SetId(4).SetName("メンスブルク").SetDependentClanId(2).Set人口(1500).Set市場の大きさ(50).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){2}).Set城壁規模(1).Build(),
        new City.Builder().SetId(5).SetName("ドルハ").SetDependentClanId(1).Set人口(1500).Set市場の大きさ(100).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){2, 9}).Set城壁規模(1).Build(),
        new Castle.Builder().SetId(6).SetName("ホッヒェン").Set城壁規模(3).Set人口(2000).Set農場の広さ(50).Set農場の広さ最大値(300).Set兵士数(50).SetDependentClanId(3).Build(),
        new Castle.Builder().SetId(7).SetName("ニーマン").Set城壁規模(2).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(100).Set兵士数(20).SetDependentClanId(4).Build(),
        new City.Builder().SetId(8).SetName("ムールーム").SetDependentClanId(3).Set人口(2500).Set市場の大きさ(50).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){9, 13}).Set城壁規模(2).Build(),
        new City.Builder().SetId(9).SetName("ミュルヘルベルク").SetDependentClanId(4).Set人口(3000).Set市場の大きさ(100).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){8, 11}).Set城壁規模(2).Build(),
        new Castle.Builder().SetId(10).SetName("ニルケバッハ").Set城壁規模(3).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(100).Set兵士数(80).SetDependentClanId(4).Build(),
        new City.Builder().SetId(11).SetName("ミール").SetDependentClanId(4).Set人口(2000).Set市場の大きさ(100).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){9, 16}).Set城壁規模(1).Build(),
        new Castle.Builder().SetId(12).SetName("リーヴァー").Set城壁規模(3).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(100).Set兵士数(50).SetDependentClanId(1).Build(),
        new City.Builder().SetId(13).SetName("ウェッティン").SetDependentClanId(1).Set人口(1500).Set市場の大きさ(50).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){8, 15}).Set城壁規模(1).Build(),
        new Castle.Builder().SetId(14).SetName("デーゼムバッハ").Set城壁規模(3).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(150).Set兵士数(70).SetDependentClanId(5).Build(),
        new City.Builder().SetId(15).SetName("カーム").SetDependentClanId(1).Set人口(2000).Set市場の大きさ(50).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){13, 16, 20}).Set城壁規模(1).Build(),
        new City.Builder().SetId(16).SetName("ヴィッター").SetDependentClanId(5).Set人口(2000).Set市場の大きさ(70).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){9, 15, 21}).Set城壁規模(1).Build(),
        new Castle.Builder().SetId(17).SetName("グルムカ").Set城壁規模(3).Set人口(1500).Set農場の広さ(30).Set農場の広さ最大値(150).Set兵士数(20).SetDependentClanId(5).Build(),
        new Castle.Builder().SetId(18).SetName("レム").Set城壁規模(3).Set人口(1000).Set農場の広さ(30).Set農場の広さ最大値(120).Set兵士数(20).SetDependentClanId(5).Build(),
        new Castle.Builder().SetId(19).SetName("ビュールヒェン").Set城壁規模(2).Set人口(2000).Set農場の広さ(30).Set農場の広さ最大値(200).Set兵士数(50).SetDependentClanId(1).Build(),
        new City.Builder().SetId(20).SetName("フーリア").SetDependentClanId(1).Set人口(1000).Set市場の大きさ(20).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){15}).Set城壁規模(1).Build(),
        new City.Builder().SetId(21).SetName("ギムンベルク").SetDependentClanId(5).Set人口(1000).Set市場の大きさ(20).SetSpecialtyId(UnityEngine.Random.Range(1, 14)).SetNeighboringCityIds(new List<int>(){18}).Set城壁規模(1).Build()
    };

    public static List<Position> All {
        get { return data; }
        private set { data = value; }
    }
    public int Id { get; set; }
    public string Name { get; set; }
    public int DependentClanId { get; set; }
    [XmlIgnore]
    public GameObject GameObject {
        // Looks the scene object up by name on every access, so it returns null when no object
        // named GameObjectName exists.
        get { return GameObject.Find(GameObjectName); }
    }
    public int 城壁規模 { get; set; }
    [XmlIgnore]
    public virtual int 包囲必要人数 {
        get {
            // 城壁と、市民が防衛用に使う武器防具分の戦力
            int number = (int)((城壁規模 + 1) * 100 + 守備用民兵数 * 0.6);
            // When 攻撃用兵士数 is 600 or more in that example, the requirement falls to the fixed value
            // 50.
            if (number <= 攻撃用兵士数) { number = 50; }
            return number;
        }
    }
    [XmlIgnore]
    public abstract string GameObjectName { get; }
    public abstract int 攻撃用兵士数 { get; set; }
    [XmlIgnore]
    public abstract int 守備用民兵数 { get; }
    public abstract int 人口 { get; set; }
    [XmlIgnore]
    public abstract string KindName { get; }

    public abstract double GetMonthTax();
    public abstract Arm GetArm();
    public abstract void ResetOnChangedClan();

    public static void InitializeFromLoad(StoreDatum datum) {
        data = datum.Positions;
    }

    public static void InitializeFromStart(int scenarioNumber)
    {
        // Replaces the current list with the scenario's data and deserializes each entry as one of
        // the subclasses in types.
        data = InitializeDataSerializer.DeserializeSubtypeAllDataFromXML<Position>(types, scenarioNumber);
        var cities = data.FindAll(position => position is City)
            .ConvertAll(position => position as City);
        // After deserialization, each City gets 交易圏拡大コマンド実行回数初期化 called, so that count starts
        // fresh for a new game.
        cities.ForEach(city => {
            city.交易圏拡大コマンド実行回数初期化();
        });
    }

    public static void ClearData()
    {
        if(data != null)
        {
            // Clears the existing list object rather than replacing it, so later Find calls return
            // null until the list is set again.
            data.Clear();
        }
    }

    // Find{{{
    public static TResult Find<TResult>(int id) where TResult: Position
    {
        // Returns the first entry with a matching Id. The result is null when nothing matches or
        // when the match is not of type TResult.
        return All.Find(position => position.Id == id) as TResult;
    }

    public static TResult FindByName<TResult>(string name) where TResult: Position
    {
        return All.Find(position => position.Name == name) as TResult;
    }

    public static TResult FindByObjectName<TResult>(string objectName) where TResult: Position
    {
        // Takes the second '_'-separated segment as the location name, so "a_Name_b" looks up
        // "Name". A name with no '_' throws IndexOutOfRangeException.
        var positionName = objectName.Split('_')[1];
        return All.Find(position => position.Name == positionName) as TResult;
    }

    public static List<Position> GetWarPositions()
    {
        var warPositions = new List<Position>();
        // Groups all units by the Id of their army's destination; each key is a destination and
        // each value holds the units heading there.
        var unitsEachDestination = Unit.All.PartitionedDictionary(unit => unit.Army.DestinationPositionId);

        foreach(var destinationUnits in unitsEachDestination)
        {
            var units = destinationUnits.Value;
            var destination = Position.Find<Position>(destinationUnits.Key);

            // A destination counts as a war position when at least one unit heading there belongs
            // to a clan other than the destination's owner.
            var isAlly = units.TrueForAll(unit => unit.Army.Clan == destination.DependentClan());
            if(isAlly) continue;

            warPositions.Add(destination);
        }
        return warPositions;
    }

    // Find}}}

    // 出兵中か {{{
    public bool Is出兵中() {
        // True when any unit's Position equals this location by Id.
        return Unit.All.Exists(unit => unit.Position == this);
    }
    // 出兵中か }}}

    public void 帰還時人口増加(int 兵士数) {
        // With 戦争時人口増減割合 at 1.0, the returning 兵士数 is added back to 人口 one-for-one, truncated to
        // an int.
        人口 += (int)(兵士数 * 戦争時人口増減割合);
    }

    public void 人口増加()
    {
        // Growth rate is a percentage: 人口 2000 at rate 5 adds 100. Small populations can gain
        // nothing; 人口 10 at rate 5 gives 0.5, which truncates to 0.
        人口 += (int)(人口 * (DependentClan().人口増加率 / 100d));
    }

	/// <summary> 包囲中かどうか </summary>
    public bool IsSiege()
    {
        return Siege.All.Exists(siege => siege.TargetPosition == this);
    }

    /// <summary> 野戦中かどうか </summary>
    public bool IsFieldOperation()
    {
        return FieldOperation.All.Exists(fieldOperation => fieldOperation.Position == this);
    }

    /// <summary> 侵攻を受けているかどうか </summary>
    public bool IsAimed()
    {
        return AimedAttackUnits().IsNotEmpty();
    }

    /// <summary> 所属部族のインスタンスを返す </summary>
    public Clan DependentClan()
    {
        return Clan.Find(DependentClanId);
    }

    /// <summary> 隣接国を取得する </summary>
    public List<Position> NeighboringPositions()
    {
        // A highway links two locations in either direction, so this matches this Id at either end
        // and then takes the opposite end.
        var highways = Highway.All.FindAll(highway => highway.Position1Id == this.Id || highway.Position2Id == this.Id);
        var result = new List<Position>();
        highways.ForEach(highway => {
            var neighboringPositionId = highway.Position1Id == this.Id ? highway.Position2Id : highway.Position1Id;
            result.Add(Find<Position>(neighboringPositionId));
        });
        return result;
    }

    /// <summary> 隣の国がtargetと一致するかどうか </summary>
    public bool IsNeighboring(Position target) {
        return NeighboringPositions().Exists(position => position == target);
    }

    /// <summary> 所属するClanを変更する </summary>
    public void ChangeDependentClanId(int clanId)
    {
        DependentClanId = clanId;
    }

    /// <summary> 侵攻を受けている時にこの国に来ている軍の全Unit取得 </summary>
    public List<Unit> AimedAllUnits()
    {
        // Includes every unit heading here, attackers and defenders alike, whether or not it has
        // arrived yet.
        return Unit.All.FindAll(unit => unit.Army.Destination == this);
    }

    /// <summary> 侵攻を受けている時にこの国に来ている侵入軍のUnit取得 </summary>
    public List<Unit> AimedAttackUnits()
    {
        // Attackers are the units whose army clan differs from the current owner.
        // AimedDeffenceUnits takes the complementary subset.
        return AimedAllUnits().Reject(unit => unit.Army.Clan == DependentClan());
    }

    /// <summary> 侵攻を受けている時にこの国に来ている防御軍のUnit取得 </summary>
    public List<Unit> AimedDeffenceUnits()
    {
        return AimedAllUnits().FindAll(unit => unit.Army.Clan == this.DependentClan());
    }

    /// <summary> 侵攻を受けている時にこの国に来ている全軍の兵士数 </summary>
    public int AimedUnitsAllCount()
    {
        return AimedAllUnits().Sum(unit => unit.兵士数);
    }


    /// <summary> 侵攻を受けている時にこの国に来ている全軍の騎兵兵士数 </summary>
    public int AimedKnightUnitAllCount()
    {
        // 侵攻軍と防衛軍両方の騎兵兵士が対象
        return AimedAllUnits().FindAll(unit => unit.Arm is Knight).Sum(unit => unit.兵士数);
    }

    /// <summary> 侵攻を受けている時にこの国に来ている侵入軍の騎兵兵士数 </summary>
    public int AimedKnightUnitAttackCount()
    {
        // 侵入軍の騎兵兵士が対象
        return AimedAttackUnits().FindAll(unit => unit.Arm is Knight).Sum(unit => unit.兵士数);
    }

    /// <summary> この国に来ている軍の所属する部族の取得 </summary>
    public List<Clan> AimedClans()
    {
        // AimedAllUnitsで帰ってくるListから重複なしの所属部族リストを生成して返す
        return new List<Clan>(AimedAllUnits().ConvertAll(unit => unit.Army.Clan).Distinct());
    }

    // 来た Unit 取得{{{

    /// <summary> 到着済みでこの国に来ている全軍のUnitを取得する </summary>
    public List<Unit> ArrivedUnits()
    {
        // Unlike AimedAllUnits, this keeps only units whose IsArrived() is true.
        return Unit.All.FindAll(unit => unit.Army.Destination == this && unit.IsArrived());
    }

    /// <summary> 到着済みで侵攻部族ごとに分割されたUnitを取得する </summary>
    public Dictionary<int, List<Unit>> ArrivedUnitsEachClan()
    {
        // Folds the arrived units into a dictionary keyed by Army.ClanId. Each list keeps the
        // order of ArrivedUnits, and clans with no arrived units get no key.
        return ArrivedUnits().Inject(new Dictionary<int, List<Unit>>(), 
                                    (result, unit) => {
                                        if(result.ContainsKey(unit.Army.ClanId)) {
                                            result[unit.Army.ClanId].Add(unit);
                                        } else {
                                            result.Add(unit.Army.ClanId, new List<Unit>(){unit});
                                        }
                                        return result;
                                    });
    }

    // 来た Unit 取得}}}

    // @START ダイクストラ{{{
    [XmlIgnore]
    public float Cost { get; private set; }
    /// <summary>
    /// Next hop toward the goal of the last search. It stays null for the goal itself and for any
    /// location the search did not reach.
    /// </summary>
    [XmlIgnore]
    public Position ToGoal { get; private set; }

    /// <summary>
    /// Marks every location unreached with Cost -1 and clears ToGoal, then gives the goal Cost 0.
    /// SearchRoot depends on both values, so this must run first for the same goal.
    /// </summary>
    public static void SearchRootInitialization(Position goal) {
        All.ForEach(position => {
            position.Cost = -1;
            position.ToGoal = null;
        });
        goal.Cost = 0;
    }

    /// <summary>
    /// Works outward from the goal by recursive relaxation. Each neighbor that is unreached (-1) or
    /// reachable more cheaply through searchStart gets the new Cost and ToGoal, and the search
    /// continues from it. Example: goal(0) to A by distance 5 sets A to 5. A later path to A
    /// costing 4 overwrites it and re-expands from A.
    /// </summary>
    public static void SearchRoot(Position goal) {
        var searchStart = goal;
        float nodeCost = 0;
        var neighborPositions = searchStart.NeighboringPositions();
        neighborPositions.ForEachWithIndex((neighborPosition, i) => {
            // The trailing false argument is passed through to Highway's lookup unchanged; its
            // meaning is defined in Highway.
            var highway = Highway.FindByPosition1IdAndPosition2Id(searchStart.Id, neighborPosition.Id, false);
            nodeCost = searchStart.Cost + highway.Distance;
            if(neighborPosition.Cost == -1 || nodeCost < neighborPosition.Cost) {
                neighborPosition.Cost = nodeCost;
                neighborPosition.ToGoal = searchStart;
                SearchRoot(neighborPosition);
            }
        });
    }

    /// <summary> 指定したClan関係国以外を通らないで移動する</summary>
    public static void SearchRootWithDetour(Position goal, Clan clan) {
        var searchStart = goal;
        float nodeCost = 0;
        var neighborPositions = searchStart.NeighboringPositions();
        for (int i = 0; i < neighborPositions.Count; i++) {
            var neighborPosition = neighborPositions[i];
            var highway = Highway.FindByPosition1IdAndPosition2Id(searchStart.Id, neighborPosition.Id, false);
            nodeCost = searchStart.Cost + highway.Distance;
            // Neighbors outside the clan's territories are never assigned a cost, so routes only
            // pass through that clan's land. The goal itself is exempt because it is the starting
            // point.
            if(!clan.Territories().Contains(neighborPosition)) continue;
            if(neighborPosition.Cost == -1 || nodeCost < neighborPosition.Cost) {
                neighborPosition.Cost = nodeCost;
                neighborPosition.ToGoal = searchStart;
                SearchRootWithDetour(neighborPosition, clan);
            }
        }
    }
    
    /// <summary> 現地からゴールまでの最短経路を作るメソッド </summary>
    public static List<Position> CreateShortestRoot(Position start) {
        // Follows ToGoal pointers from start until reaching the goal, whose ToGoal is null. An
        // unreached start yields a one-element list holding only start.
        var root = new List<Position>();
        root.Add(start);
        var position = start;
        while(true) {
            var toGoal = position.ToGoal;
            if(toGoal == null) break; 
            root.Add(toGoal);
            position = toGoal;
        }
        return root;
    }

    /// <summary> ルート上の距離を算出 </summary>
    public static float GetDistance(List<Position> root)
    {
        // The start's Cost already holds the summed highway distance to the goal. It is -1 for an
        // unreached start, and an empty list throws.
        return root[0].Cost;
    }
    // @END ダイクストラ}}}

    // 等価演算子の実装 {{{

    public static bool operator ==(Position position1, Position position2)
    {
        // Handles two nulls or the same instance. The casts to object below keep the null checks
        // from calling this operator recursively.
        if (object.ReferenceEquals(position1, position2)) { return true; }
        if (((object)position1 == null) || ((object)position2 == null)) { return false; }
        // Two separate instances with the same Id compare equal, which is what the Exists and
        // TrueForAll calls in this class rely on.
        return position1.Id == position2.Id;
    }

    public static bool operator !=(Position position1,  Position position2)
    {
        // Mirrors == exactly, so for any pair != is always its negation.
        if (object.ReferenceEquals(position1, position2)) { return false; }
        if (((object)position1 == null) || ((object)position2 == null)) { return true; }
        return !(position1.Id == position2.Id);
    }

    // 等価演算子の実装 }}}

}
