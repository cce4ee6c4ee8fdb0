/*
 * Keeps every army in a static list and builds new ones. CreateArmyAndUnits gives each joining
 * position a unit with its shortest route and draws down that position's troops or population,
 * then Save assigns the Id and saves the units under it. Units link to an army only through
 * ArmyId, so totals and arrival times are recomputed from Unit.All on each read. When its last
 * unit is gone, the army removes itself and notifies any siege or field operation it is part of.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Army
{
    /// <summary>
    /// Units wait here between AddUnit and Save; until Save they have no ArmyId and do not appear
    /// in Units.
    /// </summary>
    private List<Unit> temporaryUnits = new List<Unit>();

    #region static 

    private static List<Army> data;

    private static List<Army> initializeData = new List<Army>();

    public static List<Army> All
    {
        get { return data; }
        private set { data = value; }
    }

    public static void InitializeFromLoad(StoreDatum datum)
    {
        Army.data = datum.Armies;
    }

    public static void InitializeFromStart()
    {
        // The same list is reused for each new game, so All aliases initializeData and ClearData
        // empties it too.
        initializeData.Clear();
        Army.data = initializeData;
    }

    public static void ClearData()
    {
        if (data != null) data.Clear();
    }

    public static Army Find(int id)
    {
        return Army.All.Find(army => army.Id == id);
    }

    /// <summary>
    /// 指定したIdの部隊すべてを配列で返す
    /// </summary>
    public static List<Army> FindbyIds(List<int> armyIds)
    {
        // Ids with no matching army are skipped, and a repeated id adds that army again.
        return armyIds.Inject(new List<Army>(), (result, armyId) =>
        {
            if (Army.Find(armyId) != null) result.Add(Army.Find(armyId));
            return result;
        });
    }

    public static Army CreateArmyAndUnits(Clan clan, Position destination, List<Position> joinPositions)
    {
        Army army = new Army(clan.Id, destination.Id);

        joinPositions.ForEach(position =>
        {
            Unit unit = new Unit(position.Id, Position.CreateShortestRoot(position));
            army.AddUnit(unit);

            // Only one branch runs for each position, in this order: a besieged castle loses
            // knights from its siege, a city loses population, and any other castle has its attack
            // soldiers set to zero.
            if(position.IsSiege() && position is Castle)
            {
                // 経由地を攻囲している場合、その騎士を減らす
                Siege siege = Siege.FindByPositionName(position.Name);
                siege.騎士出陣時減少();
            }
            else if(position is City)
            {
                // 都市なら、人口を減らす
                City city = Position.Find<City>(unit.PositionId);
                city.出兵時人口減少();
            }
            else if(unit.Position is Castle)
            {
                // 拠点なら、攻撃用の兵を0にする
                Castle castle = Position.Find<Castle>(unit.PositionId);
                castle.攻撃用兵士数 = 0;
            }

        });

        // Save must come after all AddUnit calls, since it hands the new Id to the units it holds.
        army.Save();

        return army;
    }

    #endregion

    #region non static

    public Army()
    {
    }

    /// <summary>
    /// Idは自動採番されるため指定しない
    /// </summary>
    public Army(int clanId, int destinationPositionId)
    {
        this.ClanId = clanId;
        this.DestinationPositionId = destinationPositionId;
        this.CreateYM = Global.CurrentYM;
    }

    /// <summary>
    /// データベースから取得した情報をもとに部隊を作成する際に使う
    /// </summary>
    public Army(int clanId, int destinationPositionId, int id, YM createYM)
    {
        this.Id = id;
        this.ClanId = clanId;
        this.DestinationPositionId = destinationPositionId;
        this.CreateYM = createYM;
    }

    public int Id { get; set; }

    public int ClanId { get; set; }

    [XmlIgnore]
    public Clan Clan { get { return global::Clan.Find(this.ClanId); } }

    public int DestinationPositionId { get; set; }

    [XmlIgnore]
    public Position Destination { get { return Position.Find<Position>(this.DestinationPositionId); } }

    [XmlIgnore]
    public List<Unit> Units
    {
        get
        {
            return Unit.All
                .FindAll(unit => unit.ArmyId == this.Id);
        }
    }

    [XmlIgnore]
    public Unit 最長到着Unit
    {
        get
        {
            // Sorting by negative distance puts the longest path first; First throws if the army
            // has no units.
            var list = from unit in this.Units
                       orderby unit.PathDistance * -1
                       select unit;
            return list.First();
        }
    }

    [XmlIgnore]
    public int 最長到着時間
    {
        // Gives the months the slowest unit needs, rounded up: a path of 7 with movement 3 gives
        // Ceiling(2.33) = 3.
        get { return (int)Math.Ceiling(this.最長到着Unit.PathDistance / this.最長到着Unit.Arm.MigrationLength); }
    }

    public YM CreateYM { get; set; }

    [XmlIgnore]
    public int 総兵士数
    {
        get
        {
            return this.Units.Inject(0, (result, unit) =>
            {
                result = result + unit.兵士数;
                return result;
            });
        }
    }

    [XmlIgnore]
    public int 総騎士数
    {
        get
        {
            return this.Units.FindAll(unit => unit.Arm is Knight).Inject(0, (result, unit) =>
            {
                result = result + unit.兵士数;
                return result;
            });
        }
    }

    [XmlIgnore]
    public int 総市民兵数
    {
        get
        {
            return this.Units.FindAll(unit => unit.Arm is Militiaman).Inject(0, (result, unit) =>
            {
                result = result + unit.兵士数;
                return result;
            });
        }
    }

    public void AddUnit(Unit unit)
    {
        temporaryUnits.Add(unit);
    }

    public void Save()
    {
        this.Id = NextId();
        temporaryUnits.ForEach(unit =>
        {
            unit.ArmyId = this.Id;
            unit.Save();
        });
        data.Add(this);
    }

    private void Destroy()
    {
        // Both lookups run before the army leaves the list, and the handlers are called only after
        // removal, so they no longer find it in All.
        Siege siege = Siege.All.Find(si => si.ArrivedArmies.Contains(this));
        FieldOperation fieldOperation = FieldOperation.All.Find(fo => fo.Armies1.Contains(this) || fo.Armies2.Contains(this));

        data.Remove(this);

        if (siege != null)
        {
            siege.OnArmyDestroyed();
        }
        if (fieldOperation != null)
        {
            fieldOperation.OnArmyDestroyed();
        }
    }

    public void OnUnitDestroyed()
    {
        // The army survives while any unit still carries its Id, so this must be called after the
        // destroyed unit has left Unit.All.
        if(!Unit.All.Exists(unit => unit.ArmyId == this.Id))
        {
            this.Destroy();
        }
    }

    #region none static methods

    /// <summary>
    /// 城・都市で迎え撃つ場合、True
    /// </summary>
    public bool IsDefense()
    {
        // An army counts as defending when its destination lies in its own clan's territory;
        // anything else is an attack.
        return this.Clan.IsTerritory(this.Destination);
    }

    /// <summary>
    /// 敵の城・都市に攻撃する場合、True
    /// </summary>
    public bool IsAttack()
    {
        return !this.IsDefense();
    }

    private static int NextId()
    {
        // Returns the highest existing Id plus one, or 1 for an empty list: ids 1, 2 and 5 give 6.
        if (data.Count == 0) return 1;
        return data.OrderBy(army => army.Id * -1).First().Id + 1;
    }

    public static bool operator ==(Army object1, Army object2)
    {
        // Identical references, including two nulls, are equal; the casts to object keep the null
        // checks from calling this operator again, and otherwise armies match by Id.
        if (System.Object.ReferenceEquals(object1, object2))
            return true;
        else if ((((object)object1 == null)) || (((object)object2 == null)))
            return false;
        else
            return object1.Id == object2.Id;
    }

    public static bool operator !=(Army object1, Army object2)
    {
        if (System.Object.ReferenceEquals(object1, object2))
            return false;
        else if ((((object)object1 == null)) || (((object)object2 == null)))
            return true;
        else
            return !(object1.Id == object2.Id);
    }

    #endregion

    #endregion
}
