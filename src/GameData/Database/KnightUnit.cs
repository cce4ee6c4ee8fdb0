/*
 * Computes a side's knight strength in battle from its soldier count: attack is count times 6,
 * raised by half when the clan has 鉄製長剣, so 10 knights give 90; defence is count times 3, raised
 * by half with カイトシールド.
 */
using System;
[Serializable]
public class KnightUnit : BattleUnit
{
  public KnightUnit() {}

  public KnightUnit(Clan clan, int count)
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
      float result = (int)(Count * new Knight().AttackPower);
      if (Clan.Is技術開発済(Technology.Kinds.鉄製長剣)) {
        result *= 1.5f;
      }
      return (int)result;
    }
  }
  
  [System.Xml.Serialization.XmlIgnoreAttribute]
  public override int DeffencePower
  {
    get
    {
      var result = Count * new Knight().DeffencePower;
      if (Clan.Is技術開発済(Technology.Kinds.カイトシールド)) {
        result *= 1.5f;
      }
      return (int)result;
    }
  }
}
