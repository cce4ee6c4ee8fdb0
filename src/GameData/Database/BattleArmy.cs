/*
 * Serializable pairing of a militia BattleUnit and a knight BattleUnit. Count and the two power
 * totals are sums over both units. They are marked XmlIgnore, so only the two units are written.
 * Both units must be set before any total is read.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class BattleArmy
{
    /// <summary>
    /// XmlSerializer needs a parameterless constructor.
    /// </summary>
    public BattleArmy() { }
    public BattleArmy(BattleUnit militiaman, BattleUnit knight)
    {
        this.Militiaman = militiaman;
        this.Knight = knight;
    }

    [XmlIgnore]
    public int Count { get { return Militiaman.Count + Knight.Count; } }

    [XmlIgnore]
    public int AttackPower { get { return Militiaman.AttackPower + Knight.AttackPower; } }
    [XmlIgnore]
    public int DeffencePower { get { return Militiaman.DeffencePower + Knight.DeffencePower; } }

    public BattleUnit Militiaman { get; set; }
    public BattleUnit Knight { get; set; }
}
