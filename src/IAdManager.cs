/*
 * Advert service for rewarded videos, an offer wall and interstitials, with optional callbacks
 * that report load, video and coin reward results.
 */
using System;

public interface IAdManager
{
	void Initialize();
	void LoadRewardVideo(Action<bool> result = null);
	bool IsRewardVideoLoaded();
	void ShowRewardVideo(Action<AdvertManager.VideoFinishedResult> result = null);
	bool LaunchOfferWall(string currencyName);
	void RefreshCoinRewards(Action<int> result = null);
	bool LaunchInterstitial();
}
