/*
 * Loads a scenario's starting data from XML files under StreamingAssets/Scenario/scenario_N, where
 * N is the scenario number. Every loader goes through Deserialize, which builds the file path from
 * that number and a data name, opens the file and casts what the XmlSerializer returns. The data
 * name is a type's Name, so ScenarioInfo comes from ScenarioInfo.xml and a list of T from the file
 * named after T.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// シナリオのXMLから初期データを読み込む
/// </summary>
public static class InitializeDataSerializer {
    private static readonly string scenarioDirectory = "Scenario";
    private static readonly string scenarioDirectoryPrefix = "scenario_";

    /// <summary>シナリオのフォルダ名(scenario_N)の一覧</summary>
    public static List<string> GetScenarioDirectories() {
        var root = Path.Combine(Application.streamingAssetsPath, scenarioDirectory);
        // The sort is numeric on the text after the first underscore, so scenario_2 comes before
        // scenario_10; a name whose second part is not an integer makes ToInt throw.
        return Directory.GetDirectories(root, scenarioDirectoryPrefix + "*")
                        .Select(directory => Path.GetFileName(directory))
                        .OrderBy(name => name.Split('_')[1].ToInt())
                        .ToList();
    }

    public static ScenarioInfo DeserializeScenarioInfoXML(int scenarioNumber) {
        return Deserialize<ScenarioInfo>(scenarioNumber, typeof(ScenarioInfo).Name, new XmlSerializer(typeof(ScenarioInfo)));
    }

    public static List<T> DeserializeAllDataFromXML<T>(int scenarioNumber) {
        return Deserialize<List<T>>(scenarioNumber, typeof(T).Name, new XmlSerializer(typeof(List<T>)));
    }

    public static List<T> DeserializeSubtypeAllDataFromXML<T>(Type[] types, int scenarioNumber) {
        // The extra types let the serializer read list elements that are subclasses of T, not only
        // T itself.
        return Deserialize<List<T>>(scenarioNumber, typeof(T).Name, new XmlSerializer(typeof(List<T>), types));
    }

    private static TResult Deserialize<TResult>(int scenarioNumber, string dataName, XmlSerializer serializer) {
        var path = Path.Combine(Application.streamingAssetsPath, scenarioDirectory, scenarioDirectoryPrefix + scenarioNumber, dataName + ".xml");
        using (var stream = File.OpenRead(path)) {
            return (TResult)serializer.Deserialize(stream);
        }
    }
}
