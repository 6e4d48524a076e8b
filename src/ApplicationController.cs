/*
 * On start, waits two frames, then logs a one-time install event and a launch event with the
 * platform name, and starts an analytics session.
 */
using UnityEngine;
using System.Collections;

public class ApplicationController : MonoBehaviour
{
    IEnumerator Start()
    {
        // Workaround to wait for initialization
        yield return null;
        yield return null;
        
        AnalyticsManager.CheckedLogEvent("InstalledOn", "platform", PlatformChecker.PlatformType.ToString());
        AnalyticsManager.LogEvent("LaunchedOn", "platform", PlatformChecker.PlatformType.ToString());
        PluginManager.Instance.Analytics.StartSession();
    }
}
