/*
 * Sends an army against another clan's position. IsTriedToExecute must run before Execute: it
 * stores attackingTarget and necessaryCount in fields, and ExecuteCommand later reads them to
 * rebuild the route and create the army. When the clan is itself aimed at, it plans an
 * interception and tries troop estimates in turn. Otherwise it plans an invasion, which needs
 * enough troops, three months of upkeep in money and a random roll. The cost is always 0, so
 * Execute spends nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class 戦争準備Command : ClanCommand
{
    /// <summary>
    /// An attack needs available soldiers of at least 1.5 times the target's siege requirement. For
    /// example, 包囲必要人数 100 needs at least 150.
    /// </summary>
    private readonly float 攻撃対象拠点包囲必要人数の係数 = 1.5f;
    /// <summary>
    /// Before an invasion the clan must hold money for this many months of the planned units'
    /// upkeep.
    /// </summary>
    private readonly float 攻撃時維持費月数 = 3.0f;
    /// <summary>
    /// Months of upkeep checked in an interception, but only when monthly tax falls short of total
    /// upkeep.
    /// </summary>
    private readonly float 迎撃時維持費月数 = 3.0f;
    /// <summary>
    /// Percentage threshold, compared against the random roll in 攻撃出兵.
    /// </summary>
    private readonly int 攻撃確率 = 50;

    public 戦争準備Command(Clan target)
    {
        this.Target = target;
    }

    public Clan Target { get; private set; }

    public override string GetTooltipString()
    {
        return "他勢力の拠点に出兵します。";
    }
    public override bool CanUseButton()
    {
        if(Target == Global.Player)
        {
            // The player's button stays enabled without checking for a target.
            return true;//プレイヤの場合、包囲必要人数が足りてなくても選択できる。
        }

        // For AI clans the button is enabled only when a target exists. IsTriedToExecute
        // dereferences the target it fetches, so it depends on this check having passed.
        var 攻撃対象 = Target.DecideAttackingTarget();
        if (攻撃対象 == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// These fields carry the plan from IsTriedToExecute to ExecuteCommand.
    /// </summary>
    Position attackingTarget;
    int necessaryCount;
    public override bool IsTriedToExecute()
    {
        attackingTarget = Target.DecideAttackingTarget();

        //防衛戦争
        if (Target.IsAimed())
        {
            return 迎撃出兵();
        }
        //侵攻戦争
        else
        {
            return 攻撃出兵();
        }

    }

    bool 攻撃出兵()
    {
        // This count is only the threshold for the check below. It is replaced afterwards.
        necessaryCount = attackingTarget.包囲必要人数;

        // Sums the attack soldiers of every position that can send troops against this target.
        var 出兵可能人数 = Target.出兵可能拠点(attackingTarget).Sum(position => position.攻撃用兵士数);

        if (necessaryCount * 攻撃対象拠点包囲必要人数の係数 > 出兵可能人数)
        {
            return false;
        }

        // Once the threshold passes, the plan uses every available soldier instead of the siege
        // requirement.
        necessaryCount = 出兵可能人数;

        var 出兵ルート = Target.GetPositionsForNecessaryCount(attackingTarget, necessaryCount);
        // These units exist only to total their upkeep. The real army is built later in
        // ExecuteCommand.
        var 出兵部隊 = 出兵ルート.ConvertAll<Unit>((position) =>
        {
            return new Unit(position.Id, position.攻撃用兵士数, position.GetArm(), Position.CreateShortestRoot(position));
        });
        var 部隊維持費の合計 = 出兵部隊.Sum(unit => unit.維持費);

        if (Target.IsNotEnoughMoney((int)(部隊維持費の合計*攻撃時維持費月数)))
        {
            return false;
        }

        // Random.Range(int, int) leaves out the upper bound, so this gives 1 to 99. An attack goes
        // ahead on 1 to 49, which is 49 of the 99 values.
        var 攻撃参加確率 = UnityEngine.Random.Range(1, 100);
        if (攻撃参加確率 >= 攻撃確率)
        {
            return false;
        }

        return true;
    }

    bool 迎撃出兵()
    {
        //単純な自領内もしくは侵攻時の出兵人数は、AimedKnightUnitAttackCount
        //で良いが、迎撃時計画では敵勢力が自領内の出兵人数○割りの部隊を編成し攻撃してくる予定という情報を
        //使い、敵勢力が攻撃し終わった後も何らかの守備部隊が自領内に残るようアルゴリズムを変える。
        //つまり、敵勢力の攻撃部隊数/2を足す。それでも危険なら更に+Xする。

        //兵数増加戦略
        List<Func<int>> getAmbushNecessaryCounts = GetAmbushNecessaryCounts();

        // Tries the estimates in list order and commits to the first one that gives a non-empty
        // route and passes the money test. necessaryCount keeps the value of the last estimate
        // tried. If every estimate fails, it returns false.
        foreach (var getAmbushNecessaryCount in getAmbushNecessaryCounts)
        {
            necessaryCount = getAmbushNecessaryCount();

            var 出撃ルート = Target.GetPositionsForNecessaryCount(attackingTarget, necessaryCount);
            if (出撃ルート.IsEmpty())
            {
                continue;
            }

            var 出兵部隊 = 出撃ルート.ConvertAll<Unit>((position) =>
            {
                return new Unit(position.Id, position.攻撃用兵士数, position.GetArm(), Position.CreateShortestRoot(position));
            });
            var 部隊維持費の合計 = 出兵部隊.Sum(unit => unit.維持費);

            // An estimate is skipped only when both hold: tax is below total upkeep and the clan
            // cannot pay three months of these units. A clan whose tax covers its upkeep always
            // passes.
            if (Target.MonthTax() < Target.全維持費 && Target.IsNotEnoughMoney((int)(部隊維持費の合計 * 迎撃時維持費月数)))
            {
                continue;
            }

            return true;
        }
        return false;
    }

    List<Func<int>> GetAmbushNecessaryCounts()
    {
        // Estimate 1: aimed knights plus all aimed militia. Estimate 2: aimed knights plus half of
        // that militia, rounded down by integer division. Estimate 3: every attack soldier the
        // target's clan could send against this position.
        var recommendNecessaryCounts = new List<Func<int>>()
        {
            () =>
            {
                var 推奨進軍兵数 = 0;

                推奨進軍兵数 = attackingTarget.AimedKnightUnitAttackCount();
                推奨進軍兵数 += attackingTarget.AimedAttackUnits().FindAll(unit => unit.Arm is Militiaman).Sum(unit => unit.兵士数);
                return 推奨進軍兵数;
            }
            ,
            () =>
            {
                var 推奨進軍兵数 = 0;

                推奨進軍兵数 = attackingTarget.AimedKnightUnitAttackCount();
                推奨進軍兵数 += attackingTarget.AimedAttackUnits().FindAll(unit => unit.Arm is Militiaman).Sum(unit => unit.兵士数) / 2;
                return 推奨進軍兵数;
            },
            () =>
            {
                //背水の陣(全兵士数 - 守備用兵士数) 敵が弱い場合に突然出兵するバグがあり以下でパッチ
                var 総兵士数 = 0;
                var 攻撃対象勢力 = attackingTarget.DependentClan();

                総兵士数 = 攻撃対象勢力.出兵可能拠点(attackingTarget).Sum(position => position.攻撃用兵士数);
                return 総兵士数;
            }
        };

        return recommendNecessaryCounts;
    }

    public override string ToString()
    {
        return Target.Lord().Name + ":戦争準備";
    }

    protected override void Before費用算出()
    {
        base.Before費用算出();
    }
    protected override int 費用算出()
    {
        return 0;
    }
    protected override void ExecuteCommand(int 費用)
    {
        // The route is recomputed from the stored target and count, not reused from
        // IsTriedToExecute.
        var 出撃ルート = Target.GetPositionsForNecessaryCount(attackingTarget, necessaryCount);

        //ClanがPositioncの出兵可能兵数分の部隊を出兵する
        Army.CreateArmyAndUnits(Target, attackingTarget, 出撃ルート);
    }
}
