/*
 * Keeps the game's message log as one static list shared by every Message; InitializeFromStart or
 * InitializeFromLoad must run before Create, Save or NextId, since those use the list directly.
 * Create stamps each new message with the current year-month and the next Id and appends it, and
 * two messages compare equal when their Ids match.
 */
using System;
using System.Linq;
using System.Collections.Generic;

[Serializable]
public class Message
{
  private static List<Message> data;
  public static List<Message>  All
  {
    get
    {
      return data;
    }
    private set { data = value; }
  }

  public int      Id        { get; set; }
  public string   Text      { get; set; }
  public YM       CreateYM  { get; set; }

  public Message() {}

  public Message(string text)
  {
    Text      = text;
  }

  static List<Message> initializeData = new List<Message>();

  public static void InitializeFromLoad(StoreDatum datum)
  {
    // A save without messages falls back to the shared initializeData list, so later Saves still
    // have a list to append to.
    data = datum.Messages == null ? initializeData : datum.Messages;
  }

  public static void InitializeFromStart()
  {
    // The same list object is cleared and reused, so any reference to it taken earlier also
    // becomes empty.
    initializeData.Clear();
    data = initializeData;
  }

  public static void ClearData()
  {
    if(data != null)
      data.Clear();
  }

  public static void Create(string text)
  {
    var obj = new Message(text);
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

    // Sorting by negated Id puts the largest Id first, so Ids 1, 3, 2 give 4.
    return data.OrderBy(element => element.Id * -1).First().Id + 1;
  }

  /* ==== Override ==== */

  /// <summary>Returns whether two objects are equivalent.</summary>
  /// <param name="object1"></param>
  /// <param name="object2"></param>
  /// <returns></returns>
  public static bool operator ==(Message object1, Message object2)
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
  public static bool operator !=(Message object1, Message object2)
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
