/*
 * Carries one complete game snapshot: the player clan, the current month, the save time, every
 * model list, the save-screen summary and the camera position. [Serializable] serves the
 * BinaryFormatter path. The public read-write properties are what XmlSerializer writes and reads
 * on the XML path. SaveLoadUtils.CreateSaveDatum fills each property.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class StoreDatum {
    public Clan Player { get; set; }
    public YM CurrentYM { get; set; }
    public DateTime SaveDateTime { get; set; }
    public List<Person> People { get; set; }
    public List<Position> Positions { get; set; }
    public List<Clan> Clans { get; set; }
    public List<Specialty> Specialties { get; set; }
    public List<TradeZone> TradeZones { get; set; }
    public List<Technology> Technologies { get; set; }
    public List<Highway> Highways { get; set; }
    public List<Army> Armies { get; set; }
    public List<Unit> Units { get; set; }
    public List<Siege> Sieges { get; set; }
    public List<FieldOperation> FieldOperations { get; set; }
    public List<TechnologyDevelopment> TechnologyDevelopments { get; set; }
    public List<TechnologyImportation> TechnologyImportations { get; set; }
    public DisplayInformation DisplayInformation { get; set; }
    public List<Message> Messages { get; set; }
    public List<History> Histories { get; set; }
    public float CameraPositionX { get; set; }
    public float CameraPositionY { get; set; }
    public float CameraPositionZ { get; set; }
}
