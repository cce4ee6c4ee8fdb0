/*
 * Models a group of soldiers sent from a Position along a list of Positions, with its arrival
 * month derived from path length and the Arm's MigrationLength. All is null until one of the
 * Initialize methods runs. Save gives a unit its Id and appends it, and 帰還 or destroy remove it
 * and notify its Army. CreatePathsArrayPerMonth splits the path into one Transform array per
 * month, adding marker GameObjects where a month ends partway along a highway.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using UnityEngine;
using Bitverse.View;

[System.Serializable]
public class Unit {
    readonly bool debug = true;

    static List<Unit> initializeData = new List<Unit> ();
    static List<Unit> data;

    public static List<Unit> All {
        get { return data; }
        private set { data = value; }
    }

    public int Id { get; set; }

    public int ArmyId { get; set; }
    [XmlIgnore]
    public Army Army { get { return Army.Find (ArmyId); } }

    public int PositionId { get; set; }
    [XmlIgnore]
    public Position Position { get { return Position.Find<Position> (PositionId); } }

    public List<Position> Path { get; set; }
    public float PathDistance { get; set; }

    public int 兵士数 { get; set; }
    public Arm Arm { get; set; }
    [XmlIgnore]
    public int 維持費 { get { return (int)(兵士数 * Arm.warCost); } }
    public int 攻撃兵被害 { get; set; }

    public YM 出発年月 { get; set; }

    [XmlIgnore]
    public int 到着期間 { get { return (int)System.Math.Ceiling ((PathDistance / Arm.MigrationLength)); } }

    [XmlIgnore]
    public int 残到着期間 { get { return (出発年月.AddMonths (到着期間) - Global.CurrentYM); } }

    public Unit ()
    {
    }

    public Unit(int belongingToPositionId, List<Position> path)
    {
        // Soldiers and Arm come from the departing Position. Id stays 0 until Save, and ArmyId is
        // not set here.
        var position = Position.Find<Position> (belongingToPositionId);
        PositionId = position.Id;
        Path = path;
        出発年月 = Global.CurrentYM;
        兵士数 = position.攻撃用兵士数;
        Arm = position.GetArm ();
        PathDistance = global::Position.GetDistance (Path);
    }

    public Unit(int id, int belongingToPositionId, float pathDistance, YM 出発年月, int 兵士数, int armyId)
    {
        Id = id;
        PositionId = belongingToPositionId;
        this.出発年月 = 出発年月;
        this.兵士数 = 兵士数;
        // Position here is the property, which looks up PositionId, so PositionId must be assigned
        // before this line.
        Arm = Position.GetArm();
        PathDistance = pathDistance;
        ArmyId = armyId;
    }

    [System.Obsolete("旧コンストラクタ、おそらく兵士数を入力できる機能を付けた場合を想定したコンストラクタ、少なくとも今回は非推奨")]
    public Unit (int positionId, int count, Arm arm, List<Position> path)
    {
        PositionId = positionId;
        兵士数 = count;
        Arm = arm;
        Path = path;
        PathDistance = global::Position.GetDistance (Path);
        出発年月 = Global.CurrentYM;
    }

    public static void InitializeFromLoad (StoreDatum datum)
    {
        data = datum.Units;
    }

    public static void InitializeFromStart ()
    {
        initializeData.Clear();
        data = initializeData;
    }

    public static void ClearData ()
    {
        if (data != null) {
            data.Clear ();
        }
    }

    public string GameObjectName ()
    {
        return Position.Name + "部隊";
    }

    public void 帰還()
    {
        var destinationPosition = Position;
        // Knight soldiers go back to the position's 攻撃用兵士数. Other arms return a tenth as 人口 by
        // integer division; for example, 95 gives 9.
        if (Arm is global::Knight)
            destinationPosition.攻撃用兵士数 += 兵士数;
        else
            destinationPosition.人口 += 兵士数 / 10;
        
        destroy ();
    }

    public bool IsJustArrived()
    {
        // True only in the exact arrival month, whereas IsArrived stays true in every later month
        // as well.
        return Global.CurrentYM == 出発年月.AddMonths (到着期間);
    }

    public bool IsArrived()
    {
        return Global.CurrentYM >= 出発年月.AddMonths (到着期間);
    }

    public void Save()
    {
        // The Id is assigned only on Save, as the largest existing Id + 1.
        Id = NextId ();
        data.Add (this);
    }

    public void destroy()
    {
        // The Army is fetched before removal and notified afterwards, so OnUnitDestroyed runs with
        // this unit already gone from All.
        var belongingArmy = Army;
        data.Remove (this);
        belongingArmy.OnUnitDestroyed ();
    }

    public List<Transform[]> CreatePathsArrayPerMonth()
    {
        // A path shorter than one month's MigrationLength fits in a single array of its positions'
        // Transforms.
        if (PathDistance < Arm.MigrationLength) {
            return new List<Transform[]> () {
                Path.ConvertAll (position => position.GameObject.transform).ToArray ()
            };
        }

        var result = new List<Transform[]> ();
        // Works on a copy, because the loop trims consumed positions from the front.
        var path = new List<Position> (Path);

        // monthlyDistance is the distance already due at the start of the next month, measured
        // from the cut point to path[0]. monthlyEndTransform holds that cut point.
        float monthlyDistance = 0;
        Transform monthlyEndTransform = null;

        int limit = 100;
        for (int i = 0; i < limit; i++) {
            Debug.Log ("path.count : " + path.Count);
            Debug.Log ("result.count : " + result.Count);

            // このループで飛行した拠点の座標を格納しておくリスト
            var monthlyPath = new List<Transform> ();

            // 月を跨いでる場合に移動の起点とする地点
            if (monthlyEndTransform != null) {
                // A new GameObject copies the cut point, so the next month's array starts where
                // the previous one ended.
                var newGameObject = new GameObject ();
                newGameObject.transform.position = monthlyEndTransform.position;

                monthlyPath.Add (newGameObject.transform);
            }
                
            if (path.IsEmpty ()) {
                break;
            }

            if (path.Count <= 1) {
                monthlyPath.AddRange (
                    path.GetRange (0, 1).ConvertAll (position => position.GameObject.transform)
                );

                result.Add (monthlyPath.ToArray ());
                break;
            }


            float 検討中の飛行距離 = monthlyDistance;
            int loopStart = 0;

            // Adds highway lengths leg by leg until the running total reaches MigrationLength;
            // loopStart is the leg on which the month ends.
            for(int j = 0; j < path.Count - 1; j++)
            {
                Highway highway = Highway.FindByPosition1IdAndPosition2Id (path[j].Id, path[j + 1].Id);
                検討中の飛行距離 += highway.Distance;

                if (検討中の飛行距離 >= Arm.MigrationLength) {
                    loopStart = j;
                    break;
                }
            }

            // The rest of the path fits in this month, so all remaining positions close the last
            // array.
            if (検討中の飛行距離 < Arm.MigrationLength) {
                monthlyPath.AddRange (path.ConvertAll (position => position.GameObject.transform));
                result.Add (monthlyPath.ToArray ());
                break;
            }

            var 確定飛行距離 = monthlyDistance;
            for (int j = 0; j < loopStart; j++) {
                Highway highway = Highway.FindByPosition1IdAndPosition2Id (path[j].Id, path[j + 1].Id);
                確定飛行距離 += highway.Distance;
            }

            // The month ends exactly at path[loopStart], and that position stays in path as the
            // start of the next month.
            if (確定飛行距離 == Arm.MigrationLength) {
                var range = path.GetRange (0, loopStart + 1).ConvertAll (position => position.GameObject.transform);
                monthlyPath.AddRange (range);
                result.Add (monthlyPath.ToArray ());

                path.RemoveRange (0, loopStart);
                monthlyEndTransform = null;
                monthlyDistance = 0;
                continue;
            }

            if (確定飛行距離 < Arm.MigrationLength) {
                // For example, with MigrationLength 10 and legs A-B 4, B-C 8 and C-D 3, the month
                // ends 6 along B-C. The array is then A, B, cut point; path becomes C, D; and
                // monthlyDistance is 12 - 10 = 2. The next pass adds 2 + 3 = 5, which is below 10,
                // and ends with cut point, C, D.
                var 残飛行予定距離 = Arm.MigrationLength - 確定飛行距離;

                var angle = Highway.GetAngle (path [loopStart].GameObjectName, path [loopStart + 1].GameObjectName);
                // Places the cut point 残飛行予定距離 from path[loopStart], using the angle
                // Highway.GetAngle returns for the two positions' GameObject names.
                var newPosition = Highway.GetPosition (path [loopStart].GameObject.transform.position, 残飛行予定距離, angle);

                var newGameObject = new GameObject ();
                newGameObject.transform.position = newPosition;

                monthlyPath.AddRange (path.GetRange (0, loopStart+1).ConvertAll (position => position.GameObject.transform));
                monthlyPath.Add (newGameObject.transform);
                result.Add (monthlyPath.ToArray ());

                path.RemoveRange (0, loopStart+1);
                monthlyEndTransform = newGameObject.transform;
                // The part of the split leg beyond the cut point counts toward the next month.
                monthlyDistance = 検討中の飛行距離 - Arm.MigrationLength;
                continue;
            }
        }

        return result;
    }

    public override string ToString ()
    {
        return this.Army.Clan.Lord().Name + "軍,from : " + this.Position.Name + ",to : " + this.Army.Destination.Name + ",兵士数 : " + 兵士数 + ",出発年月 : " + 出発年月 + ",到着期間 : " + 到着期間;
    }

    public static Unit Find(int unitId)
    {
        return data.Find (unit => unit.Id == unitId);
    }

    public static List<Unit> FindbyIds(List<int> unitIds)
    {
        return unitIds.Inject (new List<Unit> (), (result, unitId) => {
            // Ids with no matching unit are skipped, and the result keeps the order of unitIds.
            if (Unit.Find (unitId) != null)
                result.Add (Unit.Find (unitId));
            return result;
            });
    }

    [System.Obsolete("Dictionay#PartitionedDictionaryを使おう")]
    public static Dictionary<string, List<Unit>> GetUnitsEachDestination()
    {
        return All.Inject (new Dictionary<string, List<Unit>> (), (result, unit) => {
            if (result.ContainsKey (unit.Army.Destination.Name)) {
                result [unit.Army.Destination.Name].Add (unit);
            } else {
                result [unit.Army.Destination.Name] = new List<Unit> () { unit };
            }
            return result;
        });
    }

    static int NextId()
    {
        return All.Count == 0 ? 1 : All.OrderBy (unit => unit.Id * -1).First ().Id + 1;
    }


    public static bool operator == (Unit object1, Unit object2)
    {
        if (ReferenceEquals (object1, object2)) {
            return true;
        }

        if ((object)object1 == null || (object)object2 == null) {
            return false;
        }

        return object1.Id == object2.Id;
    }

    public static bool operator != (Unit object1, Unit object2)
    {
        if (ReferenceEquals (object1, object2)) {
            return false;
        }

        if ((object)object1 == null || (object)object2 == null) {
            return true;
        }

        return !(object1.Id == object2.Id);
    }
}
