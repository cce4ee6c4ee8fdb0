/*
 * Abstract serializable battle unit that holds a soldier count. Each subclass defines its attack
 * and defence power. ReflectDamage writes the remaining soldiers back onto the game's Unit
 * objects, split evenly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[Serializable]
public abstract class BattleUnit
{
    public BattleUnit() { }

    private int _Count;
    /// <summary>
    /// A negative value is stored as 0. For example, setting -5 gives 0.
    /// </summary>
    public int Count { get { return _Count; } set { _Count = value; if (_Count < 0) { _Count = 0; } } }

    [XmlIgnore]
    public abstract int AttackPower { get; }
    [XmlIgnore]
    public abstract int DeffencePower { get; }

    // 入力されたUnitsに、残り兵士数を基に兵士数をセットする。
    public void ReflectDamage(List<Unit> units)
    {
        // Returning early on an empty list also avoids dividing by zero below.
        if (units.IsEmpty())
        {
            return;
        }

        // The count is split evenly and the first unit gets the remainder. For example, 10
        // soldiers over 3 units gives 4, 3 and 3.
        var 一部隊当たり兵士数 = Count / units.Count;
        var 端数 = Count % units.Count;

        units.ForEach(
            (unit) => { unit.兵士数 = 一部隊当たり兵士数; });

        units.First().兵士数 += 端数;
    }
}
