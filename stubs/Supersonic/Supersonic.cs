// Stand-in for the Supersonic ad SDK (global namespace): Supersonic.Agent, SupersonicConfig,
// SupersonicEvents, SupersonicError and SupersonicPlacement. Reward videos and the offer wall are
// ready as soon as they are initialised, show at once and report through SupersonicEvents; an
// offer-wall credit arrives only when a test calls SupersonicStandIn.CreditOfferwall.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Supersonic
{
	public static readonly SupersonicAgent Agent = new SupersonicAgent();
}

public class SupersonicAgent
{
	private bool offerwallReady;

	public void start()
	{
		Debug.Log("Supersonic: started");
	}

	public void reportAppStarted()
	{
	}

	public void onPause()
	{
	}

	public void onResume()
	{
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		Debug.Log("Supersonic: reward video initialised");
		SupersonicEvents.onRewardedVideoInitSuccessEvent?.Invoke();
		SupersonicEvents.onVideoAvailabilityChangedEvent?.Invoke(true);
	}

	// The video plays through at once and rewards the placement.
	public void showRewardedVideo(string placementName)
	{
		Debug.Log("Supersonic: reward video shown, placement " + placementName);
		SupersonicEvents.onRewardedVideoAdOpenedEvent?.Invoke();
		SupersonicEvents.onVideoStartEvent?.Invoke();
		SupersonicEvents.onVideoEndEvent?.Invoke();
		SupersonicEvents.onRewardedVideoAdRewardedEvent?.Invoke(new SupersonicPlacement());
		SupersonicEvents.onRewardedVideoAdClosedEvent?.Invoke();
	}

	public void initOfferwall(string appKey, string userId)
	{
		offerwallReady = true;
		Debug.Log("Supersonic: offer wall initialised");
		SupersonicEvents.onOfferwallInitSuccessEvent?.Invoke();
	}

	public bool isOfferwallAvailable()
	{
		return offerwallReady;
	}

	// The wall opens and the user leaves it at once; credits come later through CreditOfferwall.
	public void showOfferwall()
	{
		Debug.Log("Supersonic: offer wall shown");
		SupersonicEvents.onOfferwallOpenedEvent?.Invoke();
		SupersonicEvents.onOfferwallClosedEvent?.Invoke();
	}
}

public class SupersonicConfig
{
	public static readonly SupersonicConfig Instance = new SupersonicConfig();

	public void setClientSideCallbacks(bool status)
	{
	}
}

public class SupersonicError
{
}

public class SupersonicPlacement
{
}

// The SDK's events; the failure events are never raised, as the stand-in never fails.
public static class SupersonicEvents
{
	public static Action onRewardedVideoInitSuccessEvent;
	public static Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static Action onRewardedVideoAdOpenedEvent;
	public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static Action onRewardedVideoAdClosedEvent;
	public static Action<bool> onVideoAvailabilityChangedEvent;
	public static Action onVideoStartEvent;
	public static Action onVideoEndEvent;

	public static Action onOfferwallInitSuccessEvent;
	public static Action<SupersonicError> onOfferwallInitFailEvent;
	public static Action onOfferwallOpenedEvent;
	public static Action<SupersonicError> onOfferwallShowFailEvent;
	public static Action onOfferwallClosedEvent;
	public static Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;
}

// Not part of the SDK: what a test calls to have the ad network credit the user, as it would after
// an offer on the wall was completed.
public static class SupersonicStandIn
{
	public static void CreditOfferwall(int coins)
	{
		Dictionary<string, object> credit = new Dictionary<string, object>();
		credit.Add("credits", coins);
		SupersonicEvents.onOfferwallAdCreditedEvent?.Invoke(credit);
	}
}
