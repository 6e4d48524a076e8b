/*
 * Fronts the game's ads through one singleton that persists across scene loads. It returns early
 * on unsupported platforms, passes reward videos and the offer wall to SupersonicManager, and
 * passes interstitials to AdmobAdManager. Initialize wires offerWallCoinsReceived to the crediting
 * handler, so offer-wall credits reach the save data only after that call. Interstitial paths also
 * stop when ad removal was bought or granted as a bonus. OnBallKilled keeps a count in PlayerPrefs
 * and launches a delayed interstitial once enough balls have been lost.
 */
using System;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

public class AdvertManager : MonoBehaviour, IAdManager {
	public static string supersonicUserId;

	private bool initialised;
	private static AdvertManager instance;
	public static string rewardVideoPlace = string.Empty;

	public static string supersonicAppKeyAndroid = string.Empty;

	public static string adMobIntersitialAdUnit = string.Empty;

	/// <summary>
	/// SupersonicManager calls this with the credited coin delta and a callback. It starts as a
	/// no-op, so a credit that arrives before Initialize is dropped.
	/// </summary>
	public Action<int, Action<int>> offerWallCoinsReceived = (a, b) => { };

	public Action<bool> offerWallQuestStarted = (a) => { };

	/// <summary>
	/// Looks for an existing scene instance first. Only when none exists does it load the "Advert
	/// Manager" prefab from Resources, keep it across scene loads and initialize it.
	/// </summary>
	public static AdvertManager Instance
	{	
		get
		{	
			if (instance == null)
			{	
				instance = FindObjectOfType<AdvertManager>();
			}	
			if (instance == null)
			{	
				AdvertManager prefab = Resources.Load<AdvertManager>("Advert Manager");
				instance = Instantiate(prefab);
				DontDestroyOnLoad(instance.gameObject);
				instance.Initialize();
			}	
			return instance;
		}
	}
	
	void Awake()
	{	
		// Awake does not call Initialize, so a scene-placed instance does nothing until something
		// calls Initialize.
		instance = this;
		DontDestroyOnLoad (gameObject);
	}

	public void Initialize()
	{
		// None and Amazon return before initialised is set, so every call on these platforms does
		// nothing.
		if (PlatformChecker.PlatformType == PlatformTypes.None || PlatformChecker.PlatformType == PlatformTypes.Amazon) 
		{
			return;
		}

		// This guard limits the Supersonic and AdMob setup and the first reward-video request to
		// one run per instance.
		if (!initialised) {
			initialised = true;

			offerWallCoinsReceived = OfferwallAdCreditedEvent;

			SupersonicManager.Instance.Initialize();

			AdmobAdManager.Instance.Initialize();

			LoadRewardVideo();
		}
	}

	public void LoadRewardVideo(Action<bool> result = null)
	{
		if (PlatformChecker.PlatformType == PlatformTypes.None) 
		{
			return;
		}

		Logger.Log("AdProvider LoadRewardVideo");
		// The callback is passed through, and Supersonic answers it later from its init and
		// availability events.
		SupersonicManager.Instance.LoadRewardVideo(result);

		AnalyticsManager.LogEvent("VideoRequested");
	}

	public bool IsRewardVideoLoaded()
	{
		if (PlatformChecker.PlatformType == PlatformTypes.None) 
		{
			return false;
		}

		return false;
	}

	public void ShowRewardVideo(Action<VideoFinishedResult> result = null)
	{
		if (PlatformChecker.PlatformType == PlatformTypes.None) 
		{
			return;
		}
		
		Logger.Log("AdProvider ShowRewardVideo");
		SupersonicManager.Instance.ShowRewardVideo(result);
	}
	
	public bool LaunchOfferWall(string currencyName)
	{
		if (PlatformChecker.PlatformType == PlatformTypes.None) 
		{
			return false;
		}

		// Returns true once the request is passed on, whether or not the wall could be shown.
		SupersonicManager.Instance.LaunchOfferWall(currencyName);
		return true;
	}

	public void RefreshCoinRewards(Action<int> result = null)
	{

	}

	private void OfferwallAdCreditedEvent(int deltaOfCoins, Action<int> result)
	{
		// Only positive deltas are handled, and only while MenuController.Instance exists;
		// otherwise the coins are neither saved nor reported.
		if (deltaOfCoins > 0 && MenuController.Instance != null) 
		{
			Logger.Log("I got OfferwallAdCreditedEvent, current coin = " + deltaOfCoins);
				
			SaveManager.Instance.AddCoinsOutsideOfStage(deltaOfCoins);
			result(deltaOfCoins);
			
			Dictionary<string, string> dict = new Dictionary<string, string>();
			dict.Add("coins", AnalyticsManager.RoundDown(deltaOfCoins, 10).ToString());
			dict.Add("totalCoins", AnalyticsManager.RoundDown(SaveManager.Instance.GetTotalCollectedCoins(), 10).ToString());
			
			AnalyticsManager.LogEvent("OfferWallRewardSuccess", dict);
			PluginManager.Instance.Analytics.IncrementEvent(GooglePlayEvents.OfferWallCompleted.ToString(), deltaOfCoins);
		}
		
		result = (a) => {};
	}

	public bool IsLoadedInterstitial()
	{
		// IsLoadedInterstitial, LoadInterstitial and LaunchInterstitial share the same platform
		// and ad-removal gate.
		if (PlatformChecker.PlatformType == PlatformTypes.None || SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven()) 
		{
			return false;
		}
		return AdmobAdManager.Instance.IsLoadedInterstitial();
	}
	
	public void LoadInterstitial()
	{
		if (PlatformChecker.PlatformType == PlatformTypes.None || SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven()) 
		{
			return;
		}

		AdmobAdManager.Instance.LoadInterstitial();
	}

	public bool LaunchInterstitial()
	{
		if (PlatformChecker.PlatformType == PlatformTypes.None || SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven()) 
		{
			return false;
		}

		// The appearance event is logged only when AdmobAdManager reports that the launch went
		// through.
		if (!AdmobAdManager.Instance.LaunchInterstitial())
		{
			return false;
		}
		PluginManager.Instance.Analytics.LogEvent(GooglePlayEvents.InterstitialAppeared.ToString(), isTimingEvent:false);

		return true;
	}

	public void OnBallKilled()
	{
		if (SaveManager.Instance.IsRemoveAdsPurchased() || SaveManager.Instance.IsBonusRemoveAdsGiven() ) {
			return;
		}

		if (GameController.Instance.IsNormalStage || GameController.Instance.IsDailyChallenge)
		{
			int ballKilledCount = 0;
			
			// The counter lives in PlayerPrefs, so it survives restarts. Starting from 0, losses
			// one to four store 1 to 4, and the fifth reads 4, resets the counter and shows the
			// ad. If no interstitial is loaded, the counter keeps climbing and the ad shows on the
			// first loss where one is ready.
			if ( (ballKilledCount = PlayerPrefs.GetInt("BallKilled", 0)) >= 4 && IsLoadedInterstitial() )
			{
				PlayerPrefs.SetInt("BallKilled", 0);
				StartCoroutine(ResultsLaunchInterstitial());
			}
			else 
			{
				PlayerPrefs.SetInt("BallKilled", ballKilledCount + 1);
			}
			
			PlayerPrefs.Save();
		}
	}

	private IEnumerator ResultsLaunchInterstitial()
	{
		// LaunchInterstitial re-checks its gates after this wait, and its result is ignored here.
		yield return new WaitForSeconds(0.8f);
		LaunchInterstitial();
	}

	public enum VideoFinishedResult
	{
		Dismissed,
		Completed
	}
}
