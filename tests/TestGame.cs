using System;
using System.IO;
using JavaStandIns;
using StubServer;
using UnityEngine;

// How the tests start the program: what the host does at its start, and the start-up static state a
// new program has.
public static class TestGame
{
	/// <summary>
	/// A new start of the host on a data folder (a new empty one when none is given): a fresh engine,
	/// the config server stand-in with the addresses the code names pointed at it, the scenes, and
	/// billing unpaid. Returns the data folder, so that a restart can use it again.
	/// </summary>
	public static string NewStart(string dataPath = null)
	{
		if (dataPath == null)
		{
			dataPath = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dataPath);
		}
		Player.Reset();
		Player.PersistentDataPath = dataPath;
		int port = ConfigServer.Start();
		Player.TrustedCertificates.Add(ConfigServer.CertificateHash);
		Player.HostMap["config.example"] = "127.0.0.1:" + port;
		Player.HostMap["203.0.113.15"] = "127.0.0.1:" + port;
		Scenes.RegisterAll();
		ChannelSdk.PayNext = false;
		MockMicrotransactions.PayNextPurchase = false;
		return dataPath;
	}

	/// <summary>
	/// The static state of the start screen (Server_Miririo, Plugin_Miririo, DebugCanvas, the SDK's
	/// account and gift code) as a new program has it, so scene 0 loads the settings again.
	/// </summary>
	public static void ResetStartupState()
	{
		Server_Miririo.ServerProgress = Server_Miririo.ADcount = 0;
		Server_Miririo.IsOnline = Server_Miririo.LoadFailed = Server_Miririo.IsServerGoing = Server_Miririo.IsSDKChannel = false;
		Server_Miririo.versioncode = Server_Miririo.reward_num = Server_Miririo.reward_type = "-1";
		Server_Miririo.Unityaccesstoken = string.Empty;
		Server_Miririo.AdLocation.Clear();
		Server_Miririo.Online_Switch_List.Clear();
		Server_Miririo.Online_All_Switch_List.Clear();
		Server_Miririo.Pid_List.Clear();
		Server_Miririo.Pricefloat_List.Clear();
		Server_Miririo.Des_List.Clear();
		Plugin_Miririo.SaveAppMD5 = Plugin_Miririo.userid = Plugin_Miririo.WorkingPid = string.Empty;
		Plugin_Miririo.isadneed = Plugin_Miririo.OnceSuccessful = Plugin_Miririo.OnceFailed = Plugin_Miririo.OneExchange = false;
		Plugin_Miririo.isQQlogin = Plugin_Miririo.iswechatlogin = Plugin_Miririo.isdiffQQlogin = Plugin_Miririo.isdiffwechatlogin = false;
		DebugCanvas.tencentbuttonlock = true;
		DebugCanvas.isbuttonpress = DebugCanvas.isshowdiff = false;
		DebugCanvas.resultstring = "无";
		DebugCanvas.ad = 0;
		ChannelSdk.UserId = string.Empty;
		ChannelSdk.GiftCode = "WELCOME100";
	}
}
