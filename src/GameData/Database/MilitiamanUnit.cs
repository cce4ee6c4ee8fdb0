/*
 * Computes a side's militiaman strength in battle: attack is count times 1, tripled when the clan
 * has クロスボウ; defence is count times 0.5 truncated, so 5 militiamen defend with 2.
 */
using System;
[Serializable]
public class MilitiamanUnit : BattleUnit
{
  public MilitiamanUnit() {}

  public MilitiamanUnit(Clan clan, int count)
  {
    this.Clan = clan;
    Count     = count;
  }
  public Clan Clan { get; set; }
  
  [System.Xml.Serialization.XmlIgnoreAttribute]
  public override int AttackPower
  {
    get
    {
      var result = Count * new Militiaman().AttackPower;
      if (Clan.Is技術開発済(Technology.Kinds.クロスボウ)) {
        result *= 3.0f;
      }
      return (int)result;
    }
  }
  
  [System.Xml.Serialization.XmlIgnoreAttribute]
  public override int DeffencePower
  {
    get
    {
      var result = Count * new Militiaman().DeffencePower;
      return (int)result;
    }
  }
}
