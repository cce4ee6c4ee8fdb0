/*
 * Holds a static list of links between two cities. Each link is keyed by the ordered pair
 * ZoneCityId and ZonedCityId and carries an ExperiencePoint count. All is null until
 * InitializeFromLoad or InitializeFromStart runs. After that, FindOrCreate either returns the
 * existing zone for a pair or builds one, gives it an Id from NextId and appends it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq;

using UnityEngine;
using Bitverse.View;
using System;

[Serializable]
public class TradeZone
{
    static List<TradeZone> initializeData = new List<TradeZone>();
    static List<TradeZone> data;

    public static List<TradeZone> All {
        get { return data; }
        private set { data = value; }
    }

    public int Id { get; set; }

    public int ExperiencePoint { get; set; }

    public int ZoneCityId { get; set; }
    public int ZonedCityId { get; set; }

    public TradeZone () { }
    public TradeZone (int zoneCityId, int zonedCityId, int experiencePoint = 0)
    {
        // The Id is assigned here, at construction, from the zones already in All, so All must be
        // set before this constructor runs.
        Id = NextId ();
        ZoneCityId = zoneCityId;
        ZonedCityId = zonedCityId;
        ExperiencePoint = experiencePoint;
    }

    public static void InitializeFromLoad (StoreDatum datum)
    {
        // The loaded list itself becomes All, so later additions go into datum.TradeZones.
        data = datum.TradeZones;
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

    public static TradeZone FindOrCreate(int zoneCityId, int zonedCityId)
    {
        // The pair is directional: (a, b) and (b, a) are separate zones.
        TradeZone result = All.Find (zone => zone.ZoneCityId == zoneCityId && zone.ZonedCityId == zonedCityId);
        if (result == null) {
            result = new TradeZone (zoneCityId, zonedCityId);
            All.Add(result);
        }
        return result;
    }

    static int NextId()
    {
        // Sorting by negated Id puts the largest Id first, so the result is max Id + 1; for
        // example, Ids 1, 2 and 5 give 6. An empty list starts at 1.
        return All.Count == 0 ? 1 : All.OrderBy (tz => tz.Id * -1).First ().Id + 1;
    }

    public City TradeZoneCity()
    {
        return Position.Find<City>(ZoneCityId);
    }

    public City TradeZonedCity()
    {
        return Position.Find<City>(ZonedCityId);
    }

    public static bool operator == (TradeZone object1, TradeZone object2)
    {
        if (ReferenceEquals (object1, object2)) {
            return true;
        }

        if ((object)object1 == null || (object)object2 == null) {
            return false;
        }

        return object1.Id == object2.Id;
    }

    public static bool operator != (TradeZone object1, TradeZone object2)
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
