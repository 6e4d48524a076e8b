// Stand-in for the Supersonic ad SDK (global namespace): Supersonic.Agent, SupersonicConfig,
// SupersonicEvents, SupersonicError and SupersonicPlacement. Reward videos and the offer wall load
// and show at once and report through SupersonicEvents; an offer-wall credit arrives only when a
// test calls SupersonicStandIn.CreditOfferwall.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Supersonic
{
	private static SupersonicAgent agent;

	public static SupersonicAgent Agent
	{
		get
		{
			if (agent == null)
			{
				agent = new SupersonicAgent();
			}
			return agent;
		}
	}
}

public class SupersonicAgent
{
	private bool started;
	private bool rewardedVideoReady;
	private bool offerwallReady;

	public void start()
	{
		started = true;
		Debug.Log("Supersonic: started");
	}

	public void reportAppStarted()
	{
		Debug.Log("Supersonic: app start reported");
	}

	public void onPause()
	{
		Debug.Log("Supersonic: paused");
	}

	public void onResume()
	{
		Debug.Log("Supersonic: resumed");
	}

	// A video is ready at once once the agent has started.
	public void initRewardedVideo(string appKey, string userId)
	{
		if (!started)
		{
			Debug.Log("Supersonic: reward video init failed: agent not started");
			SupersonicEvents.RaiseRewardedVideoInitFail(new SupersonicError(508, "Init failed: the agent was not started"));
			return;
		}
		rewardedVideoReady = true;
		Debug.Log("Supersonic: reward video initialised for user " + userId);
		SupersonicEvents.RaiseRewardedVideoInitSuccess();
		SupersonicEvents.RaiseVideoAvailabilityChanged(true);
	}

	// The video plays through at once and rewards the placement; the next one is ready after it.
	public void showRewardedVideo(string placementName)
	{
		if (!rewardedVideoReady)
		{
			Debug.Log("Supersonic: no reward video to show");
			return;
		}
		Debug.Log("Supersonic: reward video shown, placement " + placementName);
		SupersonicEvents.RaiseRewardedVideoAdOpened();
		SupersonicEvents.RaiseVideoStart();
		SupersonicEvents.RaiseVideoEnd();
		SupersonicEvents.RaiseRewardedVideoAdRewarded(new SupersonicPlacement(placementName));
		SupersonicEvents.RaiseRewardedVideoAdClosed();
	}

	public void initOfferwall(string appKey, string userId)
	{
		if (!started)
		{
			Debug.Log("Supersonic: offer wall init failed: agent not started");
			SupersonicEvents.RaiseOfferwallInitFail(new SupersonicError(508, "Init failed: the agent was not started"));
			return;
		}
		offerwallReady = true;
		Debug.Log("Supersonic: offer wall initialised for user " + userId);
		SupersonicEvents.RaiseOfferwallInitSuccess();
	}

	public bool isOfferwallAvailable()
	{
		return offerwallReady;
	}

	// The wall opens and the user leaves it at once; credits come later through CreditOfferwall.
	public void showOfferwall()
	{
		if (!isOfferwallAvailable())
		{
			Debug.Log("Supersonic: offer wall not available");
			SupersonicEvents.RaiseOfferwallShowFail(new SupersonicError(509, "Show failed: the offer wall is not available"));
			return;
		}
		Debug.Log("Supersonic: offer wall shown");
		SupersonicEvents.RaiseOfferwallOpened();
		SupersonicEvents.RaiseOfferwallClosed();
	}
}

public class SupersonicConfig
{
	private static SupersonicConfig instance;

	public bool clientSideCallbacks;

	public static SupersonicConfig Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new SupersonicConfig();
			}
			return instance;
		}
	}

	public void setClientSideCallbacks(bool status)
	{
		clientSideCallbacks = status;
		Debug.Log("Supersonic: client side callbacks " + status);
	}
}

public class SupersonicError
{
	private readonly int code;
	private readonly string description;

	public SupersonicError(int code, string description)
	{
		this.code = code;
		this.description = description;
	}

	public override string ToString()
	{
		return code + " : " + description;
	}
}

public class SupersonicPlacement
{
	private readonly string placementName;

	public SupersonicPlacement(string placementName)
	{
		this.placementName = placementName;
	}

	public override string ToString()
	{
		return "placement " + placementName;
	}
}

public static class SupersonicEvents
{
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;

	public static event Action onOfferwallInitSuccessEvent;
	public static event Action<SupersonicError> onOfferwallInitFailEvent;
	public static event Action onOfferwallOpenedEvent;
	public static event Action<SupersonicError> onOfferwallShowFailEvent;
	public static event Action onOfferwallClosedEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

	internal static void RaiseRewardedVideoInitSuccess() { if (onRewardedVideoInitSuccessEvent != null) onRewardedVideoInitSuccessEvent(); }
	internal static void RaiseRewardedVideoInitFail(SupersonicError e) { if (onRewardedVideoInitFailEvent != null) onRewardedVideoInitFailEvent(e); }
	internal static void RaiseRewardedVideoAdOpened() { if (onRewardedVideoAdOpenedEvent != null) onRewardedVideoAdOpenedEvent(); }
	internal static void RaiseRewardedVideoAdRewarded(SupersonicPlacement p) { if (onRewardedVideoAdRewardedEvent != null) onRewardedVideoAdRewardedEvent(p); }
	internal static void RaiseRewardedVideoAdClosed() { if (onRewardedVideoAdClosedEvent != null) onRewardedVideoAdClosedEvent(); }
	internal static void RaiseVideoAvailabilityChanged(bool available) { if (onVideoAvailabilityChangedEvent != null) onVideoAvailabilityChangedEvent(available); }
	internal static void RaiseVideoStart() { if (onVideoStartEvent != null) onVideoStartEvent(); }
	internal static void RaiseVideoEnd() { if (onVideoEndEvent != null) onVideoEndEvent(); }
	internal static void RaiseOfferwallInitSuccess() { if (onOfferwallInitSuccessEvent != null) onOfferwallInitSuccessEvent(); }
	internal static void RaiseOfferwallInitFail(SupersonicError e) { if (onOfferwallInitFailEvent != null) onOfferwallInitFailEvent(e); }
	internal static void RaiseOfferwallOpened() { if (onOfferwallOpenedEvent != null) onOfferwallOpenedEvent(); }
	internal static void RaiseOfferwallShowFail(SupersonicError e) { if (onOfferwallShowFailEvent != null) onOfferwallShowFailEvent(e); }
	internal static void RaiseOfferwallClosed() { if (onOfferwallClosedEvent != null) onOfferwallClosedEvent(); }
	internal static void RaiseOfferwallAdCredited(Dictionary<string, object> credit) { if (onOfferwallAdCreditedEvent != null) onOfferwallAdCreditedEvent(credit); }
}

// Not part of the SDK: what a test calls to have the ad network credit the user, as it would after
// an offer on the wall was completed.
public static class SupersonicStandIn
{
	public static void CreditOfferwall(int coins)
	{
		Debug.Log("Supersonic: offer wall credits " + coins);
		Dictionary<string, object> credit = new Dictionary<string, object>();
		credit.Add("credits", coins);
		SupersonicEvents.RaiseOfferwallAdCredited(credit);
	}
}
