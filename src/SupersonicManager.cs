/*
 * Wraps the Supersonic SDK for rewarded video and the offer wall as a singleton that persists
 * across scene loads. Initialize starts the SDK once per process, fills a missing user id from the
 * device identifier, requests both ad types and subscribes this class's handlers to the SDK
 * events. Callers hand in callbacks that are stored in fields and invoked later by those handlers.
 * Offer-wall credits become a coin count that is passed to AdvertManager's offerWallCoinsReceived.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameAnalyticsSDK;

public class SupersonicManager : MonoBehaviour, IAdManager {
	/// <summary>
	/// These flags are static, so every instance shares them.
	/// </summary>
	private static bool pluginInitialised = false;
	private static bool rewardVideoInitialised = false;
	private static bool offerWallInitialised = false;
	private static SupersonicManager instance;

	private Action<bool> loadRewardVideoResult = (a) => {};
	private Action<int> offerWallCoinsReceived = (a) => { };
	private Action<AdvertManager.VideoFinishedResult> showRewardVideoResult = (a) => {};
	
	/// <summary>
	/// Once the plugin has started, every access re-requests whichever of reward video and offer
	/// wall has not reported init success, so a failed init is retried on the next access. After
	/// that, the same find-or-instantiate steps as AdvertManager run.
	/// </summary>
	public static SupersonicManager Instance
	{	
		get
		{	
			if( pluginInitialised )
			{
				if( !rewardVideoInitialised )
				{
					Supersonic.Agent.initRewardedVideo(AdvertManager.supersonicAppKeyAndroid, AdvertManager.supersonicUserId);
				}
				if( !offerWallInitialised )
				{
					Supersonic.Agent.initOfferwall(AdvertManager.supersonicAppKeyAndroid, AdvertManager.supersonicUserId);
				}
			}
			if (instance == null)
			{	
				instance = FindObjectOfType<SupersonicManager>();
			}	
			if (instance == null)
			{	
				SupersonicManager prefab = Resources.Load<SupersonicManager>("Advert Manager");
				instance = Instantiate(prefab);
				DontDestroyOnLoad(instance.gameObject);
				instance.Initialize();
			}	
			return instance;
		}
	}
	
	void Awake()
	{	
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	void OnApplicationPause(bool isPaused)
	{
		// Pause and resume are forwarded to the SDK on every platform except None.
		if (PlatformChecker.PlatformType == PlatformTypes.None) 
		{
			return;
		}

		if (isPaused) 
		{
			Supersonic.Agent.onPause();
		}
		else
		{
			Supersonic.Agent.onResume();
		}
	}
	
	public void Initialize()
	{
		// The static flag limits SDK start and event subscription to one run, even if several
		// instances call this, so each handler is added once.
		if( !pluginInitialised )
		{
			pluginInitialised = true;

			// Only null is replaced; an id that was already set, even an empty one, is kept.
			if( AdvertManager.supersonicUserId == null )
			{
				AdvertManager.supersonicUserId = SystemInfo.deviceUniqueIdentifier;
			}

			Supersonic.Agent.start();
			Supersonic.Agent.reportAppStarted();
			SupersonicConfig.Instance.setClientSideCallbacks(false);

			Supersonic.Agent.initOfferwall(AdvertManager.supersonicAppKeyAndroid, AdvertManager.supersonicUserId);
			Supersonic.Agent.initRewardedVideo(AdvertManager.supersonicAppKeyAndroid, AdvertManager.supersonicUserId);

			SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
			SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
			SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
			SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
			SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
			SupersonicEvents.onVideoAvailabilityChangedEvent += VideoAvailabilityChangedEvent;
			SupersonicEvents.onVideoStartEvent += VideoStartEvent;
			SupersonicEvents.onVideoEndEvent += VideoEndEvent;
			
			SupersonicEvents.onOfferwallInitSuccessEvent += OfferwallInitSuccessEvent;
			SupersonicEvents.onOfferwallClosedEvent += OfferwallClosedEvent;
			SupersonicEvents.onOfferwallInitFailEvent += OfferwallInitFailEvent;

			SupersonicEvents.onOfferwallOpenedEvent += OfferwallOpenedEvent;
			SupersonicEvents.onOfferwallShowFailEvent += OfferwallShowFailEvent;
			SupersonicEvents.onOfferwallAdCreditedEvent += OfferwallAdCreditedEvent;
		}
	}
	
	public void LoadRewardVideo(Action<bool> result = null)
	{
		// Answers true at once only when a video is loaded and a callback was given. Otherwise the
		// callback is stored for the init and availability events, and a null result keeps the
		// previously stored one.
		if (IsRewardVideoLoaded() && result != null) {
			result(true);
			return;
		}

		if( result != null )
		{
			this.loadRewardVideoResult = result;
		}
	}

	public bool IsRewardVideoLoaded()
	{
		return false;
	}
	
	public void ShowRewardVideo(Action<AdvertManager.VideoFinishedResult> result = null)
	{
		// The callback is stored before the load check, so it is in place when the SDK reports a
		// reward or a close.
		if( result != null )
		{
			this.showRewardVideoResult = result;
		}
		
		if( IsRewardVideoLoaded() )
		{
			Supersonic.Agent.showRewardedVideo( AdvertManager.rewardVideoPlace );
		}
	}

	void RewardedVideoInitSuccessEvent()
	{
		rewardVideoInitialised = true;
		// Init success reports true to the stored load callback, and failure reports false.
		loadRewardVideoResult(true);
	}
	
	void RewardedVideoInitFailEvent(SupersonicError error)
	{
		rewardVideoInitialised = false;
		loadRewardVideoResult(false);

		AnalyticsManager.LogEvent("VideoFailed");
	}
	
	void RewardedVideoAdOpenedEvent()
	{
	}
	
	void RewardedVideoAdRewardedEvent(SupersonicPlacement ssp)
	{
		// The callback gets Completed and is then reset to a no-op. A close event that follows
		// therefore reaches only the no-op, though it still logs VideoFailed.
		showRewardVideoResult(AdvertManager.VideoFinishedResult.Completed);
		
		AnalyticsManager.LogEvent("VideoWatched");
		PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.RewardedVideoWatched.ToString(), isTimingEvent:false);
		
		showRewardVideoResult = (a) => {};
	}
	
	void RewardedVideoAdClosedEvent()
	{
		showRewardVideoResult(AdvertManager.VideoFinishedResult.Dismissed);

		AnalyticsManager.LogEvent("VideoFailed");
		
		showRewardVideoResult = (a) => {};
	}
	
	void VideoAvailabilityChangedEvent(bool canShowAd)
	{
		// Availability changes pass straight to the stored load callback, so one callback can be
		// called many times.
		loadRewardVideoResult(canShowAd);
	}
	
	void VideoStartEvent()
	{
	}
	
	void VideoEndEvent()
	{
	} 

	public bool LaunchOfferWall(string currencyName)
	{
		if (Supersonic.Agent.isOfferwallAvailable()) 
		{
			Supersonic.Agent.showOfferwall();
			return true;
		}

		// When the wall is not available, init is requested again and false is returned, so the
		// caller can try later.
		Supersonic.Agent.initOfferwall(AdvertManager.supersonicAppKeyAndroid, AdvertManager.supersonicUserId);
		return false;
	}

	public void RefreshCoinRewards(Action<int> result = null)
	{
	}

	void OfferwallInitSuccessEvent()
	{
		offerWallInitialised = true;
	}
	
	void OfferwallClosedEvent()
	{
		AnalyticsManager.LogEvent("OfferWallCancelled");
	}
	
	void OfferwallInitFailEvent(SupersonicError error)
	{
		offerWallInitialised = false;
	}

	void OfferwallOpenedEvent()
	{
		// This persisted marker is what OfferwallAdCreditedEvent checks before it credits coins.
		PlayerPrefs.SetInt("OfferwallOpenedEvent", 1);
		PlayerPrefs.Save();
	}
	
	void OfferwallShowFailEvent(SupersonicError error)
	{
	}
	
	void OfferwallAdCreditedEvent(Dictionary<string, object> dict)
	{
		// Credits that arrive before any wall has been opened on this device are logged with their
		// credits value and discarded.
		if (PlayerPrefs.GetInt("OfferwallOpenedEvent", 0) == 0) 
		{
			Logger.Log("Elnyeltük a visszajáró offer wall jutalmat: " + (dict.ContainsKey("credits") ? Convert.ToInt32(dict["credits"]) : 0));
			return;
		}

		int deltaOfCoins = 0;

		if (dict.ContainsKey("coin") )
		{
			deltaOfCoins = Convert.ToInt32(dict["coin"]);
		}

		// "credits" is read after "coin", so it wins when both keys exist; for example, {coin: 5,
		// credits: 20} gives 20. With neither key the delta stays 0, and AdvertManager ignores it.
		if (dict.ContainsKey("credits") )
		{
			deltaOfCoins = Convert.ToInt32(dict["credits"]);
		}

		if(UMU.DebugMode.IsLog) {
		}

		// Passes this manager's stored offer-wall callback, which starts as a no-op, as the result
		// callback.
		AdvertManager.Instance.offerWallCoinsReceived(deltaOfCoins, this.offerWallCoinsReceived);
	}
	
	void GetOfferwallCreditsFailEvent(SupersonicError error)
	{
	} 

	public bool LaunchInterstitial()
	{
		return false;
	}
}
