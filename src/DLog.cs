/*
 * Wraps Unity's Debug logging with optional composite formatting and keeps an in-memory list of
 * entries that callers add through LogCustom. The typed list properties filter that shared static
 * list on each access. MakeLogFile writes only its Error and Exception entries to a text file in
 * the temporary cache folder, and LogColor maps a log type to a display color. Log, LogWarning and
 * LogError forward to Debug and do not add to the list themselves.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;

public class DLog
{
    /// <summary>
    /// One captured entry. It is a value type, so an entry read from the list is a copy, and
    /// changing that copy leaves the stored entry as it was.
    /// </summary>
    public struct LogData
    {
        public LogType Type;
        public string Condition;
        public string Stack;
        public System.DateTime CreateTime;
    }

    /// <summary>
    /// Shared by all callers and never cleared here, so it grows by one entry with each LogCustom
    /// call.
    /// </summary>
    private static List<LogData> _logList = new List<LogData>();

    /// <summary>
    /// Returns the live list itself, so a caller that modifies it changes the stored log.
    /// </summary>
    public static List<LogData> LogList { get { return _logList; } }
    /// <summary>
    /// Each filtered property builds a new list on every access, kept in stored order; changing the
    /// result does not touch the stored log.
    /// </summary>
    public static List<LogData> LogErrorList { get { return _logList.FindAll(inData => inData.Type == LogType.Error); } }
    public static List<LogData> LogWarningList { get { return _logList.FindAll(inData => inData.Type == LogType.Warning); } }
    public static List<LogData> LogExceptionList { get { return _logList.FindAll(inData => inData.Type == LogType.Exception); } }
    public static List<LogData> LogAssertList { get { return _logList.FindAll(inData => inData.Type == LogType.Assert); } }
    public static List<LogData> LogNormalList { get { return _logList.FindAll(inData => inData.Type == LogType.Log); } }

    public static void Log(string log, params object[] param)
    {
        string logString = log;
        // Formatting runs only when arguments are passed, so a message with literal braces and no
        // arguments is logged as written instead of being parsed. For example, Log("hp {0}", 5)
        // logs "hp 5".
        if(null != param && param.Length > 0)
        {
            StringBuilder sb = new StringBuilder(1024);
            sb = sb.AppendFormat(log, param);
            logString = sb.ToString();
        }

        Debug.Log(logString);
    }

    public static void LogWarning(string log, params object[] param)
    {
        string logString = log;
        if (null != param && param.Length > 0)
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.AppendFormat(log, param);
            logString = sb.ToString();
        }

        Debug.LogWarning(logString);
    }

    public static void LogError(string log, params object[] param)
    {
        string logString = log;
        if (null != param && param.Length > 0)
        {
            StringBuilder sb = new StringBuilder(1024);
            sb.AppendFormat(log, param);
            logString = sb.ToString();
        }

        Debug.LogError(logString);
    }

    /// <summary>
    /// Stamps the entry with the current local time. This is the only method here that adds to the
    /// stored list.
    /// </summary>
    public static void LogCustom(string condition, string stack, LogType type)
    {
        LogData log;
        log.Condition = condition;
        log.Stack = stack;
        log.Type = type;
        log.CreateTime = System.DateTime.Now;
        _logList.Add(log);
    }

    public static void MakeLogFile()
    {
        string stack = string.Empty;

        List<LogData> inList = _logList.FindAll(inner => inner.Type == LogType.Error || inner.Type == LogType.Exception);

        if (null != inList && inList.Count > 0)
        {
            for (int i = 0; i < inList.Count; ++i)
            {
                LogData log = inList[i];

                // Each entry adds its condition, a newline, its stack and a blank line, so two
                // entries A and B give A, stack A, blank line, B, stack B, blank line.
                stack += (log.Condition + "\n" + log.Stack + "\n\n");
            }
        }

        // With no Error or Exception entries nothing is written, and any earlier Log.txt stays as
        // it was.
        if(false == string.IsNullOrEmpty(stack))
        {
            string saveDirectory = CustomString.Format("{0}/Log/", Application.temporaryCachePath);

            if (false == Directory.Exists(saveDirectory))
                Directory.CreateDirectory(saveDirectory);

            string filePath = CustomString.Format("{0}{1}", saveDirectory, "Log.txt");

            // This constructor overwrites an existing file, so Log.txt holds only the entries from
            // the latest call.
            StreamWriter file = new StreamWriter(filePath);

            file.Write(stack);
            file.Flush();
            file.Close();
        }
    }

    public static Color LogColor(LogType type)
    {
        // Log and Assert have no case and keep this white default.
        Color color = Color.white;
        switch (type)
        {
            case LogType.Warning:
                color = Color.yellow;
                break;

            case LogType.Exception:
                color = Color.magenta;
                break;

            case LogType.Error:
                color = Color.red;
                break;
        }

        return color;
    }
}
