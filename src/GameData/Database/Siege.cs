/*
 * Runs one siege of a position: each instance holds the attacking armies and units, the defending
 * knight and militia counts, a 0..100 resistance share and a per-command counter. All instances,
 * including deleted ones, live in one static list. The constructor appends itself to that list, so
 * InitializeFromLoad or InitializeFromStart must run before any siege is created. The commands
 * combine random rolls with values derived from troop ratios, wall size and clan technologies,
 * apply casualties to both sides and lower the resistance share. On a win they call 降伏, which
 * records a SiegeResult, hands the position to the attacking clan, sends units home and destroys
 * the siege. IsEnded turns true once any Result is set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

[System.Serializable]
public class Siege : ActiveRecordBase
{
    /// <summary>
    /// Shared store for every siege, deleted or not. InitializeFromLoad or InitializeFromStart sets
    /// it, the full constructor appends to it, and All filters out entries whose IsDeleted() is
    /// true.
    /// </summary>
    private static List<Siege> data;
    public static List<Siege> All { get { return data.FindAll(siege => siege.IsDeleted() == false); } }
    public static List<Siege> AllWithDeleted { get { return data;} }
    /// <summary>
    /// Backing field for 抗戦派割合; in this class it is written only through that property's clamp.
    /// </summary>
    private int _抗戦派割合;
    /// <summary>
    /// Both constructors seed the keys 強襲, 降伏勧告, 調略 and 撤退 at zero, and each command increments its
    /// own key with the indexer.
    /// </summary>
    public SerializableDictionary<string, int> コマンド実行回数;

    // 定数
    private readonly float 強襲成功確率増減割合;

    // DB parameter
    public int Id { get; set; }
    /// <summary>包囲する側</summary>
    public int AttackClanId { get; set; }

    /// <summary>包囲する側</summary>
    [XmlIgnore]
    public Clan AttackClan { get { return Clan.FindWithDeleted(AttackClanId); } }

    /// <summary>包囲される側</summary>
    public int DeffenceClanId { get; set; }

    /// <summary>包囲される側</summary>
    [XmlIgnore]
    public Clan DeffenceClan { get { return Clan.FindWithDeleted(DeffenceClanId); } }

    /// <summary>
    /// TargetPosition, 城壁規模 and 包囲必要人数 are looked up again from this id on every access, so they
    /// follow the position's current values.
    /// </summary>
    public int TargetPositionId { get; set; }

    [XmlIgnore]
    public Position TargetPosition { get { return Position.Find<Position>(TargetPositionId); } }

    /// <summary>
    /// The first id decides the attacking clan in the constructor and the occupying clan in 降伏.
    /// ArrivedArmies maps the ids through Army.Find, and the code checks the results for null to
    /// find armies that are gone.
    /// </summary>
    public List<int> ArrivedArmyIds { get; set; }

    [XmlIgnore]
    public List<Army> ArrivedArmies { get { return ArrivedArmyIds.ConvertAll(armyId => Army.Find(armyId)); } }

    /// <summary>
    /// 攻撃側民兵人数 and 攻撃側騎士人数 sum 兵士数 over these ids by Arm type, so a unit whose Arm is neither
    /// Militiaman nor Knight adds nothing.
    /// </summary>
    public List<int> ArrivedUnitIds { get; set; }

    [XmlIgnore]
    public int 守備兵数 { get { return 守備側騎士数 + 守備側民兵数; } }
    public int 守備側騎士数 { get; set; }
    public int 守備側民兵数 { get; set; }


    /// <summary>
    /// The multiplier switches handle sizes 1 to 3; any other value leaves the value they scale
    /// unchanged.
    /// </summary>
    [XmlIgnore]
    public int 城壁規模 { get { return Position.Find<Position>(TargetPositionId).城壁規模; } }

    /// <summary>
    /// 抗戦派割合
    /// 実質的に兵の士気を表す
    /// </summary>
    public int 抗戦派割合
    {
        get { return _抗戦派割合; }
        // Every assignment is clamped into 0..100, e.g. -7 stores 0 and 130 stores 100.
        set
        {
            _抗戦派割合 = value;
            if (_抗戦派割合 > 100)
            {
                _抗戦派割合 = 100;
            }
            if (_抗戦派割合 < 0)
            {
                _抗戦派割合 = 0;
            }
        }
    }
    /// <summary>
    /// Stays within 0..100 because the share it mirrors is clamped. 強襲 treats 100 as surrender, and
    /// 降伏勧告 needs at least 50.
    /// </summary>
    [XmlIgnore]
    public int 降伏派割合 { get { return 100 - 抗戦派割合; } }

    [XmlIgnore]
    public int 包囲必要人数 { get { return TargetPosition.包囲必要人数; } }
    /// <summary> 攻囲戦期間</summary>
    public int 攻囲戦期間 { get; set;}
    /// <summary>戦闘の終了によりセットされる</summary>
    public SiegeResult Result { get; set; }

    [XmlIgnore]
    public int 攻撃側民兵人数
    {
        // The units are resolved each time, so the total reflects 兵士数 after earlier casualties.
        get { return Unit.FindbyIds(ArrivedUnitIds).FindAll(unit => unit.Arm is Militiaman).Sum(unit => unit.兵士数); }

    }

    [XmlIgnore]
    public int 攻撃側騎士人数
    {
        get { return Unit.FindbyIds(ArrivedUnitIds).FindAll(unit => unit.Arm is Knight).Sum(unit => unit.兵士数); }
    }

    /// <summary>
    /// IsBesieged compares this with 包囲必要人数, and 戦力差指数算出(true) compares it with 守備兵数.
    /// </summary>
    [XmlIgnore]
    public int 攻撃兵数 { get { return 攻撃側民兵人数 + 攻撃側騎士人数; } }

    /// <summary>
    /// Recomputed on each read from current troop counts, so within one 強襲 the fall roll sees the
    /// value after that command's casualties.
    /// </summary>
    [XmlIgnore]
    public int 強襲成功確率 { get { return 強襲成功確率算出(); } }

    /// <summary>
    /// Takes the saved siege list. datum is read without a check, so callers must pass one.
    /// </summary>
    public static void InitializeFromLoad(StoreDatum datum = null)
    {
        data = datum.Sieges;
    }

    /// <summary>
    /// Clears the static initializeData list and installs that same list object as data.
    /// </summary>
    public static void InitializeFromStart()
    {
        initializeData.Clear();
        data = initializeData;
    }

    /// <summary>
    /// Empties the current list in place, and does nothing if no initializer has run yet.
    /// </summary>
    public static void ClearData()
    {
        if (data != null)
        {
            data.Clear();
        }
    }

    /// <summary>
    /// Returns the first non-deleted siege aimed at the named position, or null when none matches.
    /// </summary>
    public static Siege FindByPositionName(string name)
    {
        Position target = Position.FindByName<Position>(name);
        return All.Find(siege => siege.TargetPositionId == target.Id);
    }

    /// <summary>
    /// Same lookup over deleted sieges too, so an ended siege at the position can still be found.
    /// </summary>
    public static Siege FindByPositionNameWithDeleted(string name)
    {
        Position target = Position.FindByName<Position>(name);
        return AllWithDeleted.Find(siege => siege.TargetPositionId == target.Id);
    }

    /// <summary>
    /// Ordering by Id * -1 puts the largest id first, deleted entries included. Ids 1, 4 and 2 give
    /// 5, and an empty list gives 1.
    /// </summary>
    private static int NextId()
    {
        if (data.Count == 0) return 1;
        return data.OrderBy(element => element.Id * -1).First().Id + 1;
    }

    /// <summary>
    /// Sets the same constant and command counters as the full constructor, but assigns no Id,
    /// target or troops and does not add itself to data.
    /// </summary>
    public Siege()
    {
        ///-------------
        // 定数
        ///-------------
        this.強襲成功確率増減割合 = 0.5f;

        ///-------------
        // 行動記録を保持する連想配列
        ///-------------
        コマンド実行回数 = new SerializableDictionary<string, int>
        {
            { "強襲", 0 },
            { "降伏勧告", 0 },
            { "調略", 0 },
            { "撤退", 0 }
        };
    }

    /// <summary>
    /// Order matters here. TargetPositionId and ArrivedUnitIds must be set before 世論初期化 runs,
    /// because it reads IsBesieged and 城壁規模 through them. armyIds must be non-empty, since First()
    /// gives the attacking clan. The lists are stored without copying, so AddArmy and AddUnit later
    /// change the caller's lists too.
    /// </summary>
    public Siege(int targetPositionId, List<int> armyIds, List<int> unitIds)
    {
        ///-------------
        // 定数
        ///-------------
        this.強襲成功確率増減割合 = 0.5f;

        ///-------------
        // 行動記録を保持する連想配列
        ///-------------
        コマンド実行回数 = new SerializableDictionary<string, int>
        {
            { "強襲", 0 },
            { "降伏勧告", 0 },
            { "調略", 0 },
            { "撤退", 0 }
        };

        ///-------------
        // 外から与えられたプロパティ
        ///-------------
        Id = NextId();
        TargetPositionId = targetPositionId;
        ArrivedArmyIds = armyIds;
        ArrivedUnitIds = unitIds;

        ///--------------
        // 守備側情報の初期化
        ///--------------
        if (TargetPosition is Castle)
        {
            // A Castle starts with its 攻撃用兵士数 as knights, a City has no knights, and any other
            // position type leaves both counts at zero.
            守備側騎士数 = TargetPosition.攻撃用兵士数;
            守備側民兵数 = TargetPosition.守備用民兵数;
        }
        else if (TargetPosition is City)
        {
            守備側騎士数 = 0;
            守備側民兵数 = TargetPosition.守備用民兵数;
        }

        ///--------------
        ///  世論の初期化
        ///--------------
        抗戦派割合 = 世論初期化();

        ///--------------
        //AttackClan and DeffenceClanを初期化
        ///--------------
        AttackClanId = Army.Find(armyIds.First()).ClanId;
        // The defender is whichever clan owns the target when the siege begins.
        DeffenceClanId = Position.Find<Position>(targetPositionId).DependentClanId;

        ///-------------
        //dataに自身を追加
        ///-------------
        data.Add(this);
    }

    /// <summary>
    /// InitializeFromStart clears this list and installs it as data.
    /// </summary>
    private static List<Siege> initializeData = new List<Siege>();

    #region コマンド

    /// <summary>
    /// Sets defending knights to zero and leaves militia untouched.
    /// </summary>
    public void 騎士出陣時減少()
    {
        守備側騎士数 = 0;
    }

    /// <summary>
    /// No duplicate check is made, so the same army id can be listed twice.
    /// </summary>
    public void AddArmy(int armyId)
    {
        ArrivedArmyIds.Add(armyId);
    }

    public void AddArmies(List<int> armyIds)
    {
        armyIds.ForEach(armyId => AddArmy(armyId));
    }

    /// <summary>
    /// As with armies, ids are appended without a duplicate check.
    /// </summary>
    public void AddUnit(int unitId)
    {
        ArrivedUnitIds.Add(unitId);
    }

    public void AddUnits(List<int> unitIds)
    {
        unitIds.ForEach(unitId => AddUnit(unitId));
    }


    /// <summary>世論初期化</summary>
    /// <returns>世論の初期化した形の割合</returns>
    int 世論初期化()
    {
        // Picks a base share from how far the attack exceeds 包囲必要人数, scales it by wall size and
        // caps it at 100. With 包囲必要人数 100 and 600 attackers, 600 is not over 1000 but is over 500,
        // giving 40; walls of size 3 raise that to 60. An unbesieged target with walls of size 3
        // gives 90 × 1.5 = 135, which is capped to 100.
        float 世論割合 = 0;

        // まだ包囲されてない場合、守備側が圧倒的優勢。
        if (IsBesieged() == false)
        {
            世論割合 = 90;
        }
        else
        {
            ///包囲された場合は攻撃兵数と包囲必要人数の比で決まる
            if (攻撃兵数 > 包囲必要人数 * 10)
            {
                世論割合 = 10;
            }
            else if (攻撃兵数 > 包囲必要人数 * 5)
            {
                世論割合 = 40;
            }
            else if (攻撃兵数 > 包囲必要人数 * 2)
            {
                世論割合 = 60;
            }
            else
            {
                世論割合 = 70;
            }
        }
        switch (城壁規模)
        {
            case 1: 世論割合 *= 1; break;
            case 2: 世論割合 *= 1.2f; break;
            case 3: 世論割合 *= 1.5f; break;
        }
        if (世論割合 > 100) 世論割合 = 100;
        return (int)世論割合;
    }

    /// <summary> 戦力と城壁から攻撃成功確率を算出します。</summary>
    private int 強襲成功確率算出()
    {
        // A finished siege always reports a 0% chance.
        if (IsEnded())
        {
            return 0;
        }
        // isAll is false, so only attacking militia are compared with the defenders and knights do
        // not raise the assault chance.
        float 戦力差係数 = 戦力差指数算出(false);

        switch (城壁規模)
        {
            case 1: 戦力差係数 *= 0.9f; break;
            case 2: 戦力差係数 *= 0.75f; break;
            case 3: 戦力差係数 *= 0.6f; break;
        }

        // Because of the else-if chain only the best of the three siege engines applies. A
        // defender with クロスボウ then removes a fifth of the value.
        if (AttackClan.Is技術開発済(Technology.Kinds.トレバシェット))
        {
            戦力差係数 *= 2;
        }
        else if (AttackClan.Is技術開発済(Technology.Kinds.カタパルト))
        {
            戦力差係数 *= 1.4f;
        }
        else if (AttackClan.Is技術開発済(Technology.Kinds.バリスタ))
        {
            戦力差係数 *= 1.2f;
        }
        if (TargetPosition.DependentClan().Is技術開発済(Technology.Kinds.クロスボウ))
        {
            戦力差係数 *= 0.8f;
        }

        // Worked example: militia at 5x the defenders gives 0.7. Walls of size 2 make that 0.525,
        // カタパルト makes it 0.735, and the 0.5 factor gives 0.3675, which rounds to 37.
        戦力差係数 *= 強襲成功確率増減割合;

        if (戦力差係数 > 1)
        {
            戦力差係数 = 1;
        }

        return (int)System.Math.Round(戦力差係数 * 100);
    }


    /// <summary>
    /// 攻守の兵数差から戦力差指数を算出します
    /// </summary>
    /// <param name="isAll">全部隊考慮するかどうか</param>
    private float 戦力差指数算出(bool isAll)
    {
        // Maps the attacker-to-defender ratio onto steps: at least 20x gives 0.95, 10x gives 0.8,
        // 5x gives 0.7, parity gives 0.5 and anything below gives 0. With no defenders left every
        // threshold is 0, so any attacker count gives 0.95.
        float 攻撃側戦力 = 0f;
        int 攻撃数 = isAll ? 攻撃兵数 : 攻撃側民兵人数;
        if (攻撃数 >= 守備兵数 * 20) 攻撃側戦力 = 0.95f;
        else if (攻撃数 >= 守備兵数 * 10) 攻撃側戦力 = 0.8f;
        else if (攻撃数 >= 守備兵数 * 5) 攻撃側戦力 = 0.7f;
        else if (攻撃数 >= 守備兵数) 攻撃側戦力 = 0.5f;
        else 攻撃側戦力 = 0.0f;

        return 攻撃側戦力;

    }
    #region 条件のレビューメソッド

    /// <summary>包囲成功確認</summary>
    public bool IsBesieged()
    {
        // Recomputed from current unit sizes, so casualties to attacking units can end an existing
        // encirclement.
        return 攻撃兵数 >= 包囲必要人数;
    }

    /// <summary>包囲失敗確認</summary>
    public bool isNotBesieged()
    {
        return !IsBesieged();
    }

    #endregion

    #region コマンド

    /// <summary>[包囲攻撃しかける]</summary>
    public CommandResult 包囲攻撃()
    {
        // The period grows on every call, even when the encirclement check below returns at once.
        // 調略成功確率算出 reads it to raise its chance over time.
        攻囲戦期間++;
        ///-------------
        ///コマンドは包囲が成功してない場合実行不可
        ///-------------
        if ( ! IsBesieged())
        {
            return new CommandResult(false, false, 0, 0, 0);
        }

        //攻撃側戦力算出
        float 攻撃戦力 = 戦力差指数算出(true);

        //守備兵被害算出
        int 守備兵被害 = 守備兵被害算出(攻撃戦力, 0.05f);

        //攻撃側一部隊毎の被害算出
        int 部隊当たり民兵被害 = 攻撃側一部隊当たりの被害算出(攻撃戦力, 0.05f);

        // All three helpers change state as well as returning values. Defender losses are applied
        // before attacker losses, and both feed the resistance drop.
        int 抗戦派割合変動値 = 抗戦派割合変動値算出(守備兵被害, 部隊当たり民兵被害, 0.5f);

        ///----------------
        ///コマンドによる結果にて勝敗確認
        ///----------------

        // 勝利の判定
        // 守備兵が0になったらattackClanの勝利
        if (守備兵数 <= 0)
        {
            // 陥落 ends and destroys the siege, so the second flag of the result is true here.
            陥落();
            return new CommandResult(true, true, 守備兵被害, 部隊当たり民兵被害, 抗戦派割合変動値);
        }

        // 抗戦派がいなくなったら守備側の降伏
        if (抗戦派割合 <= 0)
        {
            降伏();
            return new CommandResult(true, true, 守備兵被害, 部隊当たり民兵被害, 抗戦派割合変動値);
        }
        return new CommandResult(true, false, 守備兵被害, 部隊当たり民兵被害, 抗戦派割合変動値);
    }

    private int 守備兵被害算出(float 効果係数, float 倍率 = 1.0f)
    {
        ///--------------
        ///定数
        ///----------------
        float 定数 = 0.12f;

        // Losses are 攻撃兵数 × 0.12 × 効果係数 × 倍率, truncated and capped at the garrison. For example,
        // 1000 attackers with 効果係数 0.7 and 倍率 0.05 give 4.2, so 4.
        int deffenceDefeat = (int)(攻撃兵数 * 定数 * 効果係数 * 倍率);
        if (守備兵数 < deffenceDefeat) deffenceDefeat = 守備兵数;
        deffenceDefeat = 守備兵数減少(deffenceDefeat);

        return deffenceDefeat;
    }

    /// <summary>
    /// When the loss exceeds the whole garrison, both counts go to zero and the original total is
    /// returned instead of the requested amount.
    /// </summary>
    private int 守備兵数減少(int 減少数)
    {
        // 守備側が全滅した場合に全滅した数を返す
        if ((守備側民兵数 + 守備側騎士数) < 減少数)
        {
            int 元の守備兵数 = 守備側民兵数 + 守備側騎士数;
            守備側騎士数 = 0;
            守備側民兵数 = 0;
            return 元の守備兵数;
        }

        // 都市の場合は民兵のみ
        if (TargetPosition is City)
        {
            守備側民兵数 -= 減少数;
            return 減少数;
        }

        // 城の場合は、騎士と民兵で1:5の比率で守備兵被害を分ける
        if (TargetPosition is Castle)
        {
            // Splits the loss one sixth to knights and the rest, including the remainder, to
            // militia. A loss of 20 gives 3 knights and 15 + 2 = 17 militia.
            int 減少騎士数 = 減少数 / 6;
            int 減少民兵数 = (減少数 / 6 * 5) + (減少数 % 6);

            // 城に騎士が足りなかった場合騎士が少ない分は兵卒で補う
            if (守備側騎士数 < 減少騎士数 && 守備側民兵数 >= 減少民兵数)
            {
                // The knights' shortfall moves onto the militia share, and the branch below does
                // the reverse for a militia shortfall.
                int 騎士不足分 = 減少騎士数 - 守備側騎士数;
                減少民兵数 += 騎士不足分;
                減少騎士数 = 守備側騎士数;
            }
            // 兵卒が足りなかった場合兵卒が少ない場合騎士で補う
            else if (守備側民兵数 < 減少民兵数 && 守備側騎士数 >= 減少騎士数)
            {
                int 兵卒不足分 = 減少民兵数 - 守備側民兵数;
                減少騎士数 += 兵卒不足分;
                減少民兵数 = 守備側民兵数;
            }
            
            守備側騎士数 -= 減少騎士数;
            守備側民兵数 -= 減少民兵数;
        }
        return 減少数;
    }

    /// <summary>
    /// Every attacking militia unit takes the same loss, (守備兵数 × 4) × (1 − 1.5 × 効果係数) × 倍率 divided
    /// by the total attacking militia, truncated, plus a random 1..4. The sum across units is
    /// returned. For example, 100 defenders, 効果係数 0.5, 倍率 0.05 and 2000 militia give 0.0025, which
    /// truncates to 0, so each unit loses only the random amount.
    /// </summary>
    private int 攻撃側一部隊当たりの被害算出(float 効果係数, float 倍率 = 1.0f)
    {
        ///----------
        ///攻撃側に民兵が参加していない場合、攻撃側の兵に被害はない
        ///----------
        List<Unit> militiamanUnits = Unit.FindbyIds(ArrivedUnitIds).FindAll(unit => (unit.Arm is Militiaman));
        // Returns before the random correction is drawn, so no roll is used when no militia are
        // present.
        if (militiamanUnits.IsEmpty())
            return 0;

        ///-----------
        /// 定数
        ///-----------
        int adjustment = UnityEngine.Random.Range(1, 5); //被害に足す乱数の補正値
        float 反撃倍率 = 4f;             //攻撃側に与えた被害の何倍の被害が返ってくるか。
        float 効果補正値1 = 1.5f;        //攻撃戦力による防衛戦力削減の影響度。　こちらを上げると排除されやすくなる代わりに、攻撃側が受ける反撃のダメージが小さくなる
        float 効果補正値2 = 1f;          //攻撃戦力自体にかけられる補正値。     こちらのみ上げると排除されやすくなるのみで、反撃ダメージの期待値は変わらない。

        ///--------------
        ///守備側兵数算出
        ///--------------
        float 守備戦力 = 守備兵数 * 反撃倍率;


        //守備側戦力の削減マイナス補正算出
        float 攻防差補正 = 1.0f - (効果係数 * 効果補正値1);


        //ユニットの総数に対する守備兵の補正算出
        float 合計攻撃兵数 = militiamanUnits.Sum(unit => unit.兵士数) * 効果補正値2;

        //攻撃側の一部隊に与える被害
        int 部隊当たり民兵被害 = (int)(守備戦力 * 攻防差補正 * 倍率 / 合計攻撃兵数) + adjustment;

        int 攻撃側全体の被害 = 0;

        //計算した被害数を適用する
        militiamanUnits.ForEach(unit =>
            {
                // A unit smaller than the loss records all its soldiers as lost and is destroyed.
                // Any other unit loses exactly the computed amount.
                if (unit.兵士数 < 部隊当たり民兵被害)
                {
                    unit.攻撃兵被害 = unit.兵士数;
                    unit.兵士数 = 0;
                    攻撃側全体の被害 += unit.攻撃兵被害;
                    unit.destroy();
                }
                else
                {
                    unit.攻撃兵被害 = 部隊当たり民兵被害;
                    unit.兵士数 -= 部隊当たり民兵被害;
                    攻撃側全体の被害 += unit.攻撃兵被害;
                }
            }
        );

        return 攻撃側全体の被害;
    }

    [System.Obsolete("unitがDestroyされた場合を考慮されてないので仕様不可　攻撃側一部隊当たりの被害算出()が全被害を返すようにしたのでそちらを使用してください")]
    private int 攻撃側全被害()
    {
        return Unit.FindbyIds(ArrivedUnitIds).Sum(unit => unit.攻撃兵被害);
    }

    /// <summary>
    /// The drop is log base 3 of (defender loss ÷ attacker loss) × 倍率, plus a random 1 or 2,
    /// truncated. It is at least 4, at most the current share, and is subtracted here before being
    /// returned. For example, losses of 27 against 3 with 倍率 0.5 give 1 + 1 or 2, which is then
    /// raised to 4.
    /// </summary>
    private int 抗戦派割合変動値算出(int 守備兵被害, int 部隊当たり攻撃兵被害, float 倍率 = 1.0f)
    {
        ///----------
        ///守備側兵に被害はでないので抗戦派割合に変動はない
        ///----------
        if (守備兵被害 == 0) return 0;

        // An attacker loss of zero counts as 1, so the ratio never divides by zero.
        int 攻撃側全被害 = (部隊当たり攻撃兵被害 <= 0 ? 1 : 部隊当たり攻撃兵被害);

        /// 守備側の被害が大きく、攻撃側の被害が小さい時ほど抗戦派割合が下がる
        float 被害比補正 = Mathf.Log(((float)守備兵被害 / (float)攻撃側全被害), 3.0f);
        int 抗戦派割合変動値 = (int)(被害比補正 * 倍率 + Random.Range(1, 3));

        if (抗戦派割合変動値 < 4)
            抗戦派割合変動値 = 4;

        // Capping at the current share makes the subtraction land exactly on 0 at most.
        if (抗戦派割合 < 抗戦派割合変動値)
            抗戦派割合変動値 = 抗戦派割合;

        抗戦派割合 -= 抗戦派割合変動値;
        return 抗戦派割合変動値;
    }

    /// <summary>[強襲をしかける場合]</summary>
    public CommandResult 強襲()
    {
        コマンド実行回数["強襲"]++;
        CommandResult result = null;
        // 効果係数 is taken before any casualties. A hit deals heavy defender losses (×2) and an
        // attacker loss ×10, lowers resistance ×5, and then makes a second roll for an immediate
        // fall.
        float 効果係数 = 強襲成功確率 / 100f;

        ///============
        /// 強襲成功
        ///============
        if (Is強襲成功(強襲成功確率))
        {
            // 守備兵被害算出
            int 守備兵被害 = 守備兵被害算出(効果係数, 2f);

            // 攻撃側一部隊当たりの兵の被害算出
            int 部隊当たり攻撃兵被害 = 攻撃側一部隊当たりの被害算出(効果係数, 10f);

            // 抗戦派割合変動値算出
            int 抗戦派割合変動値 = 抗戦派割合変動値算出(守備兵被害, 部隊当たり攻撃兵被害, 5f);

            //強襲陥落成功
            if (Is強襲陥落成功(強襲成功確率))
            {
                陥落();
                return new CommandResult(true, true, 守備兵被害, 部隊当たり攻撃兵被害, 抗戦派割合変動値);
            }
            result = new CommandResult(true, false, 守備兵被害, 部隊当たり攻撃兵被害, 抗戦派割合変動値); // Success
        }
        ///============
        /// 強襲失敗
        ///============
        else
        {
            // A miss deals slight defender losses (×0.1) and an attacker loss ×20, and leaves
            // resistance unchanged.
            int 守備兵被害 = 守備兵被害算出(効果係数, 0.1f);
            int 部隊当たり攻撃兵被害 = 攻撃側一部隊当たりの被害算出(効果係数, 20f);

            result = new CommandResult(false, false, 守備兵被害, 部隊当たり攻撃兵被害, 0); // Failure
        }

        ///----------------
        ///コマンドによる結果にて勝敗確認
        ///----------------

        //守備兵が0になったらattackClanの勝利
        if (守備兵数 <= 0)
        {
            // The fall, surrender and defeat checks run in that order after either path; the first
            // that holds ends the command.
            陥落();
            return result;
        }
        //降伏派割合が100を超えたらattackClanの勝利
        if (降伏派割合 >= 100)
        {
            降伏();
            return result;
        }

        // 自軍が全滅したら攻撃側の負け
        if (ArrivedArmies.TrueForAll(army => army == null))
        {
            // Sets only a defender win: the siege is not destroyed and units are not sent home.
            敗北();
            return result;
        }

        return result;
    }

    private bool Is強襲成功(float 成功確率)
    {
        // Integer Random.Range(1, 100) yields 1 to 99, so a chance of 0 never succeeds and 99 or
        // more always does.
        return (UnityEngine.Random.Range(1, 100) <= 成功確率);
    }

    private bool Is強襲陥落成功(float 成功確率)
    {
        // Integer halving turns the 1..99 roll into 0..49. A chance of 25 passes on rolls up to
        // 51, and any chance of 49 or more always passes.
        return (UnityEngine.Random.Range(1, 100) / 2 <= 成功確率);
    }

    /// <summary>[調略をしかける場合]</summary>
    public CommandResult 調略()
    {
        // The counter grows even when the attempt below fails.
        コマンド実行回数["調略"]++;

        // 調略失敗
        if (!Is調略成功())
        {
            return new CommandResult(false, false, 0, 0, 0);
        }

        // 調略成功した場合
        int 効果 = 調略効果算出();
        抗戦派割合 -= 効果;

        // 勝敗判定
        // 0になったら包囲側の勝利
        if (抗戦派割合 == 0)
        {
            // The clamping setter stops at 0 rather than going negative, so checking equality with
            // 0 is enough.
            降伏();
            return new CommandResult(true, true, 0, 0, 効果);
        }
        return new CommandResult(true, false, 0, 0, 効果);
    }


    private bool Is調略成功()
    {
        return Random.Range(1, 100) <= 調略成功確率算出();
    }

    /// <summary> 調略効果算出 </summary>
    /// <returns>抗戦派割合から減る量を返す</returns>
    private int 調略効果算出()
    {
        //効果量。3～10
        return UnityEngine.Random.Range(3, 11);
    }

    /// <summary> 戦力と籠城期間により調略の成功確率を算出します。</summary>
    private int 調略成功確率算出()
    {
        // Compares all attackers with the defenders, then scales by 攻囲戦期間. At 10x the ratio gives
        // 0.8, and a period of 13 raises it to 1.2, which is capped, so the chance is 100.
        if (!IsBesieged()) return 0;
        float 戦力差係数 = 戦力差指数算出(true);

        if (攻囲戦期間 > 24) 戦力差係数 *= 2;
        else if (攻囲戦期間 > 12) 戦力差係数 *= 1.5f;
        else if (攻囲戦期間 > 6) 戦力差係数 *= 1.3f;
        else if (攻囲戦期間 > 3) 戦力差係数 *= 1.1f;
        else 戦力差係数 *= 1.0f;


        if (戦力差係数 > 1) 戦力差係数 = 1;

        return (int)System.Math.Round(戦力差係数 * 100);
    }

    /// <summary>[降伏勧告をしかける場合]</summary>
    public CommandResult 降伏勧告()
    {
        コマンド実行回数["降伏勧告"]++;
        // 降伏成功
        if (Is降伏成功())
        {
            降伏();
            return new CommandResult(true, true, 0, 0, 0);
        }

        // 降伏失敗
        else
        {
            return new CommandResult(false, false, 0, 0, 0);
        }
    }

    private bool Is降伏成功()
    {
        if (!IsBesieged())
        {
            return false;
        }
        // Below 50 surrender never happens. Otherwise the 1..99 roll must not exceed 75% of the
        // share, e.g. 80 succeeds on rolls up to 60.
        if (降伏派割合 < 50)
        {
            return false;
        }
        return UnityEngine.Random.Range(1, 100) <= 降伏派割合 * 0.75f;
    }

    /// <summary> 戦闘を終了し攻撃側の勝利処理を行います。 </summary>
    public void 降伏()
    {
        ///--------------
        /// 攻囲戦の結果
        ///--------------
        Result = new SiegeResult(AttackClan.Id, DeffenceClan.Id, true);

        ///--------------
        // 占領
        ///--------------
        Position position = Position.Find<Position>(TargetPositionId);
        // The occupying clan comes from the first arrived army, which Army.Find must still
        // resolve.
        Army army = Army.Find(ArrivedArmyIds.First());
        position.ChangeDependentClanId(army.ClanId);

        // Checked after ownership changes hands: if Clan.Find no longer returns the defender, the
        // result records that the defender fell.
        if (Clan.Find(Result.DeffenceClan.Id) == null) //if has lost the territory
        {
            Result.IsDeffenceClanFalled = true;
        }

        ///-------------
        // 籠城兵士 を掃討時に増加させる
        ///-------------
        if (TargetPosition is Castle)
        {
            // Only the remaining defending militia go to 帰還時人口増加; knights do not.
            Castle castle = TargetPosition as Castle;
            castle.帰還時人口増加(守備側民兵数);
        }
        else if (TargetPosition is City)
        {
            City city = TargetPosition as City;
            city.帰還時人口増加(守備側民兵数);
        }
        // Units are sent home before the siege is destroyed. Result stays set, so IsEnded returns
        // true afterwards.
        this.帰還();
        this.Destroy();

    }

    /// <summary> 戦闘を終了し攻撃側の勝利処理を行います。 </summary>
    public void 陥落()
    {
        // Both outcomes use the same 降伏 handling.
        this.降伏();
    }

    /// <summary>[撤退を選んだ場合]</summary>
    public void 撤退()
    {
        コマンド実行回数["撤退"]++;
        // Records a defender win and sends units home, but does not destroy the siege.
        Result = new SiegeResult(AttackClan.Id, DeffenceClan.Id, false);
        帰還();
    }

    public void 敗北()
    {
        Result = new SiegeResult(AttackClan.Id, DeffenceClan.Id, false);
    }


    public void 帰還()
    {
        ///-----------
        ///攻囲戦に参加した部隊が存在する場合
        ///-----------
        //攻囲戦が終わる前にユニットが全滅する可能性があるのでエラーにしないようにします
        ArrivedArmies.Compact()
            .ForEach(army => army.Units.ForEach(unit => unit.帰還()));
    }

    #endregion
    #endregion

    public int Getコマンド実行回数(string commandName)
    {
        return コマンド実行回数[commandName];
    }

    public void コマンド実行回数クリア()
    {
        // Copies the keys with ToList first, so the loop does not enumerate the collection it
        // writes to.
        コマンド実行回数.Keys.ToList().ForEach(commandName => コマンド実行回数[commandName] = 0);
    }

    /// <summary>すでに攻囲戦が終結したか調査する</summary>
    /// <returns>終わっていたらTrue 継続中ならFalse</returns>
    public bool IsEnded()
    {
        return Result != null;
    }

    /// <summary>
    /// Unlike 敗北, this destroys the siege without setting a Result.
    /// </summary>
    public void OnArmyDestroyed()
    {
        //攻囲戦に参加した全ての部隊が全滅していたら、攻囲戦も終わる
        if (ArrivedArmies.TrueForAll(army => army == null))
        {
            Destroy();
        }
    }

    #region 等価演算子の実装
    /// <summary>
    /// Equal by reference, including both null. Exactly one null gives false, and otherwise Ids are
    /// compared. The object casts keep the null checks from calling this operator again.
    /// </summary>
    public static bool operator ==(Siege object1, Siege object2)
    {
        // 参照比較の場合はこれを使って比較
        // 参照比較の場合は「==」使ってはいけない。
        if (object.ReferenceEquals(object1, object2))
        {
            return true;
        }
        if ((object)object1 == null || (object)object2 == null)
        {
            return false;
        }

        return (object1.Id ==  object2.Id);
    }

    public static bool operator !=(Siege object1, Siege object2)
    {
        // 参照比較の場合はこれを使って比較
        // 参照比較の場合は「==」使ってはいけない。
        if (object.ReferenceEquals(object1, object2))
        {
            return false;
        }
        if ((object)object1 == null || (object)object2 == null)
        {
            return true;
        }

        return !(object1.Id == object2.Id);
    }
    #endregion

    /// <summary>
    /// Outcome record that 降伏, 撤退 and 敗北 set; its clans are resolved by id, deleted ones included.
    /// </summary>
    public class SiegeResult
    {

        public SiegeResult()
        {
        }

        public SiegeResult(int attackClanId, int deffenceClanId, bool isAttackVictory, bool isDeffenceClanFalled=false)
        {
            AttackClanId = attackClanId;
            DeffenceClanId = deffenceClanId;
            IsAttackVictory = isAttackVictory;
            IsDeffenceClanFalled = isDeffenceClanFalled;
        }

        public bool IsAttackVictory { get; set; }
        /// <summary>
        /// Derived, so exactly one of the two victory flags is true.
        /// </summary>
        public bool IsDeffenceVictory { get { return !IsAttackVictory; } }
        public bool IsDeffenceClanFalled { get; set; }

        public int AttackClanId { get; set; }
        public Clan AttackClan { get { return Clan.FindWithDeleted(AttackClanId); } }

        public int DeffenceClanId { get; set; }
        public Clan DeffenceClan { get { return Clan.FindWithDeleted(DeffenceClanId); } }
    }

    public class CommandResult
    {
        public CommandResult()
        {
        }

        /// <summary>
        /// IsSuccess reports whether the command's check or roll passed. IsSurrendered is true on
        /// the paths that return right after 降伏 or 陥落.
        /// </summary>
        public CommandResult(bool isSuccess, bool isSurrendered, int 守備兵被害, int 攻撃兵被害, int 抗戦派割合変動値)
        {
            IsSuccess = isSuccess;
            IsSurrendered = isSurrendered;
            this.守備兵被害 = 守備兵被害;
            this.攻撃兵被害 =  攻撃兵被害;
            this.抗戦派割合変動値 = 抗戦派割合変動値;
        }

        public bool IsSuccess { get; private set; }
        public bool IsSurrendered { get; private set; }
        public int 守備兵被害 { get; private set; }
        public int 攻撃兵被害 { get; private set; }
        public int 抗戦派割合変動値 { get; private set; }
    }
}
