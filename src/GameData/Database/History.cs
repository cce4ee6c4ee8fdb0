/*
 * Keeps a game history log as one static list, filled from a save or reset at game start, with
 * Create stamping each entry with the current year-month and the next Id. Entries compare equal
 * when their Ids match.
 */
using System;
using System.Linq;
using System.Collections.Generic;
[Serializable]
public class History
{
  private static List<History> data = new List<History>();
  public static List<History> All
  {
    get
    {
      return data;
    }
    private set { data = value; }
  }

  public int    Id       { get; set; }
  public string Text     { get; set; }
  public YM     CreateYM { get; set; }

  public History() {}

  public History(string text)
  {
    Text      = text;
  }

  static List<History> initializeData = new List<History>();

  public static void InitializeFromLoad(StoreDatum datum)
  {
    data = datum.Histories;
  }

  public static void InitializeFromStart()
  {
    // The shared initializeData list is cleared and reused, so data points at the same object
    // after every new start.
    initializeData.Clear();
    data = initializeData;
  }

  public static void ClearData()
  {
    // Clears the list in place, which also empties the list object held by the save data it was
    // loaded from.
    if(data != null)
      data.Clear();
  }

  public static void Create(string text)
  {
    var obj = new History(text);
    obj.Save();
  }

  public void Save()
  {
    CreateYM = Global.CurrentYM;
    Id = NextId();
    data.Add(this);
  }

  static int NextId()
  {
    if(data.Count == 0)
      return 1;

    // Ordering by negated Id puts the largest first, so Ids 2, 7, 4 give 8; an empty list starts
    // at 1.
    return data.OrderBy(element => element.Id * -1).First().Id + 1;
  }

  /* ==== Override ==== */

  /// <summary>Returns whether two objects are equivalent.</summary>
  /// <param name="object1"></param>
  /// <param name="object2"></param>
  /// <returns></returns>
  public static bool operator ==(History object1, History object2)
  {
    if (ReferenceEquals(object1, object2))
    {
      return true;
    }

    if ((object)object1 == null || (object)object2 == null)
    {
      return false;
    }

    return object1.Id == object2.Id;
  }

  /// <summary>Returns whether two objects are different.</summary>
  /// <param name="object1"></param>
  /// <param name="object2"></param>
  /// <returns></returns>
  public static bool operator !=(History object1, History object2)
  {
    if (ReferenceEquals(object1, object2))
    {
      return false;
    }

    if ((object)object1 == null || (object)object2 == null)
    {
      return true;
    }

    return !(object1.Id == object2.Id);
  }
}
