using System;
using System.IO;
using JavaStandIns;
using StubServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Issue 4: the start screen's settings load against the config server stand-in (first and cached),
// the gift code, the channel SDK payment and the install analytics of the Init splash.
public class StartupTests
{
	private readonly string dataPath = Path.Combine(Path.GetTempPath(), "startuptests-" + Guid.NewGuid().ToString("N"));

	public StartupTests()
	{
		Directory.CreateDirectory(dataPath);
		ChannelSdk.GiftCode = "WELCOME100";
		ChannelSdk.PayNext = false;
		NewStart();
	}

	// A new start of the program on the same data folder: the engine, the server's host names and
	// the static state the game keeps in Server_Miririo, Plugin_Miririo and DebugCanvas.
	private void NewStart()
	{
		Player.Reset();
		Player.PersistentDataPath = dataPath;
		int port = ConfigServer.Start();
		Player.HostMap["config.example"] = "127.0.0.1:" + port;
		Player.HostMap["203.0.113.15"] = "127.0.0.1:" + port;
		Scenes.RegisterAll();

		Server_Miririo.ServerProgress = 0;
		Server_Miririo.ADcount = 0;
		Server_Miririo.IsOnline = false;
		Server_Miririo.LoadFailed = false;
		Server_Miririo.IsServerGoing = false;
		Server_Miririo.IsSDKChannel = false;
		Server_Miririo.versioncode = "-1";
		Server_Miririo.Unityaccesstoken = string.Empty;
		Server_Miririo.reward_num = "-1";
		Server_Miririo.AdLocation.Clear();
		Server_Miririo.Online_Swtich_List.Clear();
		Server_Miririo.Online_All_Swtich_List.Clear();
		Server_Miririo.Pid_List.Clear();
		Server_Miririo.Pricefloat_List.Clear();
		Server_Miririo.Des_List.Clear();
		Plugin_Miririo.SaveAppMD5 = string.Empty;
		Plugin_Miririo.OnceFailed = false;
		Plugin_Miririo.OnceSuccessful = false;
		Plugin_Miririo.OneExchange = false;
		DebugCanvas.tencentbuttonlock = true;
	}

	// Scene 0 until the start screen shows "touch to start".
	private static DebugCanvas LoadSettings()
	{
		Player.LoadScene(0);
		Assert.True(Player.RunUntil(() => Server_Miririo.ServerProgress == 100, 60), "progress " + Server_Miririo.ServerProgress);
		Player.Run(0.2f);
		return UnityEngine.Object.FindObjectOfType<DebugCanvas>();
	}

	[Fact]
	public void SettingsLoadReachesHundredAndFillsTheSwitchLists()
	{
		DebugCanvas debug = LoadSettings();

		Assert.Equal(100, Server_Miririo.ServerProgress);
		Assert.Equal("Progress:100%", debug.ResultText.text);
		Assert.True(debug.TouchToStartButton.activeSelf);
		Assert.False(debug.WaitBlocker.activeSelf);
		Assert.True(Server_Miririo.IsOnline);
		Assert.False(Server_Miririo.LoadFailed);
		Assert.Contains("->Load", Player.Log);
		Assert.Equal(new object[] { "1", "1", "0", "1", "0" }, Server_Miririo.Online_All_Swtich_List.ToArray());
		Assert.Equal(new object[] { "1", "0", "1", "1" }, Server_Miririo.Online_Swtich_List.ToArray());
		Assert.Equal("1", Server_Miririo.scuritylockAll);
		Assert.Equal("1", Server_Miririo.scuritylockChannel);
		Assert.Equal("1500", Server_Miririo.Online_GameSetting_List[0, 1]);
		Assert.Equal("3", Server_Miririo.Online_GameSetting_List[1, 5]);
		Assert.Equal(11, Server_Miririo.Pid_List.Count);
		Assert.Equal("12.00", Server_Miririo.Pricefloat_List[Server_Miririo.Pid_List.IndexOf("Coin1500")]);
		Assert.True(Server_Miririo.IsSDKChannel);
		Assert.Equal(5, Server_Miririo.AdLocation.Count);
		Assert.True(Server_Miririo.isOnlineTime);
		Assert.True(Plugin_Miririo.isadneed);
		Assert.Equal(20, Server_Miririo.Server_AdMap[1, 0]);
		Assert.Equal("coin", Server_Miririo.Server_AdCallBackMap[0, 1]);
	}

	[Fact]
	public void TouchToStartOpensTheSplashThenTheMenu()
	{
		DebugCanvas debug = LoadSettings();

		debug.TouchToStartButton.GetComponent<Button>().onClick.Invoke();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 1, 1));
		InitScreen splash = UnityEngine.Object.FindObjectOfType<InitScreen>();
		Assert.True(Player.RunUntil(() => Player.CurrentScene == 2, 3));
		Assert.True(Player.RunUntil(() => splash.animator.GetBool("out"), 2));
		Assert.True(Player.RunUntil(() => splash == null, 2));

		// The server object lives on with PluginManager; the menu asks it for the offer wall switch.
		Assert.NotNull(Server_Miririo.Instance);
		Assert.Equal("1", Server_Miririo.ValueOfSwitch);

		// The offer wall locks the menu until the SDK reports it closed.
		MainMenuGui menu = UnityEngine.Object.FindObjectOfType<MainMenuGui>();
		menu.ButtonOfferWall();
		Assert.True(MainMenuGui.isshowad);
		Assert.True(Player.RunUntil(() => !MainMenuGui.isshowad && !MainMenuGui.isButtonOfferWall, 5));
	}

	[Fact]
	public void SecondStartTakesTheCachedBranch()
	{
		LoadSettings();
		NewStart();

		DebugCanvas debug = LoadSettings();

		Assert.Equal(100, Server_Miririo.ServerProgress);
		Assert.True(debug.TouchToStartButton.activeSelf);
		Assert.DoesNotContain("->Load", Player.Log);
		Assert.Equal(0, Server_Miririo.ADcount);
		Assert.Equal(5, Server_Miririo.AdLocation.Count);
		Assert.Equal("1", Server_Miririo.Online_All_Swtich_List[0]);
		Assert.Equal("0", Server_Miririo.Online_Swtich_List[1]);
		Assert.Equal("Coin1500", Server_Miririo.Pid_List[Server_Miririo.Pid_List.IndexOf("Coin1500")]);
		Assert.Contains("1500金币", Server_Miririo.Des_List.ToArray());
		Assert.True(Server_Miririo.IsSDKChannel);
	}

	[Fact]
	public void GiftCodeIsRedeemedAndAnUnknownOneFails()
	{
		DebugCanvas debug = LoadSettings();

		ChannelSdk.GiftCode = "SPRING500";
		debug.ButtonExchange();
		Assert.True(Player.RunUntil(() => Plugin_Miririo.OneExchange || Plugin_Miririo.OnceFailed, 10));
		Assert.True(Plugin_Miririo.OneExchange);
		Assert.False(Plugin_Miririo.OnceFailed);
		Assert.Equal("500", Server_Miririo.reward_num);
		Assert.Equal("coin", Server_Miririo.reward_type);

		Plugin_Miririo.OneExchange = false;
		ChannelSdk.GiftCode = "NOSUCHCODE";
		debug.ButtonExchange();
		Assert.True(Player.RunUntil(() => Plugin_Miririo.OneExchange || Plugin_Miririo.OnceFailed, 10));
		Assert.True(Plugin_Miririo.OnceFailed);
		Assert.False(Plugin_Miririo.OneExchange);
		Assert.Equal("-1", Server_Miririo.reward_num);
	}

	[Fact]
	public void ChannelPurchaseFailsUnpaid()
	{
		DebugCanvas debug = LoadSettings();

		debug.pid05();
		Player.Step();

		Assert.True(Plugin_Miririo.OnceFailed);
		Assert.False(Plugin_Miririo.OnceSuccessful);
		Assert.Equal("Moeny5", Plugin_Miririo.WorkingPid);
		Assert.Equal("Moeny5:fail:unpaid", debug.ResultBuy.text);
		Assert.Contains(Player.Log, line => line.Contains("payment Moeny5 6.00 (测试计费点5): unpaid"));

		// Only a test's own call makes the SDK pay.
		Plugin_Miririo.OnceFailed = false;
		ChannelSdk.PayNext = true;
		new Plugin_Miririo().Buy("Coin500", true);
		Assert.True(Plugin_Miririo.OnceSuccessful);
		Assert.False(Plugin_Miririo.OnceFailed);
		Assert.False(ChannelSdk.PayNext);
	}

	[Fact]
	public void InitSplashLogsTheInstallOnceAndSignsIn()
	{
		Player.LoadScene(1);
		Player.Run(0.3f);

		Assert.Equal("EXISTS", PlayerPrefs.GetString("Analytics_InstalledOn"));
		Assert.Contains("MockAnalytics: StartSession", Player.Log);
		Assert.True(PluginManager.Instance.GamePlatform.IsSignedIn());

		// A later start finds the marker and does not log the install again.
		PlayerPrefs.SetString("Analytics_InstalledOn", "first start");
		PlayerPrefs.Save();
		NewStart();
		Player.LoadScene(1);
		Player.Run(0.3f);

		Assert.Equal("first start", PlayerPrefs.GetString("Analytics_InstalledOn"));
		Assert.Contains("MockAnalytics: StartSession", Player.Log);
	}
}
