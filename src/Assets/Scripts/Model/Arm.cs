/*
 * Abstract base for troop kinds, with Militiaman and Knight as the concrete types. Each one
 * supplies a name, stationing and war costs, movement, attack and defence as computed properties,
 * which are excluded from XML serialization.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public abstract class Arm
{
    ///<summary>XMLシリアライズ不可能なので使わないこと</summary>
    public static readonly Type[] types = new Type[] {typeof(Arm), typeof(Militiaman), typeof(Knight)};

    /// <summary>
    /// ArmKind lists the same two kinds as the concrete subclasses.
    /// </summary>
    public enum ArmKind{Militiaman, Knight}

    /*------------------- constructors ------------------*/
    protected Arm(){}

    /*---------------------- accessors -------------------*/

    [XmlIgnore]
    public abstract string Name { get; }

    /// <summary>
    /// 駐留コスト
    /// </summary>
    [XmlIgnore]
    public abstract float ordinaryCost { get; }

    /// <summary>
    /// 出兵コスト
    /// </summary>
    [XmlIgnore]
    public abstract float warCost { get; }

    /// <summary>
    /// 移動力
    /// </summary>
    [XmlIgnore]
    public abstract float MigrationLength { get; }

    /// <summary>
    /// 攻撃力
    /// </summary>
    [XmlIgnore]
    public abstract float AttackPower { get; }

    /// <summary>
    /// 防御力
    /// </summary>
    [XmlIgnore]
    public abstract float DeffencePower { get; }
}
