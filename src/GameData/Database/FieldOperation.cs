/*
 * Models one battle at a position between two sides, each given as lists of army and unit ids, and
 * keeps all battles in one static list where records can be marked deleted. Creating a battle
 * reads each side's clan from its first unit and sums the soldiers of its units into a militiaman
 * and a knight battle unit per side. Each Attack round computes both sides' losses from attack
 * against defence, spreads them over the two arms, passes them to the real units and destroys
 * units left with no soldiers. OnArmyDestroyed closes the battle once every army of one side is
 * gone.
 */
using System;
using System.Linq;
using System.Collections.Generic;
[Serializable]
public class FieldOperation: ActiveRecordBase
{
  private static List<FieldOperation> data;

  public static List<FieldOperation> All
  {
    // All passes the stored list through Reject with IsDeleted; AllWithDeleted returns the stored
    // list itself, and Save and NextId work on that full list.
    get { return data.Reject(fieldOperation => fieldOperation.IsDeleted());  }
  }

  public static List<FieldOperation> AllWithDeleted
  {
    get { return data; }
  }

  public int Id { get; set; }

  public int PositionId { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public Position Position { get { return Position.Find<Position>(PositionId); } }

  public int ClanId1 { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public Clan Clan1 { get { return Clan.Find(ClanId1); } }

  public List<int> ArmyIds1 { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public List<Army> Armies1 { get { return Army.FindbyIds(ArmyIds1); } }

  public List<int> UnitIds1 { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public List<Unit> Units1 { get { return Unit.FindbyIds(UnitIds1); } }

  public BattleArmy BattleArmy1 { get; set; }
  public MilitiamanUnit MilitiamanUnit1 { get; set; }
  public KnightUnit KnightUnit1 { get; set; }

  public int ClanId2 { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public Clan Clan2 { get { return Clan.Find(ClanId2); } }

  public List<int> ArmyIds2 { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public List<Army> Armies2 { get { return Army.FindbyIds(ArmyIds2); } }

  public List<int> UnitIds2 { get; set; }

  [System.Xml.Serialization.XmlIgnoreAttribute]
  public List<Unit> Units2 { get { return Unit.FindbyIds(UnitIds2); } }

  public BattleArmy BattleArmy2 { get; set; }
  public MilitiamanUnit MilitiamanUnit2 { get; set; }
  public KnightUnit KnightUnit2 { get; set; }

  public FieldOperation(){}

  public FieldOperation(
    int positionId,
    List<int> armyIds1,
    List<int> armyIds2,
    List<int> unitIds1,
    List<int> unitIds2)
  {
    PositionId      = positionId;
    ArmyIds1        = armyIds1;
    ArmyIds2        = armyIds2;
    UnitIds1        = unitIds1;
    UnitIds2        = unitIds2;
    // Both unit lists must be non-empty, since First throws on an empty list; the clan of the
    // first unit's army stands for the whole side.
    ClanId1         = Unit.Find(unitIds1.First()).Army.ClanId;
    ClanId2         = Unit.Find(unitIds2.First()).Army.ClanId;

    CreateBattleArmy1();
    CreateBattleArmy2();
  }

  public static FieldOperation Create(
    int positionId,
    List<int> armyIds1,
    List<int> armyIds2,
    List<int> unitIds1,
    List<int> unitIds2)
  {
    var fieldOperation = new FieldOperation(positionId, armyIds1, armyIds2, unitIds1, unitIds2);
    fieldOperation.Save();
    return fieldOperation;
  }

  static List<FieldOperation> initializeData = new List<FieldOperation>();

  public static void InitializeFromLoad(StoreDatum datum)
  {
    data = datum.FieldOperations;
  }

  public static void InitializeFromStart()
  {
    initializeData.Clear();
    data = initializeData;
  }

  public static void ClearData()
  {
    if(data != null)
      data.Clear();
  }

  public static FieldOperation FindByPositionName(string name)
  {
    var position = Position.FindByName<Position>(name);
    return All.Find(fieldOperation => fieldOperation.PositionId == position.Id);
  }

  public static FieldOperation FindByPositionNameWithDeleted(string name)
  {
    var position = Position.FindByName<Position>(name);
    return AllWithDeleted.Find(fieldOperation => fieldOperation.PositionId == position.Id);
  }

  public void AddArmy1(int armyId)
  {
    // Only the army id is recorded; the battle army is not rebuilt, unlike AddUnit1.
    ArmyIds1.Add(armyId);
  }

  public void AddUnit1(int unitId)
  {
    UnitIds1.Add(unitId);
    // Rebuilds side 1's battle units from the current soldier counts of all its listed units,
    // replacing the previous BattleArmy1.
    CreateBattleArmy1();
  }

  public void AddArmy2(int armyId)
  {
    ArmyIds2.Add(armyId);
  }

  public void AddUnit2(int unitId)
  {
    UnitIds2.Add(unitId);
    CreateBattleArmy2();
  }

  public bool IsEnded()
  {
    // Either side at zero or below ends the battle; if both reach zero together, neither victory
    // check returns true.
    return BattleArmy1.Count <= 0 || BattleArmy2.Count <= 0;
  }

  public bool IsArmies1Victory()
  {
    return IsEnded() && BattleArmy1.Count > 0;
  }

  public bool IsArmies2Victory()
  {
    return IsEnded() && BattleArmy2.Count > 0;
  }

  public void Save()
  {
    Id = NextId();
    data.Add(this);
  }

  public void Attack()
  {
    float logBase = 1.05f;
    // Losses follow the difference of base-1.05 logarithms, so only the ratio of attack to defence
    // matters: attack 100 against defence 50 gives log(2)/log(1.05), about 14.2, truncated to 14,
    // times 5, or 70.
    int army1兵士数減少 = (int)(UnityEngine.Mathf.Log(BattleArmy2.AttackPower, logBase) - (UnityEngine.Mathf.Log(BattleArmy1.DeffencePower, logBase))) * 5;
    // A defence stronger than the attack would give a negative loss, so it is raised to zero
    // before the random part is added.
    if(army1兵士数減少 < 0)
    {
      army1兵士数減少 = 0;
    }
    // The integer overload of Random.Range excludes its upper bound, so each side loses 1 to 4
    // extra soldiers every round, even at zero computed loss.
    army1兵士数減少 += UnityEngine.Random.Range(1, 5);

    int army2兵士数減少 = (int)(UnityEngine.Mathf.Log(BattleArmy1.AttackPower, logBase) - (UnityEngine.Mathf.Log(BattleArmy2.DeffencePower, logBase))) * 5;
    if(army2兵士数減少 < 0)
    {
      army2兵士数減少 = 0;
    }
    army2兵士数減少 += UnityEngine.Random.Range(1, 5);

    // Both losses are computed before either is applied, so side 2's reduced strength does not
    // lower the damage it deals this round.
    Army1兵士数減少(army1兵士数減少);
    Army2兵士数減少(army2兵士数減少);

    BattleArmy1.Militiaman.ReflectDamage(Units1.FindAll(unit => unit.Arm is Militiaman));
    BattleArmy1.Knight.ReflectDamage(Units1.FindAll(unit => unit.Arm is Knight));
    BattleArmy2.Militiaman.ReflectDamage(Units2.FindAll(unit => unit.Arm is Militiaman));
    BattleArmy2.Knight.ReflectDamage(Units2.FindAll(unit => unit.Arm is Knight));

    // Runs after ReflectDamage so the soldier counts it checks are the updated ones; each unit at
    // zero or below loses its id here and is destroyed.
    Units1.FindAll(unit => unit.兵士数<= 0).ForEach(unit => {UnitIds1.Remove(unit.Id); unit.destroy();});
    Units2.FindAll(unit => unit.兵士数<= 0).ForEach(unit => {UnitIds2.Remove(unit.Id); unit.destroy();});
  }

  public void Army1兵士数減少(int 減少数)
  {
    Arm knight = new Knight();
    Arm militiaman = new Militiaman();
    var deffenseAmount = knight.DeffencePower + militiaman.DeffencePower;

    // The loss is split in inverse proportion to defence: knight defence 3 and militiaman defence
    // 0.5 total 3.5, so a loss of 10 gives knights (int)(10*0.5/3.5) = 1 and militiamen
    // (int)(10*3/3.5) = 8; truncation can drop part of the loss.
    int knightReductionAmount = (int)(減少数 * (deffenseAmount - knight.DeffencePower) /deffenseAmount);
    int militiamanReductionAmount = (int)((減少数 * (deffenseAmount - militiaman.DeffencePower) /deffenseAmount));

    // When both shares exceed what is left, the side is wiped out; when only one arm runs short,
    // the other arm takes the missing soldiers on top of its own share.
    if (knightReductionAmount > BattleArmy1.Knight.Count && militiamanReductionAmount > BattleArmy1.Militiaman.Count) {
      BattleArmy1.Knight.Count = 0;
      BattleArmy1.Militiaman.Count = 0;
    } else if(knightReductionAmount <= BattleArmy1.Knight.Count && militiamanReductionAmount <= BattleArmy1.Militiaman.Count) {
      BattleArmy1.Knight.Count -= knightReductionAmount;
      BattleArmy1.Militiaman.Count -= militiamanReductionAmount;
    } else if(knightReductionAmount > BattleArmy1.Knight.Count && militiamanReductionAmount <= BattleArmy1.Militiaman.Count) {
      int shortfallCount = knightReductionAmount - BattleArmy1.Knight.Count;
      BattleArmy1.Knight.Count = 0;
      BattleArmy1.Militiaman.Count -= (militiamanReductionAmount + shortfallCount);
    } else if(knightReductionAmount <= BattleArmy1.Knight.Count && (militiamanReductionAmount > BattleArmy1.Militiaman.Count)) {
      int shortfallCount = militiamanReductionAmount - BattleArmy1.Militiaman.Count;
      BattleArmy1.Knight.Count -= (knightReductionAmount + shortfallCount);
      BattleArmy1.Militiaman.Count = 0;
    }
  }

  public void Army2兵士数減少(int 減少数)
  {
    Arm knight = new Knight();
    Arm militiaman = new Militiaman();
    var deffenseAmount = knight.DeffencePower + militiaman.DeffencePower;

    int knightReductionAmount = (int)(減少数 * (deffenseAmount - knight.DeffencePower) /deffenseAmount);
    int militiamanReductionAmount = (int)((減少数 * (deffenseAmount - militiaman.DeffencePower) /deffenseAmount));

    if (knightReductionAmount > BattleArmy2.Knight.Count && militiamanReductionAmount > BattleArmy2.Militiaman.Count) {
      BattleArmy2.Knight.Count = 0;
      BattleArmy2.Militiaman.Count = 0;
    } else if(knightReductionAmount <= BattleArmy2.Knight.Count && militiamanReductionAmount <= BattleArmy2.Militiaman.Count) {
      BattleArmy2.Knight.Count -= knightReductionAmount;
      BattleArmy2.Militiaman.Count -= militiamanReductionAmount;
    } else if(knightReductionAmount > BattleArmy2.Knight.Count && militiamanReductionAmount <= BattleArmy2.Militiaman.Count) {
      int shortfallCount = knightReductionAmount - BattleArmy2.Knight.Count;
      BattleArmy2.Knight.Count = 0;
      BattleArmy2.Militiaman.Count -= (militiamanReductionAmount + shortfallCount);
    } else if(knightReductionAmount <= BattleArmy2.Knight.Count && (militiamanReductionAmount > BattleArmy2.Militiaman.Count)) {
      int shortfallCount = militiamanReductionAmount - BattleArmy2.Militiaman.Count;
      BattleArmy2.Knight.Count -= (knightReductionAmount + shortfallCount);
      BattleArmy2.Militiaman.Count = 0;
    }
  }

  //退却処理
  public void PullArmies1()
  {
    Units1.ForEach(unit => unit.帰還());
  }

  public void PullArmies2()
  {
    Units2.ForEach(unit => unit.帰還());
  }

  public bool IsArmies1全滅()
  {
    // If Armies1 is empty, TrueForAll returns true, so such a side counts as wiped out.
    return Armies1.TrueForAll(army => army == null);
  }
  public bool IsArmies2全滅()
  {
    return Armies2.TrueForAll(army => army == null);
  }

  public void OnArmyDestroyed()
  {
    if(!IsArmies1全滅() && !IsArmies2全滅())
      return;
    // The surviving side's units are sent home with 帰還 only when the wiped-out side's clan differs
    // from Position.DependentClan(); the battle is destroyed in either case.
    var positionClan = Position.DependentClan();
    if (IsArmies1全滅() && Clan1 != positionClan)
      Armies2.ForEach(army => army.Units.ForEach(unit => unit.帰還()));
    else if (IsArmies2全滅() && Clan2 != positionClan)
      Armies1.ForEach(army => army.Units.ForEach(unit => unit.帰還()));
    Destroy();
  }

  public override string ToString()
  {
    return "Id : " + Id + " Position : " + this.Position.Name + " Clan1 : " + Clan1.Lord().Name + " Clan2 : " + Clan2.Lord().Name + " Clan1.Count : " + Units1.Sum(unit => unit.兵士数) + " Clan2.Count : " + Units2.Sum(unit => unit.兵士数);
  }

  static int NextId()
  {
    if(data.Count == 0)
      return 1;

    // Largest Id plus one, taken over the full stored list including records All filters out: Ids
    // 1, 2, 5 give 6.
    return data.OrderBy(element => element.Id * -1).First().Id + 1;
  }

  void CreateBattleArmy2()
  {
    // Each arm's count is the sum of 兵士数 over the side's units whose Arm is of that type; units of
    // any other arm type are counted in neither.
    MilitiamanUnit2 = new MilitiamanUnit(Clan.Find(ClanId2), UnitIds2.ConvertAll(id => Unit.Find(id)).FindAll(unit => unit.Arm is Militiaman).Sum(unit => unit.兵士数));
    KnightUnit2 = new KnightUnit(Clan.Find(ClanId2), UnitIds2.ConvertAll(id => Unit.Find(id)).FindAll(unit => unit.Arm is Knight).Sum(unit => unit.兵士数));
    BattleArmy2 = new BattleArmy(MilitiamanUnit2, KnightUnit2);
  }

  void CreateBattleArmy1()
  {
    MilitiamanUnit1 = new MilitiamanUnit(Clan.Find(ClanId1), UnitIds1.ConvertAll(id => Unit.Find(id)).FindAll(unit => unit.Arm is Militiaman).Sum(unit => unit.兵士数));
    KnightUnit1 = new KnightUnit(Clan.Find(ClanId1), UnitIds1.ConvertAll(id => Unit.Find(id)).FindAll(unit => unit.Arm is Knight).Sum(unit => unit.兵士数));
    BattleArmy1 = new BattleArmy(MilitiamanUnit1, KnightUnit1);
  }
}
