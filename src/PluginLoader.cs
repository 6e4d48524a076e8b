/*
 * Starts plugin setup when the object wakes. One frame later it logs in to the game platform
 * through PluginManager, passing an empty callback.
 */
using UnityEngine;
using System.Collections;

public class PluginLoader : MonoBehaviour
{
	public const string FlurryApiKey = "";

    public static string supersonicAppKey           = string.Empty;
    public static string rewardVideoPlace           = string.Empty;
    public static string adMobIntersitialAdUnit     = string.Empty;

    void Awake()
    {
        StartCoroutine(SetupPlugins());
    }

    IEnumerator SetupPlugins()
    {
        yield return null;

        bool autoLogin = true;
        if (autoLogin)
            PluginManager.Instance.GamePlatform.Login((result) => {});
    }

    /// <summary>
    /// Waits the given number of seconds, then asks AdvertManager to load a reward video.
    /// </summary>
    IEnumerator LoadRewardVideoAfter(float seconds)
    {
        yield return new WaitForSeconds(seconds);
        AdvertManager.Instance.LoadRewardVideo();
    }
}
