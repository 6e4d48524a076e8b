/*
 * Sends analytics events and keeps small values in PlayerPrefs. A CheckedLogEvent event is sent at
 * most once while its PlayerPrefs key remains: the bool Load looks it up, the event is sent only
 * if the key is absent, and a saved string then marks it. Each Save writes PlayerPrefs to disk at
 * once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records one-time events through PlayerPrefs under the "Analytics_" prefix; LogEvent hands the
/// event to the analytics service PluginManager installed. Initialize does nothing.
/// </summary>
public class AnalyticsManager
{
    private static bool initialized = false;
    public static void Initialize(string FlurryApiKey)
    {
    }
    
    public static void LogEvent(string name, Dictionary<string, string> dictionary = null)
    {
        // Only the name is forwarded, as a non-timed event.
        PluginManager.Instance.Analytics.LogEvent(name, isTimingEvent: false);
    }
    
    public static void LogEvent(string name, string parameterName, string parameterValue)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add(parameterName, parameterValue);
        LogEvent(name, parameters);
    }
    
    public static void CheckedLogEvent(string name, Dictionary<string, string> dictionary = null)
    {
        bool exists;
        // Sets exists when a string other than the Load default is stored under the key.
        Load(name, out exists);

        if (! exists)
        {
            LogEvent(name, dictionary);
            Save(name, "EXISTS");
        }
    }
    
    public static void CheckedLogEvent(string name, string parameterName, string parameterValue)
    {
        bool exists;
        Load(name, out exists);
        
        if (! exists)
        {
            LogEvent(name, parameterName, parameterValue);
            Save(name, "EXISTS");
        }
    }
    
    /// <summary>
    /// Rounds down to a multiple of significance through float division. RoundDown(47, 10) gives
    /// 4.7, which floors to 4, so the result is 40. RoundDown(-47, 10) gives -50.
    /// </summary>
    public static int RoundDown(int value, int significance)
    {
        float multiplier = value/(float)significance;
        return Mathf.FloorToInt(multiplier)*significance;
    }
    
    public static void Save(string name, int value)
    {
        PlayerPrefs.SetInt("Analytics_" + name, value);
        PlayerPrefs.Save();
    }
    
    public static void Save(string name, float value)
    {
        PlayerPrefs.SetFloat("Analytics_" + name, value);
        PlayerPrefs.Save();
    }
    
    public static void Save(string name, string value)
    {
        PlayerPrefs.SetString("Analytics_" + name, value);
        PlayerPrefs.Save();
    }
    
    public static void Load(string name, out int output)
    {
        // Returns -1 when the key is missing, so a stored -1 looks the same as no value.
        output = PlayerPrefs.GetInt("Analytics_" + name, -1);
    }
    
    public static void Load(string name, out float output)
    {
        output = PlayerPrefs.GetFloat("Analytics_" + name, -1);
    }
    
    public static void Load(string name, out string output)
    {
        output = PlayerPrefs.GetString("Analytics_" + name, "notExists");
    }
    
    public static void Load(string name, out bool output)
    {
        string value = "notExists";
        output = (PlayerPrefs.GetString("Analytics_" + name, value) != value);
    }
}
