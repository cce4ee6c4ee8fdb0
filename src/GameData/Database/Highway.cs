/*
 * Stores the roads between positions as pairs of position ids with a distance, loaded from a save
 * or from a scenario's XML, and finds a road in one fixed or either direction. Static helpers
 * measure the distance and bearing between two scene objects by name, place a point by bearing and
 * distance, and build a Highway from two named positions.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class Highway
{
  private static List<Highway> data;

  public static List<Highway> All
  {
    get
    {
      return data;
    }
    private set { data = value; }
  }

  public int    Position1Id { get; set; }
  public int    Position2Id { get; set; }
  public float  Distance    { get; set; }

  public Highway() {}

  public Highway(int position1Id, int position2Id, float distance)
  {
    Position1Id = position1Id;
    Position2Id = position2Id;
    Distance    = distance;
  }

  public static void InitializeFromLoad(StoreDatum datum)
  {
    data = datum.Highways;
  }

  public static void InitializeFromStart(int scenarioNumber)
  {
    data = InitializeDataSerializer.DeserializeAllDataFromXML<Highway>(scenarioNumber);
  }

  public static void ClearData()
  {
    if(data != null)
      data.Clear();
  }

  public static Highway FindByPosition1IdAndPosition2Id(int position1Id, int position2Id, bool strict = false)
  {
    if(strict)
    {
      return All.Find(highway => highway.Position1Id == position1Id && highway.Position2Id == position2Id);
    }
    else
    {
      // Without strict, a road stored as (2, 5) is also found when asked for (5, 2); returns null
      // when no road matches.
      return All.Find(highway => (highway.Position1Id == position1Id && highway.Position2Id == position2Id) ||
                                 (highway.Position1Id == position2Id && highway.Position2Id == position1Id));
    }
  }

  public string ToConstructorString()
  {
    System.Text.StringBuilder sb = new System.Text.StringBuilder();
    sb.Append("new Highway(" + Position1Id + ", " + Position2Id + ", "+ Distance + "f),");
    return sb.ToString();
  }


  /// <summary>
  /// 座標間の距離を取得する
  /// </summary>
  /// <param name="positionName1"></param>
  /// <param name="positionName2"></param>
  /// <returns></returns>
  public static float GetDistance(string positionName1, string positionName2)
  {
    var position1GameObject = GameObject.Find(positionName1);
    var position2GameObject = GameObject.Find(positionName2);

    var startX = position1GameObject.transform.position.x;
    var startZ = position1GameObject.transform.position.z;
    var endX = position2GameObject.transform.position.x;
    var endZ = position2GameObject.transform.position.z;

    // Distance is taken in the horizontal x-z plane only, divided by 10 and rounded to one decimal
    // with banker's rounding: objects at (0, 0) and (30, 40) give 50 / 10 = 5.0.
    return (float)Math.Round(Mathf.Sqrt(Mathf.Pow(startX -endX, 2) + Mathf.Pow(startZ -endZ, 2))/10, 1, MidpointRounding.ToEven);
  }

  /// <summary>
  /// positionName2がpositionName1の座標から見て、
  /// なす角を求める。
  /// 垂直↑基準に時計回り
  /// </summary>
  public static float GetAngle(string positionName1, string positionName2)
  {
    var position1GameObject = GameObject.Find(positionName1);
    var position2GameObject = GameObject.Find(positionName2);

    // InverseTransformPoint puts the second object in the first object's local space, so the first
    // object's rotation changes the result.
    var basisPoint = position1GameObject.transform.InverseTransformPoint(position2GameObject.transform.position);
    // Atan2 of x over z measures from the local forward axis, clockwise toward +x, in -180 to 180
    // degrees: a point straight to the right gives 90.
    var radian = Mathf.Atan2( basisPoint.x, basisPoint.z );
    var angle = radian * Mathf.Rad2Deg;
    Debug.Log(angle);
    return angle;
  }

  /// <summary>
  /// 基準座標から角度と距離で移動先の座標を求める
  /// </summary>
  public static Vector3 GetPosition(Vector3 origin, float distance, float angle)
  {
    // Uses GetAngle's convention on world axes: distance 10 at angle 90 moves x by 10 and leaves z
    // unchanged up to rounding; y is never touched.
    float x = (float)(distance * Math.Sin(angle * Math.PI / 180));
    float z = (float)(distance * Math.Cos(angle * Math.PI / 180));

    origin.x = origin.x + x;
    origin.z = origin.z + z;

    // Vector3 is a struct, so the caller's origin is not modified.
    return origin;
  }

  /// <summary>
  /// ２つのPositionのオブジェクト名から
  /// Highwayクラスのインスタンスを生成する
  /// </summary>
  /// <param name="positionName1"></param>
  /// <param name="positionName2"></param>
  /// <returns></returns>
  public static Highway CreateHighway(string positionName1, string positionName2)
  {
    float distance = Highway.GetDistance(positionName1, positionName2);
    Position position1 = Position.FindByObjectName<Position>(positionName1);
    Position position2 = Position.FindByObjectName<Position>(positionName2);

    return new Highway(position1.Id, position2.Id, distance);
  }
}
