/*
 * Holds the list of people, loaded from a save or from a scenario's XML, with lookup by name and
 * equality by Id.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Person
{
  private static List<Person> data;
  public static List<Person>  All
  {
    get
    {
      return data;
    }
    private set { data = value; }
  }

  public int    Id    { get; set; }
  public string Name  { get; set; }

  public Person() {}

  public Person(int id, string name)
  {
    Id    = id;
    Name  = name;
  }

  public static void InitializeFromLoad(StoreDatum datum)
  {
    data = datum.People;
  }

  public static void InitializeFromStart(int scenarioNumber)
  {
    data = InitializeDataSerializer.DeserializeAllDataFromXML<Person>(scenarioNumber);
  }

  /// <summary>
  /// Clears the list in place, so the list object inside the save data it came from is emptied too.
  /// </summary>
  public static void ClearData()
  {
    if(data != null)
      data.Clear();
  }

  public static Person FindByName(string name)
  {
    // Returns the first person with exactly that name, or null when none matches; data must have
    // been initialized first.
    return data.Find(person => person.Name == name);
  }

  /// <summary>Returns whether two objects are equivalent.</summary>
  /// <param name="object1"></param>
  /// <param name="object2"></param>
  /// <returns></returns>
  public static bool operator ==(Person object1, Person object2)
  {
    if (ReferenceEquals(object1, object2))
    {
      return true;
    }

    if ((object)object1 == null || (object)object2 == null)
    {
      return false;
    }

    // Two distinct Person objects with the same Id compare equal, whatever their names.
    return object1.Id == object2.Id;
  }

  /// <summary>Returns whether two objects are different.</summary>
  /// <param name="object1"></param>
  /// <param name="object2"></param>
  /// <returns></returns>
  public static bool operator !=(Person object1, Person object2)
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
