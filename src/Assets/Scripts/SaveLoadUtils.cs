/*
 * Saves and loads whole-game snapshots as numbered slot files under the save directory, and hands
 * a loaded snapshot on to the next caller that asks for it. CreateSaveDatum gathers global state
 * into a StoreDatum, SaveXMLDatum writes it with XmlSerializer, and LoadXMLDatum reads one slot
 * back. GetSaveData probes all ten slots for the save screen. The binary SaveDatum and LoadDatum
 * use the same slot paths but only log and alert on errors, while the XML methods alert and
 * rethrow. Every load writes the shared loadedDatum, which GetLoadDatum consumes.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.Xml.Serialization;
using System.Text;

/// <summary>
/// セーブロードを行います。
/// </summary>
public static class SaveLoadUtils {
    /// <summary>
    /// Set by a successful load and reset to null at the start of every load attempt. It is also
    /// cleared when read through GetLoadDatum or by ClearLoadDatum.
    /// </summary>
    private static StoreDatum loadedDatum;

    private static readonly string filenamePrefix = "saveData_";
    private static readonly string filenameSuffix = ".xml";
    private static readonly string saveDirectory = "save";
    /// <summary>
    /// Slots run from 0 to 9; slot 3 is the file save/saveData_3.xml, relative to the working
    /// directory.
    /// </summary>
    private static readonly int maxSaveCount = 10;

    public class SaveException : Exception {
        public SaveException(string message) : base(message) { }
        public SaveException(Exception e) { this.Exception = e; }

        public Exception Exception { get; set; }
    }

    public class LoadException : Exception {
        public LoadException(string message) : base(message) { }
        public LoadException(Exception e) { this.Exception = e; }

        public Exception Exception { get; set; }
    }

    /// <summary>
    /// Hands the loaded snapshot out once: a second call without another load returns null.
    /// </summary>
    public static StoreDatum GetLoadDatum() {
        var saveData = SaveLoadUtils.loadedDatum;
        SaveLoadUtils.loadedDatum = null;
        return saveData;
    }

    public static void ClearLoadDatum() {
        SaveLoadUtils.loadedDatum = null;
    }

    public static bool IsLoaded() {
        return SaveLoadUtils.loadedDatum != null;
    }

    public static StoreDatum[] GetSaveData() {
        var results = new StoreDatum[maxSaveCount];
        for (int i = 0; i < results.Length; i++) {
            var filename = filenamePrefix + i + filenameSuffix;
            var filepath = saveDirectory + "/" + filename;
            // A missing file, or a missing save directory, gives a null entry with no alert. An
            // existing file that fails to parse lets LoadXMLDatum's exception escape the whole
            // scan.
            if (File.Exists(filepath)) {
                // LoadXMLDatum also writes loadedDatum, so after a scan IsLoaded reflects the last
                // existing slot that was read.
                results[i] = LoadXMLDatum(i);
            } else {
                results[i] = null;
            }
        }
        return results;
    }

    /// <summary>
    /// セーブを行います。
    /// </summary>
    /// <param name="index">セーブ番号</param>
    [Obsolete("再現性の低いバグが出た　そのためXMLにするので非推奨")]
    public static void SaveDatum(int index) {
        var filename = filenamePrefix + index + filenameSuffix;

        if (!Directory.Exists(saveDirectory)) {
            Directory.CreateDirectory(saveDirectory);
        }

        // The stream below opens with FileMode.CreateNew, which fails when the file exists, so any
        // old file is removed first.
        if (File.Exists(saveDirectory + "/" + filename)) {
            File.Delete(saveDirectory + "/" + filename);
        }

        var saveData = CreateSaveDatum();

        FileStream stream = null;
        try {
            stream = new FileStream(saveDirectory + "/" + filename, FileMode.CreateNew);
            BinaryFormatter formatter = new BinaryFormatter();
            formatter.Serialize(stream, saveData);
        } catch (Exception e) {
            GameLog.Error(e.StackTrace);
            AlertWindow.GetBuilder().SetMessage("データのセーブ中にエラーが発生しました。").BuildAndRender();
        } finally {
            if (stream != null)
                stream.Close();
        }
    }

    public static void SaveXMLDatum(int index) {
        var filename = filenamePrefix + index + filenameSuffix;

        if (!Directory.Exists(saveDirectory)) {
            Directory.CreateDirectory(saveDirectory);
        }

        // These extra types are passed to XmlSerializer so that objects of those types inside the
        // snapshot can be written. LoadXMLDatum builds the same list, and both lists must match
        // for saved files to read back.
        var types = new List<Type>(Technology.types);
        types.AddRange(new List<Type>(Position.types));
        types.AddRange(new List<Type>(Arm.types));
        var xmlSerializer = new XmlSerializer(typeof(StoreDatum), types.ToArray());
        var saveData = CreateSaveDatum();

        XmlWriter stream = null;
        var settings = new XmlWriterSettings();
        settings.Indent = true;
        settings.IndentChars = "  ";
        settings.Encoding = Encoding.UTF8;
        try {
            // XmlWriter.Create on a path creates the file or overwrites an existing one, so no
            // delete is needed here.
            stream = XmlWriter.Create(saveDirectory + "/" + filename, settings);
            xmlSerializer.Serialize(stream, saveData);
        } catch (Exception e) {
            GameLog.ErrorException(e);
            AlertWindow.GetBuilder().SetMessage("データのセーブ中にエラーが発生しました。").BuildAndRender();
            // Rethrowing lets the caller skip its follow-up work after the alert.
            throw;
        } finally {
            if (stream != null)
                stream.Close();
        }
    }

    /// <summary>
    /// ロードを行います。
    /// </summary>
    /// <param name="index">セーブ番号</param>
    [Obsolete("再現性の低いバグが出た　そのためXMLにするので非推奨")]
    public static StoreDatum LoadDatum(int index) {
        var filename = filenamePrefix + index + filenameSuffix;

        if (!Directory.Exists(saveDirectory)) {
            AlertWindow.GetBuilder().SetMessage("セーブフォルダが見つかりません。saveフォルダがあるかどうか確認してください。")
                       .SetDepth(-2).BuildAndRender();
            return null;
        }

        FileStream stream = null;

        StoreDatum saveData = null;
        // Cleared before reading so a failed load never leaves an earlier snapshot in place.
        loadedDatum = null;
        try {
            stream = new FileStream(saveDirectory + "/" + filename, FileMode.Open);
            BinaryFormatter formatter = new BinaryFormatter();
            // The as cast gives null for a file holding another type, so the method returns null
            // and loadedDatum stays null.
            saveData = formatter.Deserialize(stream) as StoreDatum;
            loadedDatum = saveData;
        } catch (Exception e) {
            GameLog.Error(e.StackTrace);
            AlertWindow.GetBuilder().SetMessage("データのロード中にエラーが発生しました。").BuildAndRender();
        } finally {
            if (stream != null)
                stream.Close();
        }

        return saveData;
    }

    public static StoreDatum LoadXMLDatum(int index) {
        var filename = filenamePrefix + index + filenameSuffix;

        // A missing directory raises an alert and returns null without throwing, unlike a failed
        // read below, which rethrows.
        if (!Directory.Exists(saveDirectory)) {
            AlertWindow.GetBuilder().SetMessage("セーブフォルダが見つかりません。saveフォルダがあるかどうか確認してください。")
                       .SetDepth(-2).BuildAndRender();
            return null;
        }

        var types = new List<Type>(Technology.types);
        types.AddRange(new List<Type>(Position.types));
        types.AddRange(new List<Type>(Arm.types));

        StoreDatum saveData = null;
        loadedDatum = null;
        var xmlSerializer = new XmlSerializer(typeof(StoreDatum), types.ToArray());
        XmlReader stream = null;
        try {
            stream = XmlReader.Create(saveDirectory + "/" + filename);
            saveData = xmlSerializer.Deserialize(stream) as StoreDatum;
            loadedDatum = saveData;
        } catch (Exception e) {
            GameLog.ErrorException(e);
            AlertWindow.GetBuilder().SetMessage("データのロード中にエラーが発生しました。").BuildAndRender();
            throw;
        } finally {
            if (stream != null)
                stream.Close();
        }

        return saveData;
    }

    /// <summary>
    /// Requires Global.Player to be set and to have a lord, and a main camera to exist, since both
    /// are dereferenced.
    /// </summary>
    private static StoreDatum CreateSaveDatum() {
        var saveData = new StoreDatum();
        saveData.Player = Global.Player;
        saveData.CurrentYM = Global.CurrentYM;
        saveData.SaveDateTime = DateTime.Now;
        saveData.People = Person.All;
        saveData.Positions = Position.All;
        saveData.Clans = Clan.All;
        saveData.Specialties = Specialty.All;
        saveData.TradeZones = TradeZone.All;
        saveData.Technologies = Technology.All;
        saveData.Units = Unit.All;
        saveData.Highways = Highway.All;
        saveData.Armies = Army.All;
        saveData.Sieges = Siege.All;
        saveData.FieldOperations = FieldOperation.All;
        saveData.Messages = Message.All;
        saveData.Histories = History.All;
        saveData.TechnologyDevelopments = TechnologyDevelopment.All;
        saveData.TechnologyImportations = TechnologyImportation.All;
        // Summary for the save screen: the lord's name, the month formatted as yyyy年M月, the
        // territory count as text and a second DateTime.Now reading, which can differ slightly
        // from SaveDateTime.
        saveData.DisplayInformation = new DisplayInformation(Global.Player.Lord().Name, Global.CurrentYM.ToString("yyyy年M月"), Global.Player.Territories().Count.ToString(), DateTime.Now);
        var camera = Camera.mainCamera;
        // The camera position is stored as three separate floats rather than as one Vector3.
        saveData.CameraPositionX = camera.transform.position.x;
        saveData.CameraPositionY = camera.transform.position.y;
        saveData.CameraPositionZ = camera.transform.position.z;
        return saveData;
    }
}
