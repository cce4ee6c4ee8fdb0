/*
 * Writes timestamped lines to log/info.log and log/error.log through two static writers shared by
 * every GameLog instance. The first Awake opens them, creating the log folder if needed and
 * truncating any earlier file, and OnApplicationQuit disposes them. Info and Error need that Awake
 * to have run first.
 */
using System.IO;
using System;
using UnityEngine;

public class GameLog : MonoBehaviour
{
    private static StreamWriter infoFile;
    private static StreamWriter errorFile;

    private void Awake()
    {
        if (infoFile == null) OpenInfoLogFile();
        if (errorFile == null) OpenErrorLogFile();
    }

    void OnApplicationQuit()
    {
        if (infoFile != null) infoFile.Dispose();
        if (errorFile != null) errorFile.Dispose();
    }

    /// <summary>
    /// Calls to Debug are removed by the compiler unless UNITY_EDITOR is defined, so their
    /// arguments are not evaluated in builds.
    /// </summary>
    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    public static void Debug(object str)
    {
        UnityEngine.Debug.Log(str);
    }

    public static void Error(string str)
    {
        errorFile.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " : " + str);
    }

    public static void Info(string str)
    {
        infoFile.WriteLine(DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss") + " : " + str);
    }

    private void OpenInfoLogFile()
    {
        if(!Directory.Exists("log")) Directory.CreateDirectory("log");
        infoFile = new StreamWriter("log/info.log") { AutoFlush = true };
    }

    private void OpenErrorLogFile()
    {
        if(!Directory.Exists("log")) Directory.CreateDirectory("log");
        errorFile = new StreamWriter("log/error.log") { AutoFlush = true };
    }

    internal static void ErrorException(Exception e)
    {
        GameLog.Error(e.ToString() + " : " + e.Message + " : " + e.StackTrace);
    }

}
