/*
 * Keeps one persistent MonoBehaviour that loads and shows AdMob interstitial ads, while every
 * rewarded-video and offer-wall member only logs an error. The Instance getter builds the shared
 * static ad request and then finds or creates the object. LoadInterstitial creates the ad, wires
 * its events and requests it, and LaunchInterstitial shows the ad only once it has loaded. Opening
 * an ad starts the next load, so one interstitial is kept ready.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class AdmobAdManager : MonoBehaviour, IAdManager
{
    private InterstitialAd interstitial;
    /// <summary>
    /// Built once by PluginInitialize and shared by every load. Its requests are tagged for
    /// child-directed treatment.
    /// </summary>
    private static AdRequest request;
    private static AdmobAdManager instance;

    public static AdmobAdManager Instance
    {
        get
        {
            // The request is built before any instance is looked up, so the Initialize call below
            // loads with a ready request.
            if (!pluginInitialised)
            {
                PluginInitialize();
            }
            if (instance == null)
            {
                // An object found in the scene is returned as it is. Only a newly created one gets
                // Initialize called here.
                instance = FindObjectOfType<AdmobAdManager>();
            }
            if (instance == null)
            {
                var prefab = Resources.Load<AdmobAdManager>("Advert Manager");
                instance = Instantiate(prefab);
                // Kept across scene loads so later getter calls find the same object.
                DontDestroyOnLoad(instance.gameObject);

                instance.Initialize();
            }
            return instance;
        }
    }

    static bool pluginInitialised = false;
    static void PluginInitialize()
    {
        pluginInitialised = true;
        request = new AdRequest.Builder()
            .TagForChildDirectedTreatment(true)
            .Build();
    }

    public void Initialize()
    {
        // The getter may already have set the flag; the first interstitial is loaded either way.
        if (!pluginInitialised)
        {
            PluginInitialize();
        }
        LoadInterstitial();
    }

    public void LoadRewardVideo(Action<bool> result = null)
    {
        Logger.LogError("Nincs implementálva");
    }

    public bool IsRewardVideoLoaded()
    {
        Logger.LogError("Nincs implementálva");
        return false;
    }

    public void ShowRewardVideo(Action<AdvertManager.VideoFinishedResult> result = null)
    {
        Logger.LogError("Nincs implementálva");
    }

    public bool LaunchOfferWall(string currencyName)
    {
        Logger.LogError("Nincs implementálva");
        return false;
    }

    public void RefreshCoinRewards(Action<int> result = null)
    {
        Logger.LogError("Nincs implementálva");
    }

    public bool IsLoadedInterstitial()
    {
        // False until LoadInterstitial has created an ad.
        return interstitial == null ?  false : interstitial.IsLoaded();
    }

    public void LoadInterstitial()
    {
        // A loaded ad is kept. Otherwise the old ad, if there is one, is destroyed and replaced.
        if (interstitial != null && interstitial.IsLoaded()) {
            return;
        }
        Logger.Log("Interstitial LoadInterstitial");

        try
        {
            if (interstitial != null) interstitial.Destroy();

            interstitial = new InterstitialAd(AdvertManager.adMobIntersitialAdUnit);
            Logger.Log("Interstitial Feliratkozik");
            // Once shown, the ad is destroyed and a new one is requested at once, so the next
            // LaunchInterstitial has one ready.
            interstitial.AdOpened += (sender, args) =>
            {
                interstitial.Destroy();
                LoadInterstitial();
                Logger.Log("Interstitial Opened");
            };
            interstitial.AdFailedToLoad += AdFailedToLoad;
            interstitial.AdLoaded += AdLoaded;
            Logger.Log("Interstitial LoadAd");
            interstitial.LoadAd(request);
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
        }
    }

    void AdLoaded(object sender, EventArgs e)
    {
        Logger.Log("Interstitial AdLoaded:" + e);
    }

    void AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        Logger.Log("Interstitial AdFailedToLoad:" + e.Message);
    }

    public bool LaunchInterstitial()
    {
        Logger.Log("Interstitial id:" + AdvertManager.adMobIntersitialAdUnit);
        // Reads interstitial outside the try block, so LoadInterstitial must have run first.
        Logger.Log("Interstitial isLoaded:" + interstitial.IsLoaded());
        try
        {
            if (!interstitial.IsLoaded()) {
                Logger.LogError("Interstitial load error");
                return false;
            }
            interstitial.Show();
            return true;
        }
        catch (Exception ex)
        {
            Logger.LogException(ex);
            return false;
        }
    }
}
