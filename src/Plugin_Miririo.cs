using UnityEngine;
using System.Collections;

/// <summary>
/// Bridge to the Android channel SDK (com.channel.sdk.ChannelSdk): device values, billing, QQ/WeChat
/// login, ads and the offer wall, gift codes, share, the exit dialog, messages and events.
/// </summary>
public class Plugin_Miririo
{
	public enum AdType
	{
		AD_TraditionAD,
		AD_OfferWall
	}

	const string SdkClass = "com.channel.sdk.ChannelSdk";
	const float ExchangeWaitSeconds = 3f;

	static Plugin_Miririo sInstance;

	public static string SaveAppMD5 = string.Empty;
	public static string channelname = string.Empty;
	public static string SimKey = string.Empty;
	public static string MD5March = string.Empty;
	public static string userid = string.Empty;
	public static string ADPosition = string.Empty;

	public static bool isadneed = false;
	public static bool isQQlogin = false;
	public static bool iswechatlogin = false;
	public static bool isdiffQQlogin = false;
	public static bool isdiffwechatlogin = false;

	public static bool OnceSuccessful = false;
	public static bool OnceFailed = false;
	public static bool OneExchange = false;
	public static string WorkingPid = string.Empty;

	public Plugin_Miririo()
	{
		if (sInstance == null)
		{
			sInstance = this;
		}
		// The device values are read once; Server_Miririo starts the settings load when the three keys are known.
		if (string.IsNullOrEmpty(SaveAppMD5) || string.IsNullOrEmpty(channelname) || string.IsNullOrEmpty(SimKey))
		{
			AndroidJavaClass sdk = Sdk();
			userid = sdk.CallStatic<string>("getUserId");
			channelname = sdk.CallStatic<string>("getChannelName");
			SaveAppMD5 = sdk.CallStatic<string>("getAppMD5");
			SimKey = sdk.CallStatic<string>("getSimKey");
			MD5March = sdk.CallStatic<string>("getMD5March");
			if (!string.IsNullOrEmpty(SaveAppMD5) && !string.IsNullOrEmpty(channelname) && !string.IsNullOrEmpty(SimKey))
			{
				Server_Miririo.IsServerGoing = true;
			}
		}
	}

	public static Plugin_Miririo Instance
	{
		get
		{
			if (sInstance == null)
			{
				sInstance = new Plugin_Miririo();
			}
			return sInstance;
		}
	}

	static AndroidJavaClass Sdk()
	{
		return new AndroidJavaClass(SdkClass);
	}

	public static void Event(string category, string label)
	{
		Sdk().CallStatic("onEvent", category, label);
	}

	public static void Message(string text)
	{
		Sdk().CallStatic("showToast", text);
	}

	/// <summary>
	/// Asks the SDK for a gift code and redeems it on the server; OneExchange when a reward came back,
	/// OnceFailed when none did.
	/// </summary>
	public static void Exchange()
	{
		Server_Miririo.reward_num = "-1";
		Server_Miririo.Instance.getpid(Sdk().CallStatic<string>("inputGiftCode"));
		PluginManager.Instance.StartCoroutine(WaitForReward());
	}

	static IEnumerator WaitForReward()
	{
		float deadline = Time.realtimeSinceStartup + ExchangeWaitSeconds;
		while (Server_Miririo.reward_num == "-1" && Time.realtimeSinceStartup < deadline)
		{
			yield return null;
		}
		if (Server_Miririo.reward_num != "-1")
		{
			OneExchange = true;
		}
		else
		{
			OnceFailed = true;
		}
	}

	/// <summary>
	/// Pays productId through the SDK (useSdkPay) or the carrier, with the price and description of the
	/// channel's pid list.
	/// </summary>
	public void Buy(string productId, bool useSdkPay)
	{
		WorkingPid = productId;
		int index = Server_Miririo.Pid_List.IndexOf(productId);
		string price = index >= 0 ? (string)Server_Miririo.Pricefloat_List[index] : "0";
		string des = index >= 0 ? (string)Server_Miririo.Des_List[index] : productId;
		string result = Sdk().CallStatic<string>("pay", productId, price, des, useSdkPay, Server_Miririo.channelkey, Server_Miririo.channelvalue);
		DebugCanvas.resultstring = productId + ":" + result;
		if (result == "success")
		{
			OnceSuccessful = true;
		}
		else
		{
			OnceFailed = true;
		}
	}

	public void ShowAd(AdType type)
	{
		if (type == AdType.AD_OfferWall)
		{
			Sdk().CallStatic("showOfferWall", ADPosition);
			PluginManager.Instance.StartCoroutine(WaitForOfferWallClose());
		}
		else if (isadneed)
		{
			Sdk().CallStatic("showAd", Server_Miririo.Ad_platform, ADPosition);
		}
	}

	public void ShowAd(int adEvent)
	{
		if (isadneed)
		{
			Sdk().CallStatic("showAd", Server_Miririo.Ad_platform, "event" + adEvent);
		}
	}

	/// <summary>
	/// Hands the SDK the reward value and callback of every ad position the server set for the event.
	/// </summary>
	public void RewardAd(int adEvent)
	{
		if (!isadneed)
		{
			return;
		}
		for (int i = 0; i < Server_Miririo.Server_AdMap.GetLength(1); i++)
		{
			if (Server_Miririo.Server_AdMap[adEvent, i] > 0)
			{
				Sdk().CallStatic("rewardAd", adEvent, Server_Miririo.Server_AdMap[adEvent, i], Server_Miririo.Server_AdCallBackMap[adEvent, i]);
			}
		}
	}

	// The menu stays locked (MainMenuGui.isshowad) until the SDK reports the offer wall closed.
	static IEnumerator WaitForOfferWallClose()
	{
		yield return null;
		while (Sdk().CallStatic<bool>("isOfferWallShowing"))
		{
			yield return null;
		}
		MainMenuGui.isshowad = false;
		MainMenuGui.isButtonOfferWall = false;
	}

	public void Exit(bool useSdk)
	{
		if (!useSdk || Sdk().CallStatic<bool>("showExitDialog"))
		{
			Application.Quit();
		}
	}

	public void SharePNG(string path, bool flag)
	{
		Sdk().CallStatic("sharePng", path, flag);
	}

	public void TencentAccount(string account)
	{
		userid = account;
		Sdk().CallStatic("setAccount", account);
	}

	/// <summary>
	/// 0 guest, 1 WeChat, 2 QQ. A login with another account than the last one of its kind sets the diff flag.
	/// </summary>
	public void TencentLogin(int type)
	{
		string account = Sdk().CallStatic<string>("login", type);
		userid = account;
		if (type == 1)
		{
			iswechatlogin = true;
			isdiffwechatlogin = PlayerPrefs.GetString("WeChatAccount", account) != account;
			PlayerPrefs.SetString("WeChatAccount", account);
		}
		else if (type == 2)
		{
			isQQlogin = true;
			isdiffQQlogin = PlayerPrefs.GetString("QQAccount", account) != account;
			PlayerPrefs.SetString("QQAccount", account);
		}
	}

	public void TencentLoginOut()
	{
		Sdk().CallStatic("logout");
		userid = string.Empty;
		isQQlogin = false;
		iswechatlogin = false;
		isdiffQQlogin = false;
		isdiffwechatlogin = false;
	}
}
