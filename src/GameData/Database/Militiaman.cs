/*
 * Defines the militiaman arm's fixed figures: no peacetime cost, wartime cost 0.15, migration
 * length 400, attack 1 and defence 0.5.
 */
using System;

[Serializable]
public class Militiaman : Arm
{
  public Militiaman() { }

  public override string Name
  {
    get
    {
      return "市民兵";
    }
  }

  public override float ordinaryCost
  {
    get
    {
      return 0;
    }
  }

  public override float warCost
  {
    get
    {
      return 0.15f;
    }
  }

  public override float MigrationLength
  {
    get
    {
      return 400;
    }
  }
  public override float AttackPower
  {
    get
    {
      return 1;
    }
  }

  public override float DeffencePower
  {
    get
    {
      return 0.5f;
    }
  }
}
