/*
 * Defines the knight arm's fixed figures: attack 6, defence 3, migration length 1000, and
 * peacetime and wartime costs read from two static fields that can also be reached without an
 * instance.
 */
using System;

[Serializable]
public class Knight : Arm
{
  public Knight() {}

  public static readonly float 平時コスト = 0.6f;

  public static readonly float 戦時コスト = 0.9f;

  public override string Name
  {
    get
    {
      return "騎士";
    }
  }

  public override float ordinaryCost
  {
    get
    {
      return Knight.平時コスト;
    }
  }

  public override float warCost
  {
    get
    {
      return Knight.戦時コスト;
    }
  }

  public override float MigrationLength
  {
    get
    {
      return 1000f;
    }
  }
  public override float AttackPower
  {
    get
    {
      return 6;
    }
  }

  public override float DeffencePower
  {
    get
    {
      return 3;
    }
  }
}
