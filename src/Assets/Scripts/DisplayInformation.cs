/*
 * Holds the summary of one save slot shown in the save list: its name, the in-game year and month,
 * the territory count as text, and the save time.
 */
using System;

/// <summary>
/// セーブデータ一覧に表示する情報
/// </summary>
[Serializable]
public class DisplayInformation {
    /// <summary>
    /// The parameterless constructor lets a serializer create the object before it sets the
    /// properties.
    /// </summary>
    public DisplayInformation() { }

    public DisplayInformation(string loadName, string currentYM, string territoryCount, DateTime saveDateTime) {
        LoadName = loadName;
        CurrentYM = currentYM;
        TerritoryCount = territoryCount;
        SaveDateTime = saveDateTime;
    }

    public string LoadName { get; set; }
    public string CurrentYM { get; set; }
    public string TerritoryCount { get; set; }
    public DateTime SaveDateTime { get; set; }
}
