// Stands in for the channel SDK's Java side on the phone (com.channel.sdk.ChannelSdk), which
// Plugin_Miririo reaches through AndroidJavaClass: the device values, billing (always unpaid unless a
// test sets PayNext), QQ/WeChat/guest login, ads and the offer wall, the gift-code input dialog, share,
// the exit dialog, toasts and events. What it shows is written to the log.
using UnityEngine;

namespace JavaStandIns
{
	[UnityEngine.JavaClass("com.channel.sdk.ChannelSdk")]
	public static class ChannelSdk
	{
		// Device values.
		public static string UserId = string.Empty;
		public static string ChannelName = "channel1";
		public static string AppMD5 = "5d41402abc4b2a76b9719d911017c592";
		public static string SimKey = "46000";
		public static string SignatureMD5 = "7e716d0e702df0505fc72e2b89467910";

		// Accounts the login dialogs answer with.
		public static string WeChatAccount = "wx_user01";
		public static string QQAccount = "qq_user01";

		/// <summary>The code the player types into the gift-code dialog: env CHANNEL_GIFT_CODE, else WELCOME100 (ServerData/api/giftcodes.json).</summary>
		public static string GiftCode = System.Environment.GetEnvironmentVariable("CHANNEL_GIFT_CODE") ?? "WELCOME100";

		/// <summary>Only a test sets this: the next payment succeeds.</summary>
		public static bool PayNext = false;

		// How long (game seconds) the offer wall stays open before the player closes it.
		private const float OfferWallSeconds = 1f;

		public static string LastMessage;
		public static string LastShared;
		private static float offerWallClosesAt = -1f;

		public static string getUserId() { return UserId; }
		public static string getChannelName() { return ChannelName; }
		public static string getAppMD5() { return AppMD5; }
		public static string getSimKey() { return SimKey; }
		public static string getMD5March() { return SignatureMD5; }

		public static void onEvent(string category, string label)
		{
			Debug.Log("[ChannelSdk] event " + category + "/" + label);
		}

		public static void showToast(string text)
		{
			LastMessage = text;
			Debug.Log("[ChannelSdk] toast: " + text);
		}

		public static string inputGiftCode()
		{
			Debug.Log("[ChannelSdk] gift code entered: " + GiftCode);
			return GiftCode;
		}

		/// <summary>Returns "success" or "fail:..." at once; unpaid unless PayNext was set.</summary>
		public static string pay(string productId, string price, string des, bool sdkMode, string cpkey, string cpvalue)
		{
			string mode = sdkMode ? "SDK" : "carrier";
			if (PayNext)
			{
				PayNext = false;
				Debug.Log("[ChannelSdk] " + mode + " payment " + productId + " " + price + " (" + des + "): paid");
				return "success";
			}
			Debug.Log("[ChannelSdk] " + mode + " payment " + productId + " " + price + " (" + des + "): unpaid");
			return "fail:unpaid";
		}

		public static void setAccount(string account)
		{
			UserId = account;
		}

		/// <summary>0 guest (no account), 1 WeChat, 2 QQ; returns the signed-in account.</summary>
		public static string login(int type)
		{
			UserId = type == 1 ? WeChatAccount : type == 2 ? QQAccount : string.Empty;
			Debug.Log("[ChannelSdk] login " + (type == 1 ? "WeChat" : type == 2 ? "QQ" : "guest") + " " + UserId);
			return UserId;
		}

		public static void logout()
		{
			Debug.Log("[ChannelSdk] logout " + UserId);
			UserId = string.Empty;
		}

		public static void showAd(string platform, string position)
		{
			Debug.Log("[ChannelSdk] ad shown (platform " + platform + ") at " + position);
		}

		public static void rewardAd(int adEvent, int value, string callback)
		{
			Debug.Log("[ChannelSdk] ad reward event " + adEvent + ": " + value + " -> " + callback);
		}

		public static void showOfferWall(string position)
		{
			offerWallClosesAt = Time.time + OfferWallSeconds;
			Debug.Log("[ChannelSdk] offer wall opened at " + position);
		}

		public static bool isOfferWallShowing()
		{
			if (offerWallClosesAt >= 0f && Time.time >= offerWallClosesAt)
			{
				offerWallClosesAt = -1f;
				Debug.Log("[ChannelSdk] offer wall closed");
			}
			return offerWallClosesAt >= 0f;
		}

		public static void sharePng(string path, bool flag)
		{
			LastShared = path;
			Debug.Log("[ChannelSdk] share " + path + (System.IO.File.Exists(path) ? "" : " (missing)"));
		}

		public static bool showExitDialog()
		{
			Debug.Log("[ChannelSdk] exit dialog: confirmed");
			return true;
		}
	}
}
